/*
 * Draws one day cell of the daily reward strip and plays its collect animation. SetupDay styles
 * the cell from the settings entry for its state and shows the day's multiplier and one-based
 * number. Collect replays three tweens to mark the day as taken. OnCheckmarkAppeared then hands
 * completion back to the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DayItemUI : MonoBehaviour
{
    [SerializeField] private Image dayBackground;
    [SerializeField] private Image dayNumberBackground;
    [SerializeField] private Image dayCoin;
    [SerializeField] private GameObject checkmark;
    [SerializeField] private Text dayMultiplierText;
    [SerializeField] private Text dayNumberText;
    [SerializeField] private DOTweenAnimation colorizeDayBackgroundTween;
    [SerializeField] private DOTweenAnimation colorizeDayNumberBackgroundTween;
    [SerializeField] private DOTweenAnimation checkmarkAppearTween;

    Action onCollectAnimationFinishedCallback;

    private DayTypeSettings dayTypeSettings;

    public void SetupDay(EDayType dayType, DayTypeSettings dayTypeSettings, int dayNumber)
    {
        this.dayTypeSettings = dayTypeSettings;

        // The settings asset needs an entry for every state passed in; GetDaySettings yields null
        // otherwise.
        var dayTypeSettingsData = dayTypeSettings.GetDaySettings(dayType);

        // dayNumber is zero-based: it indexes the coefficient table directly and is shown plus
        // one, so day 0 reads "1".
        dayMultiplierText.text = "x" + Constants.DailyRewardConstants.DAILY_REWARD_COEFS[dayNumber].ToString();
        dayNumberText.text = (dayNumber+1).ToString();

        switch (dayType)
        {
            case EDayType.Collected:
                SetCollected(dayTypeSettingsData);
                break;
            case EDayType.Current:
                SetCurrentCollect(dayTypeSettingsData);
                break;
            case EDayType.ToCollect:
                SetNextToCollect(dayTypeSettingsData);
                break;
        }
    }

    public void Collect(Action onCollectAnimationFinished)
    {
        // Rewinding first lets the animation restart even if it already ran on this cell; the
        // checkmark starts at zero scale so its tween grows it in.
        this.checkmarkAppearTween.DORewind();
        this.colorizeDayBackgroundTween.DORewind();
        this.colorizeDayNumberBackgroundTween.DORewind();

        onCollectAnimationFinishedCallback = onCollectAnimationFinished;
        checkmark.transform.localScale = Vector3.zero;
        checkmark.SetActive(true);

        this.colorizeDayBackgroundTween.DOPlay();
        this.colorizeDayNumberBackgroundTween.DOPlay();
        this.checkmarkAppearTween.DOPlay();
    }

    /// <summary>
    /// Runs the callback stored by the latest Collect call; before any Collect it does nothing.
    /// </summary>
    public void OnCheckmarkAppeared()
    {
        if (onCollectAnimationFinishedCallback != null)
        {
            onCollectAnimationFinishedCallback();
        }
    }

    /// <summary>
    /// Only the collected style shows the checkmark; all three styles otherwise copy the same four
    /// fields from the entry.
    /// </summary>
    private void SetCollected(DayType daySettings)
    {
        checkmark.SetActive(true);
        dayCoin.sprite = daySettings.dayCoinSprite;
        dayBackground.color = daySettings.dayBackgroundColor;
        dayMultiplierText.color = daySettings.dayMultiplierColor;
        dayNumberBackground.color = daySettings.dayNumberBackgroundColor;
    }

    private void SetCurrentCollect(DayType daySettings)
    {
        checkmark.SetActive(false);
        this.dayCoin.sprite = daySettings.dayCoinSprite;
        dayBackground.color = daySettings.dayBackgroundColor;
        dayMultiplierText.color = daySettings.dayMultiplierColor;
        dayNumberBackground.color = daySettings.dayNumberBackgroundColor;
    }

    private void SetNextToCollect(DayType daySettings)
    {
        checkmark.SetActive(false);
        dayCoin.sprite = daySettings.dayCoinSprite;
        this.dayBackground.color = daySettings.dayBackgroundColor;
        dayMultiplierText.color = daySettings.dayMultiplierColor;
        dayNumberBackground.color = daySettings.dayNumberBackgroundColor;
    }
}
