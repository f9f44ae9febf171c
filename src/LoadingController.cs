/*
 * Waits four seconds after starting, then loads HomeScene through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class LoadingController : MonoBehaviour {
	
	
	
	// Use this for initialization
	void Start () {
		 StartCoroutine(LoadLevelByFade());
	}
	

	

	IEnumerator LoadLevelByFade() {
		yield return new WaitForSeconds(4);
		Application.LoadLevel("HomeScene");
	}

}
