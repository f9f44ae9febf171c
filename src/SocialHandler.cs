/*
 * Awake stores the latest instance; Button_Invite calls GameplayController's friend invite.
 */
using UnityEngine;

public class SocialHandler : MonoBehaviour {
	public static SocialHandler instance;

	void Awake () {
		instance = this;
	}

	public void Button_Invite () {
		GameplayController.Instance.InviteFriendFB();
	}
}
