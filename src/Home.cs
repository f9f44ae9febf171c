/*
 * Drives the home screen: at start it shows PelneVia's full-screen image once, if loaded, and
 * hides the banner. State records the open overlay, so Escape closes the image or the more-app
 * panel, or quits when none is open. The static isFirstTime keeps the image from returning on
 * later home-scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class Home : MonoBehaviour {

	public SpriteRenderer[] SoundSprite;
	public GameObject FullScreen;
	public GameObject MoreApp;
	public static bool isFirstTime;
	Sprite sprite = null;
	public HomeState State;
	public HomeState LastState;
	public enum HomeState{
		NOTHING,
		FULLSCREEN,
		MOREAPP,
	}
	
	void Start () {
		ShowFullScreen();
		PelneVia.pelneVia.HideBanner();
	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			BackPress();
		}
	}
	
	private void BackPress () {
		switch (this.State) {
		case HomeState.FULLSCREEN:
			this.CloseFullScreen();
			break;
		case HomeState.MOREAPP:
			this.MoreAppHide();
			break;
		case HomeState.NOTHING:
			Application.Quit();
			break;
		}
	}
	
	private void ShowFullScreen () {
		// isFirstTime is set only when an image exists, so a later start still tries if none had
		// loaded yet.
		if (!isFirstTime) {
			if (PelneVia.pelneVia.FullSceenImage != null) {
				isFirstTime = true;
				State = HomeState.FULLSCREEN;
				sprite = Sprite.Create(PelneVia.pelneVia.FullSceenImage, new Rect(0,0,PelneVia.pelneVia.FullSceenImage.width, PelneVia.pelneVia.FullSceenImage.height), new Vector2(0.5f, 0.5f));
				FullScreen.transform.GetChild(0).GetComponent<Image>().sprite = this.sprite;
				FullScreen.SetActive(true);
			}
		}
	}
	
	public void ClickImageFull () {
		Application.OpenURL(PelneVia.pelneVia.dataInfo.appUrl);
		this.CloseFullScreen();
	}
	
	public void CloseFullScreen () {
		Destroy(PelneVia.pelneVia.FullSceenImage);
		Destroy(this.sprite);
		Destroy(FullScreen);
		State = HomeState.NOTHING;
	}
	
	public void MoreAppShow () {
		SoundManager.Pause();
		// LastState lets MoreAppHide restore FULLSCREEN if the panel was opened over the image.
		this.LastState = this.State;
		this.State = HomeState.MOREAPP;
		this.MoreApp.SetActive(true);
		this.MoreApp.GetComponent<MoreApp>().ShowMoreApp();
	}
	
	public void MoreAppHide () {
		this.State = LastState;
		SoundManager.UnPause();
		this.MoreApp.GetComponent<MoreApp>().HideMoreApp();
	}
	
	public void ExitOK(){
		Application.Quit();
	}
}
