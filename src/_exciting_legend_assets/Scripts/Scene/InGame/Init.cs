/*
 * Boot step that sets the frame rate, keeps the screen awake, logs device details, runs
 * AdManager.LoadGame, then loads the scene named in sceneName.
 */
using UnityEngine;
using System.Collections;

public class Init : MonoBehaviour 
{
    public int targetFrameRate = 60;
    public string sceneName = string.Empty;
	
	// Use this for initialization
	void Start () 
    {
        Application.targetFrameRate = targetFrameRate;
        // -1 equals SleepTimeout.NeverSleep, so the device never dims during play.
        Screen.sleepTimeout = -1;
        Debug.Log("Device ID = " + SystemInfo.deviceUniqueIdentifier);
        Debug.Log("Graphic Memory = " + SystemInfo.graphicsMemorySize);
        Debug.Log("System Memory = " + SystemInfo.systemMemorySize);

        AdManager.LoadGame();

		StartCoroutine("StartingGame");
	}

	private IEnumerator StartingGame()
	{
        // Waiting one frame lets Start finish before the level switch.
        yield return null;
        Application.LoadLevel(sceneName);
	}
}
