using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The date shown for each day, day 1 first.
/// </summary>
public class DateList : ScriptableObject
{
    public List<string> Dates = new List<string>();

    public string GetDateStringFromCurrentDay()
    {
        return Dates[GameState.Day - 1];
    }
}
