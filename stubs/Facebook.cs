// Stand-in for the Facebook plug-in (sign-in, posting, invites) and its Twitter share: prints what would
// be posted. Answers come on a later frame, and the game loses the focus while a dialog is up.
// Settings: FB_SESSION=1 (a session is found at start), FB_REFUSE_SIGN_IN=1, FB_NO_FRIENDS=1 (no friend picked).
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBResult {
	public string Text;
	public FBResult (string text) { Text = text; }
}

public class FBAppRequestResult {
	public bool IsSucceeded = true;
	public string ReuqestId = "request-1";
	public List<string> Recipients = new List<string>();
	public FBResult Result = new FBResult("app request sent");
}

public class SPFacebook : MonoBehaviour {
	public static bool SessionAtStart = Environment.GetEnvironmentVariable("FB_SESSION") == "1";
	public static bool RefuseSignIn = Environment.GetEnvironmentVariable("FB_REFUSE_SIGN_IN") == "1";
	public static bool PickNoFriend = Environment.GetEnvironmentVariable("FB_NO_FRIENDS") == "1";
	static SPFacebook current;

	public event Action OnInitCompleteAction = delegate { };
	public event Action<FBResult> OnAuthCompleteAction = delegate { };
	public event Action<FBAppRequestResult> OnAppRequestCompleteAction = delegate { };
	public event Action<bool> OnFocusChangedAction = delegate { };
	public bool IsLoggedIn;
	Queue<Action> answers = new Queue<Action>();

	// One object that lasts across scenes.
	public static SPFacebook instance {
		get {
			if (current == null) {
				GameObject holder = new GameObject("SPFacebook");
				DontDestroyOnLoad(holder);
				current = holder.AddComponent<SPFacebook>();
			}
			return current;
		}
	}

	public void Init () {
		Debug.Log("Facebook: init");
		answers.Enqueue(() => {
			IsLoggedIn = SessionAtStart;
			OnInitCompleteAction();
		});
	}

	public void Login () {
		Dialog("sign in", () => {
			IsLoggedIn = !RefuseSignIn;
			OnAuthCompleteAction(new FBResult(IsLoggedIn ? "signed in" : "sign-in refused"));
		});
	}

	public void Logout () {
		IsLoggedIn = false;
		Debug.Log("Facebook: signed out");
	}

	public void Post (string toId, string link, string name, string caption, string description, string picture, string actionName, string actionLink, string reference) {
		Debug.Log(IsLoggedIn ? "Facebook post: " + caption + " | " + link + " | " + picture : "Facebook: not signed in, nothing posted");
	}

	public void AppRequest (string message) {
		Dialog("invite: " + message, () => {
			FBAppRequestResult result = new FBAppRequestResult();
			if (!PickNoFriend) result.Recipients.Add("friend-1");
			OnAppRequestCompleteAction(result);
		});
	}

	void Dialog (string what, Action answer) {
		Debug.Log("Facebook dialog: " + what);
		OnFocusChangedAction(false);
		answers.Enqueue(() => {
			OnFocusChangedAction(true);
			answer();
		});
	}

	void Update () {
		if (answers.Count > 0) answers.Dequeue()();
	}
}

public static class SPShareUtility {
	public static void TwitterShare (string status, Texture2D image) {
		Debug.Log("Tweet: " + status + " | " + image.name);
	}
}
