/*
 * Grants coins for time spent away from the game and shows them in a DailyReward panel. Start
 * launches RewardCheck, which compares the current time to the last recorded activity and, past a
 * threshold, sets the reward and shows the panel. Start also runs a loop that enables the
 * double-reward button only while a rewarded video is ready. Collect and CollectDouble credit
 * coins, then play a particle effect that hides the panel and pulls coins toward Target. The
 * focus, pause and quit handlers record the activity time that the next RewardCheck measures
 * against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DG.Tweening;
using DoozyUI;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class OfflineReward : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and sized to match the 50 particles emitted in PlayEffectAndClose.
    /// </summary>
    static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[50];

    [SerializeField] private ParticleSystem coinsParticles;
    [SerializeField] public Transform Target;

    [SerializeField] public float particleSpeed;
    [SerializeField] public Text rewardText;
    [SerializeField] public Text rewardTextDouble;
    [SerializeField] private UIButton doubleRewardButton;

    private int reward;

    void Awake()
    {
    }

    void Start()
    {
        Observable.FromCoroutine(RewardCheck).Subscribe();
        StartCoroutine(CheckAvailableAds());
    }

    private void OnEnable()
    {
    }

    IEnumerator CheckAvailableAds()
    {
        while (true)
        {
            doubleRewardButton.Interactable = BaiduAdManager.Instance.IsRewardVideoAvailable();
            // Waits in real time, so the check keeps running while the time scale is zero.
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    IEnumerator RewardCheck()
    {
        yield return new WaitForSeconds(0.1f);

        var now = DateTime.Now;
        var span = now - GameData.Instance.LastDailyActivity;

        if (span.TotalMinutes > GameSettings.Instance.MinutesBetweenDailyReward)
        {
            var offlineKoef = GameData.Instance.GetCurrentOfflineKoeff();
            // Minutes are truncated before scaling: 125.7 minutes away with offlineKoef 0.5 and
            // RewardMultiply 2 gives 125 × 0.5 × 2 = 125 coins.
            var coins = Mathf.CeilToInt((int) span.TotalMinutes * offlineKoef * GameSettings.Instance.RewardMultiply);

            SetReward(coins);
            UIManager.ShowUiElement("DailyReward", "MainScreen");
        }
    }

    private void SetReward(int r)
    {
        reward = r;
        rewardText.text = reward.ToString();
        // The doubled figure matches what CollectDouble credits when the video succeeds.
        rewardTextDouble.text = (reward * 2).ToString();
    }

        public void Collect()
        {
            GameData.Instance.AddCoins(reward);
            GameData.Instance.IsDailyUpdateNeeded(true);
            PlayCollectAndClose();
        }

        public void CollectDouble()
        {
            BaiduAdManager.Instance.ShowRewardedVideo(success =>
            {
                if (success)
                {
                    Analytic.ClaimDoubleReward();
                    GameData.Instance.AddCoins(reward * 2);
                    GameData.Instance.IsDailyUpdateNeeded(true);
                }

                // The panel closes whether or not the video succeeded; on failure no coins are
                // added.
                PlayCollectAndClose();
            });
        }

        void PlayCollectAndClose()
        {
            Observable.FromCoroutine(PlayEffectAndClose).Subscribe();
        }
        
        IEnumerator PlayEffectAndClose()
        {
            coinsParticles.Emit(50);
            UIManager.HideUiElement("DailyReward", "MainScreen");

            var start = Time.time;
            // Each frame reads the live particles, moves each one that is more than 0.1 units from
            // Target part of the way toward it, and writes them back; the loop ends once the
            // system stops playing.
            while (coinsParticles.isPlaying)
            {
                var count = coinsParticles.GetParticles(particles);

                for (var i = 0; i < count; i++)
                {
                    var particle = particles[i];
                    var dist = Vector3.Distance(Target.position, particle.position);
                    if (dist > 0.1f)
                    {
                        particle.position = Vector3.Lerp(particle.position, Target.position, Time.deltaTime * particleSpeed);
                        particles[i] = particle;
                    }
                }

                coinsParticles.SetParticles(particles, count);

                yield return null;
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // Storing the time on focus loss and on pause, not only on quit, keeps the timestamp
            // recent for the next RewardCheck.
            if (!hasFocus) GameData.Instance.UpdateLastActivityTime();
        }

        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused) GameData.Instance.UpdateLastActivityTime();
        }

        private void OnApplicationQuit()
        {
            GameData.Instance.UpdateLastActivityTime();
        }
}
