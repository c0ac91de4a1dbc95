/*
 * Serializable progress record of day, part and suicide choice, stored as JSON.
 */
using System;

[Serializable]
public class GameSaveData
{
    public int Version;
    public int Revision;
    public int Day;
    public int Part;
    public bool SuicideOk;
}
