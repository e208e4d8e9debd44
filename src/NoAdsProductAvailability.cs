/*
 * Shows the no-ads button only while premium mode is off, re-checking GameData's premium flag each
 * frame and toggling the button whenever it changes.
 */
using UnityEngine;
using UniRx;

public class NoAdsProductAvailability : MonoBehaviour
{
	[SerializeField]
	public GameObject btn;

	void Awake ()
	{
		GameData.Instance.ObserveEveryValueChanged (a => a.PremiumMode)
			.Subscribe (_SwitchNoAdsIcon);
		// Sets the button from the current flag at Awake.
		_SwitchNoAdsIcon (GameData.Instance.PremiumMode);

		Debug.LogFormat ("<color=green>{0}</color>","NoAdsProductAvailability -> Awake: Premium" ,GameData.Instance.PremiumMode);
	}

	void _SwitchNoAdsIcon (bool isPremium)
	{
		btn.SetActive (!isPremium);
	}
}
