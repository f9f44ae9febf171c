/*
 * Loads scenes for UI buttons, handing Play's level index to GameplayController.
 */
using UnityEngine;

public class Button: MonoBehaviour {

	public void Play (int i) {
		GameplayController.QueuedLevel = i;
		Application.LoadLevel("GameScene");
		Debug.Log("shit");
	}
	
	public void Back () {
		Application.LoadLevel("HomeScene");
	}
}
