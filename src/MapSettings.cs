using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps each world button state to its colour.
/// </summary>
[CreateAssetMenu(fileName = "Assets/Settings/Map/MapSettings", menuName = "Settings/Map/MapSettings")]
public class MapSettings : ScriptableObject
{
    [SerializeField] private List<MapLocationType> locations;

    public MapLocationType GetMapSettings(EMapLocationType eMapLocationType)
    {
        return locations.Find(x => x.eMapLocationType == eMapLocationType);
    }
}
