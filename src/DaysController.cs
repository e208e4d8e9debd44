/*
 * Lays out the reward strip around the current day and forwards the collect animation to that
 * day's cell.
 */
using UnityEngine;
using System;

public class DaysController : MonoBehaviour
{
    [SerializeField] private DayItemUI[] days;
    [SerializeField] private DayTypeSettings daySettings;

    public void SetCurrentDayToCollect(int dayNumber)
    {
        EDayType eDayType = EDayType.Collected;

        for (var day = 0; day < days.Length; day++)
        {
            if (day == dayNumber)
            {
                eDayType = EDayType.Current;
            }
            else
            {
                // With dayNumber 2, cells 0 and 1 are collected and cells from 3 onward are still
                // to collect.
                eDayType = day > dayNumber ? EDayType.ToCollect : EDayType.Collected;
            }

            days[day].SetupDay(eDayType, daySettings, day);
        }
    }

    public void Collect(int currDay, Action onCollectAnimationFinished)
    {
        days[currDay].Collect(onCollectAnimationFinished);
    }
}
