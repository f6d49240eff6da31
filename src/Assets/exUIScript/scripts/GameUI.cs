using UnityEngine;

// Base of the ex2D UI widgets: finds the widget's sprite and its atlas
public class GameUI : MonoBehaviour
{
	protected exSprite spriteComponent;
	protected exAtlas spriteAtlas;

	protected void Awake()
	{
		spriteComponent = GetComponent<exSprite>();
		if (spriteComponent != null)
		{
			spriteAtlas = spriteComponent.atlas;
		}
	}
}
