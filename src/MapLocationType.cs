using System;
using UnityEngine;

/// <summary>
/// Visual settings for one EMapLocationType, edited in the inspector.
/// </summary>
[Serializable]
public class MapLocationType
{
    public EMapLocationType eMapLocationType;
    public Color locationBackgroundColor;
}
