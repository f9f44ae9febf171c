// Stand-in for the studio's ads, analytics and remote settings: prints what would be shown or sent.
using UnityEngine;

public class VGLib {
	static VGLib current;
	public static VGLib vgLib { get { return current ?? (current = new VGLib()); } }

	public string RateURL = "com.example.jumper";
	public RemoteData dataInfo = new RemoteData();

	public class RemoteData {
		public RateSetting number_level_passed_to_rate = new RateSetting();
	}

	// Every how many attempts the invite prompt may come, as the remote setting gives it: text.
	public class RateSetting {
		public string rate_condition = "3";
	}

	public void ShowBanner () { Debug.Log("Ad: banner shown"); }
	public void HideBanner () { Debug.Log("Ad: banner hidden"); }
	public void ShowInterstitial () { Debug.Log("Ad: interstitial shown"); }
	public void SendLogScreen (string screen) { Debug.Log("Analytics: screen " + screen); }
}
