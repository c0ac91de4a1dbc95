using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The e-mail threads shown on one day's desktop.
/// </summary>
public class EmailList : ScriptableObject
{
    public List<EmailThread> Threads = new List<EmailThread>();
}
