/*
 * Asset holding the day style entries; a lookup returns the first entry whose state matches, or
 * null when none does.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Assets/Settings/DailyReward/DayTypeColorSettings", menuName = "Settings/DailyReward/DayTypeColorSettings")]
public class DayTypeSettings : ScriptableObject
{
    [SerializeField] private List<DayType> days;
    
    public DayType GetDaySettings(EDayType eDayType)
    {
        return days.Find(x=>x.eDayType==eDayType);
    }
}
