/*
 * Wraps the SPFacebook plugin for login, logout and posting, and sends tweets through
 * SPShareUtility. Awake registers the instance, starts the SDK once per run and hooks the init and
 * focus callbacks. OnInit then marks a user who is already logged in as authenticated. PostFB
 * posts directly when IsAuntificated is set; otherwise it logs in first, and OnAuthThenPost
 * re-enters it with the score read from GameplayController. The static flags outlive scene loads,
 * and every step writes its status into the shared DebugText label.
 */
using UnityEngine;
using UnityEngine.UI;


public class FacebookHandler : MonoBehaviour 
{
    /// <summary>
    /// Static, so it survives scene reloads; Awake sets it before calling Init, and the auth
    /// handlers set it again.
    /// </summary>
    public static bool IsInitialized;
    /// <summary>
    /// Decides whether PostFB posts at once or logs in first; the auth callbacks set it and
    /// LogoutFB clears it.
    /// </summary>
    public static bool IsAuntificated = false;
    /// <summary>
    /// Each Awake overwrites this, so it refers to the most recently awoken handler.
    /// </summary>
    public static FacebookHandler Instance;

    /// <summary>
    /// Awake copies currrentDebugText here, so static-style status writes land on the label of the
    /// latest scene.
    /// </summary>
    public static Text DebugText;
    public Text currrentDebugText;
    public Texture2D[] ShareImages;

    /// <summary>
    /// PostFB attaches one of these eight links, chosen at random, to each post.
    /// </summary>
    private string[] linkFB = new string[8] { "http://studio.example/product/advertise/image/mr_jump_facebook/1.png",
    "http://studio.example/product/advertise/image/mr_jump_facebook/2.png",
    "http://studio.example/product/advertise/image/mr_jump_facebook/3.png",
    "http://studio.example/product/advertise/image/mr_jump_facebook/4.png",
    "http://studio.example/product/advertise/image/mr_jump_facebook/5.png",
    "http://studio.example/product/advertise/image/mr_jump_facebook/6.png",
    "http://studio.example/product/advertise/image/mr_jump_facebook/7.png",
    "http://studio.example/product/advertise/image/mr_jump_facebook/8.png" };
        

	void Awake () 
	{
        Instance = this;
        DebugText = currrentDebugText;

		// The SDK starts once per run: IsInitialized is static, so later loads of the scene skip this.
		if(!IsInitialized)
		{
			IsInitialized = true;
			// Subscribing only on this first pass adds each callback once to the plugin's events,
			// as long as SPFacebook.instance stays the same object.
			SPFacebook.instance.OnInitCompleteAction += OnInit;
			SPFacebook.instance.OnFocusChangedAction += OnFocusChanged;
			SPFacebook.instance.Init();			
			DebugText.text = "FB DEEEEBUG TEXT";
		} else {
			DebugText.text = "FB Inited";
		}
	}

    public void LoginFB() {
        // Removed first so repeated logins keep one OnAuth subscription.
        SPFacebook.instance.OnAuthCompleteAction -= OnAuth;
        SPFacebook.instance.OnAuthCompleteAction += OnAuth;
        SPFacebook.instance.Login();
    }

    public void LogoutFB() {
        SPFacebook.instance.Logout();
        // Cleared at once, without waiting for any callback from the plugin.
        IsAuntificated = false;
    }

    public void PostFB(int percent, int level) {
        string message = "I just did " + percent + "% of the level " + level;

        if (IsAuntificated) {
            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // 7.
            SPFacebook.instance.Post(string.Empty, "https://play.google.com/store/apps/details?id=com.vg.game.mrsjump", "Mr Jump", message, "Best Jump Game. Install and Jump right NOW!", linkFB[Random.Range(0, linkFB.Length)], string.Empty, string.Empty, string.Empty);
            DebugText.text = "Post inited";
            
        } else {
            // Posting waits for login; OnAuthThenPost re-enters PostFB, which then takes the
            // authenticated branch. It is removed first so posts made before the login post once.
            SPFacebook.instance.OnAuthCompleteAction -= OnAuthThenPost;
            SPFacebook.instance.OnAuthCompleteAction += OnAuthThenPost;
            SPFacebook.instance.Login();
			DebugText.text = "Login With OnAuthThenPost";
        }
    }

    public void PostTwitter(int percent, int level) {
        string twitString = "I just did " + percent + "% of the level " + level + "! #MrJump #1Button SALT http://goo.gl/dJJxia";

        // GetLength(0) is the array length, and the int Range picks an index from 0 to length
        // minus 1.
        SPShareUtility.TwitterShare(twitString, ShareImages[Random.Range(0, ShareImages.GetLength(0))]);
        DebugText.text = "Try to Tweet";
    }

    void OnAuth(FBResult result) {
        // A finished login also counts as the SDK having started.
        IsInitialized = true;

        if (SPFacebook.instance.IsLoggedIn) 
        {
            IsAuntificated = true;
            DebugText.text = "user Login -> true";            
        } else {
            IsAuntificated = false;
            DebugText.text = "Failed to log in";
        }
    }
    /// <summary>
    /// Parameterless twin of OnAuth(FBResult), called from OnInit, where there is no auth result to
    /// pass.
    /// </summary>
    void OnAuth() {
        IsInitialized = true;    

        if (SPFacebook.instance.IsLoggedIn) 
        {
            IsAuntificated = true;
			DebugText.text = "user Login -> true";            
        } else {
            IsAuntificated = false;
            DebugText.text = "Failed to log in";
        }
    }

    void OnAuthThenPost(FBResult result) {
        // Unsubscribed first so a later login does not post again.
        SPFacebook.instance.OnAuthCompleteAction -= OnAuthThenPost;
        if (SPFacebook.instance.IsLoggedIn) {
            IsAuntificated = true;
            // The score comes from GameplayController statics, not from the arguments of the
            // PostFB call that began the login; since IsAuntificated is now true, PostFB takes the
            // posting branch.
            PostFB(GameplayController.cPercent, GameplayController.QueuedLevel);
        } else {
            DebugText.text = "Failed to log in";
        }
    }
	
	void OnInit() 
	{	
		if (SPFacebook.instance.IsLoggedIn) 
		{
			OnAuth();
            DebugText.text = "user Login -> true - init";
        } else {
            DebugText.text = "user Login -> false - init";
        }		
	}

	void OnFocusChanged(bool focus)
	{        
		if(!focus)
		{
			// Pauses the game while the app is out of focus and resumes at normal speed when focus
			// returns.
			Time.timeScale = 0; 
		} else {
			Time.timeScale = 1;
		}

	}
}
