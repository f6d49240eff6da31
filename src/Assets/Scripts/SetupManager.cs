using UnityEngine;

// Build flavour switch: the platform is chosen in the inspector
public class SetupManager : MonoBehaviour
{
	public enum PlatformType
	{
		DEFAULT,
		TESTING,
		KLSG,
		DALNONOR,
		DALNONOR_ROAD_SHOW,
		CYNOTOR,
		SAMSUNG_STORE,
		Nokia
	}

	public static SetupManager Instance { get; private set; }

	public PlatformType selectedPlatformType = PlatformType.DEFAULT;

	void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;

		// read all game long, also after the single-scene loads of the match scenes
		DontDestroyOnLoad(gameObject);
	}
}
