using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One e-mail thread; its title is the asset's name. A thread with an AcceptResponse can be
/// accepted, which sets the next day and part and leads to AcceptScene.
/// </summary>
public class EmailThread : ScriptableObject
{
    /// <summary>
    /// The text of each e-mail, oldest first.
    /// </summary>
    public List<string> Emails = new List<string>();
    /// <summary>
    /// The accept button's label; empty when the thread cannot be accepted.
    /// </summary>
    public string AcceptResponse;
    public int NextDay;
    public int NextPart;
    public PlayerManager.PlayerOutfit Outfit;
    public string AcceptScene;
}
