using UnityEngine;

// Spawns the award props (trophy, medal, cup) that a character holds in the award cutscene
public class PropsManager : MonoBehaviour
{
	public enum Props
	{
		NONE,
		TROPHY,
		MEDAL,
		CUP
	}

	public static PropsManager Instance { get; private set; }

	[PathAttribute(PathAttribute.PresetPath.Resources)]
	public string trophyPrefabPath = "Prefabs/Props/Trophy";
	[PathAttribute(PathAttribute.PresetPath.Resources)]
	public string medalPrefabPath = "Prefabs/Props/Medal";
	[PathAttribute(PathAttribute.PresetPath.Resources)]
	public string cupPrefabPath = "Prefabs/Props/Cup";

	void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	public GameObject InstantiatePropForCharacter(Props prop, CharacterStatus character)
	{
		string prefabPath;
		switch (prop)
		{
			case Props.TROPHY:
				prefabPath = trophyPrefabPath;
				break;
			case Props.MEDAL:
				prefabPath = medalPrefabPath;
				break;
			case Props.CUP:
				prefabPath = cupPrefabPath;
				break;
			default:
				return null;
		}

		// attached at the character root, as CharacterManager attaches the bag, bottle and towel
		Transform propTransform = ((GameObject)Instantiate(Resources.Load(prefabPath))).transform;
		propTransform.parent = character.transform;
		propTransform.localPosition = Vector3.zero;
		propTransform.localRotation = Quaternion.identity;

		return propTransform.gameObject;
	}
}
