/*
 * Serializable style entry for one day state: its colours and coin sprite.
 */
using System;
using UnityEngine;

[Serializable]  
public class DayType
{
    public EDayType eDayType;
    public Color dayMultiplierColor;
    public Color dayBackgroundColor;
    public Color dayNumberBackgroundColor;
    public Sprite dayCoinSprite;
}
