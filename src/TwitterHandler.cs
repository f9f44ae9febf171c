/*
 * Keeps static flags and stores the most recently awoken instance in Instance during Awake.
 */
using UnityEngine;

public class TwitterHandler : MonoBehaviour 
{
	public static bool IsInitialized;
    public static bool IsAuntificated = false;
	public static TwitterHandler Instance;
	
	void Awake () 
	{
		Instance = this;
	}
}
