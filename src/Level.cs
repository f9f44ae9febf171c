/*
 * Plays looping background music and unlocks the first N level buttons, N being the saved count
 * (default 1), by showing child 0 and hiding child 1.
 */
using UnityEngine;

public class Level : MonoBehaviour {
	private const string KEYLV = "keylv";
	public GameObject[] Levels;
	public AudioClip bgm;
	int pass = 1;

	// Use this for initialization
	void Start () {
		SoundManager.PlayImmediately(bgm, true, null);
		pass = PlayerPrefs.GetInt (KEYLV, 1);
		SetActiveLevel ();
	}

	private void SetActiveLevel () {
		for (int i = 0; i < pass; i++) {
			Levels[i].transform.GetChild(0).gameObject.SetActive(true);
			Levels[i].transform.GetChild(1).gameObject.SetActive(false);
		}
	}
}
