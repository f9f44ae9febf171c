/*
 * Runs one level of the game scene. It spawns the map prefab for QueuedLevel, puts the player at
 * the map's start height, and advances the map each frame until the player wins or dies, then
 * shows end menus. Static fields such as QueuedLevel, AttempCount, cPercent and
 * CanShowInviteInThisSession survive scene reloads. The PlayerPrefs key "keylv" holds the highest
 * unlocked level. CharacterControl reaches this class through the static Instance to report
 * success or failure. The other public methods handle UI for restarting, moving on, rating,
 * sharing and Facebook invites; an invite with recipients can unlock the next level.
 */
using UnityEngine;

public class GameplayController : MonoBehaviour
{
	private const string RATE_ACCEPTED = "RateAccepted";
	
	//Game Design
	public const int CURRENT_MAX_LEVEL = 12;
	
	/// <summary>
	/// Incremented by Restart and reset by NextLevel and GoBackHome. It is shown as AttempCount +
	/// 1.
	/// </summary>
	public static int AttempCount = 0;
	
	public bool isGameEnded = false;
	public GameObject[] mapPrefabs;
	public MapController mapController;
	public Transform mapAttachmentPoint;
	public CharacterControl thePlayer;
	public GameInfoDisplay gameInfo;
	public GameObject BTN_Restart;
	public GameObject BTN_Next;
	public AudioClip[] GameBGMs;
	public AudioClip sfxWin;
	public AudioClip sfxLose;
	
	public static GameplayController Instance;
	/// <summary>
	/// 1-based level number. LoadMap indexes mapPrefabs with QueuedLevel - 1, so level 1 uses
	/// element 0.
	/// </summary>
	public static int QueuedLevel = 1;
	
	public static int cPercent = 100;
	
	public GameObject GameEndMenu;
	
	public GameObject ShowRateMenu;
	public GameObject InviteFBMenu;
	
	public GameObject InviteFBWindow;
	
	public static bool CanShowInviteInThisSession = true;
	
	public UnityEngine.UI.Toggle NotShowAgainToggle;
	public UnityEngine.UI.Text InviteMessage;
	
	private string title = "Hello";
	
	void Awake ()
	{
		// Set in Awake so it is ready before any Start, including the character's.
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		
		isGameEnded = false;
		
		SoundManager.PlayImmediately(GameBGMs[0],true);
		
		LoadMap();
		
		// Errors from the banner and screen-log calls are swallowed, so the level still starts.
		try
		{
			VGLib.vgLib.ShowBanner();
			VGLib.vgLib.SendLogScreen("GameScene"+QueuedLevel);
		}
		catch{
			
		}
	}
	
	void LoadMap()
	{
		
		GameObject theMap = (GameObject)Instantiate(mapPrefabs[QueuedLevel-1]);
		theMap.transform.position = mapAttachmentPoint.position;
		
		mapController = theMap.GetComponent<MapController>();
		
		mapController.SetDefaultMapTransformPosition();
		
		// Only y is changed; the player keeps its scene x and z.
		thePlayer.transform.position = new Vector3(thePlayer.transform.position.x,mapController.playerStartY,thePlayer.transform.position.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Escape is checked before the ended test, so going back still works on end screens.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GoBackHome();
		}
		
		if(isGameEnded == true)
		{
			return;
		}
		
		
		// On the frame death is noticed the map still moves once. From the next frame, Update
		// stops after the Escape check.
		if(thePlayer.isDeath == true)
		{
			isGameEnded = true;
		}
		
		//Map Moving
		mapController.UpdateMapMoving();
		
		
		
	}
	
	public void SuccessEvent()
	{
		SoundManager.PlaySFX(sfxWin);
		BTN_Next.SetActive(true);
		gameInfo.SetGameInfo(100,AttempCount + 1,thePlayer.JumpCount);
		GameEndMenu.SetActive(true);
		
		cPercent = 100;
		
		int maxLevel = PlayerPrefs.GetInt("keylv",1);
		
		// A level unlocks only when clearing the highest unlocked one. With keylv 3: clearing
		// level 3 stores 4, clearing level 2 changes nothing, and level 12 never stores 13.
		if(QueuedLevel >= maxLevel && QueuedLevel < CURRENT_MAX_LEVEL)
		{
			PlayerPrefs.SetInt("keylv",QueuedLevel + 1);
		}
		
		// The rate menu replaces the end menu unless false was stored. HideRateRequest brings the
		// end menu back.
		if(Utilities.PlayerPrefs.GetBool(RATE_ACCEPTED,true) == true)
		{
			ShowRateMenu.SetActive(true);
			GameEndMenu.SetActive(false);
		}
	}
	
	public void FailedEvent()
	{
		SoundManager.PlaySFX(sfxLose);
		
		int c = Utilities.PlayerPrefs.GetInt("DeathCount",0);
		Utilities.PlayerPrefs.SetInt("DeathCount",c + 1);
		
		// Fraction of the map scrolled. Example: start 0, end -100, position -40 gives 0.4. The
		// 0.99 clamp keeps a failure from showing 100, and the cast truncates 0.457 to 45.
		float d = (mapController.mapTransform.localPosition.x - mapController.mapStartX)/(mapController.mapEndX - mapController.mapStartX);
		
		if(d > 0.99f)
		{
			d = 0.99f;
		}
		
		cPercent = (int)(d*100);
		
		BTN_Restart.SetActive(true);
		gameInfo.SetGameInfo(cPercent,AttempCount + 1,thePlayer.JumpCount);
		GameEndMenu.SetActive(true);
		
		//Invite friend
		if(AttempCount > 1)
		{
			if(AttempCount%int.Parse(VGLib.vgLib.dataInfo.number_level_passed_to_rate.rate_condition) == 0
			   && PlayerPrefs.GetInt("UnlockByInvite",0) == 0)
			{
				int maxLevel = PlayerPrefs.GetInt("keylv",1);
				Debug.Log(maxLevel);
				if(QueuedLevel == maxLevel && QueuedLevel < CURRENT_MAX_LEVEL && CanShowInviteInThisSession == true)
				{
					InviteMessage.text = "Unlock level "+(QueuedLevel+1) + " by inviting your friends to play Mr Jump?";
					InviteFBMenu.SetActive(true);
					GameEndMenu.SetActive(false);
				}
				
			}
			else
			if(AttempCount%5 == 1)
			{
				VGLib.vgLib.ShowInterstitial();
			}
				
			
		}
		
	}
	
	public void Restart()
	{
		Application.LoadLevel("GameScene");
		
		// The static counter survives the scene reload, so the new scene sees the increased count.
		AttempCount += 1;
	}
	
	public void NextLevel()
	{
		QueuedLevel += 1;
		
		if(QueuedLevel > CURRENT_MAX_LEVEL)
		{
			QueuedLevel = CURRENT_MAX_LEVEL;
		}
		
		Application.LoadLevel("GameScene");
		AttempCount = 0;
	}
	
	public void GoBackHome()
	{
		Application.LoadLevel("HomeScene");
		AttempCount = 0;
	}
	
	public void ShowRate()
	{
		// Restores the end menu before leaving for the store page.
		HideRateRequest();
		Application.OpenURL("https://play.google.com/store/apps/details?id="+VGLib.vgLib.RateURL);
	}
	
	//ShowRateMenu
	public void HideRateRequest()
	{
		ShowRateMenu.SetActive(false);
		GameEndMenu.SetActive(true);
	}
	
	//------------------------------------
	//SHARE
	//------------------------------------
	
	public void PostToFacebook()
	{
		FacebookHandler.Instance.PostFB(cPercent, QueuedLevel);
	}
	
	public void PostToTwitter()
	{
		FacebookHandler.Instance.PostTwitter(cPercent, QueuedLevel);
	}
	
	//-------------------------------------
	
	//----------------------------------------------------
	//INVITE
	
	public void ShowInvite()
	{
		HideInviteRequest();
		
		GameEndMenu.SetActive(true);
		
		SocialHandler.instance.Button_Invite();
		
		// Suppresses the invite prompt only for this session, because the static is not saved.
		if(NotShowAgainToggle.isOn == true)
		{
			CanShowInviteInThisSession = false;
		}
		
	}
	
	public void HideInviteRequest()
	{
		InviteFBMenu.SetActive(false);
		
		GameEndMenu.SetActive(true);
		
		if(NotShowAgainToggle.isOn == true)
		{
			CanShowInviteInThisSession = false;
		}
	}
	
	public void ShowInviteWindow()
	{
		InviteFBWindow.SetActive(true);
		
		VGLib.vgLib.HideBanner();
	}
	
	public void HideInviteWindow()
	{
		InviteFBWindow.SetActive(false);
		
		VGLib.vgLib.ShowBanner();
	}
	
	public void InviteFriendFB()
	{
		if(FacebookHandler.IsAuntificated == true)
		{
			SPFacebook.instance.AppRequest(title);

			SPFacebook.instance.OnAppRequestCompleteAction += InviteResultCallback;
		}
		else
		{
			// When not logged in, it logs in first. OnAuthThenInvite unsubscribes itself, then
			// retries only when login succeeded.
			SPFacebook.instance.OnAuthCompleteAction += OnAuthThenInvite;
			SPFacebook.instance.Login();
		}
	}
	
	void OnAuthThenInvite(FBResult result)
	{
		SPFacebook.instance.OnAuthCompleteAction -= OnAuthThenInvite;
		
		if(SPFacebook.instance.IsLoggedIn)
		{
			FacebookHandler.IsAuntificated = true;	
			InviteFriendFB();
		}
		else 
		{
			
		}
	}
	
	public void InviteResultCallback(FBAppRequestResult result)
	{
		if(result.IsSucceeded)
		{
			Debug.Log("App request succeeded");
		    Debug.Log("ReuqetsId: " + result.ReuqestId);
		    foreach(string userId in result.Recipients) 
			{
		                Debug.Log(userId);
		    }
			
		    Debug.Log("Original Facebook Responce: " +  result.Result.Text);
			
			if(result.Recipients.Count>0)
			{
				int maxLevel = PlayerPrefs.GetInt("keylv",1);
				
				if(QueuedLevel >= maxLevel && QueuedLevel < CURRENT_MAX_LEVEL)
				{
					PlayerPrefs.SetInt("keylv",QueuedLevel + 1);
					// UnlockByInvite blocks further invite prompts in FailedEvent. Save writes
					// both keys before the scene change.
					PlayerPrefs.SetInt("UnlockByInvite",1);
					PlayerPrefs.Save();
				}
				GoBackHome();
			}
		} else {
		    Debug.Log("App request has failed");
		}
		
		// Removes the handler after every result, success or failure.
		SPFacebook.instance.OnAppRequestCompleteAction -= InviteResultCallback;
	}
}
