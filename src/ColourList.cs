using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The highlight colours the options can choose from.
/// </summary>
public class ColourList : ScriptableObject
{
    public List<Color> Colours = new List<Color>();
}
