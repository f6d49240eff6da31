// Stand-in for the ex2D v1 sprite plugin (not the maker's code): components and assets hold what the game sets and reads back; nothing is drawn.
using UnityEngine;

// Common base of the ex2D components.
[RequireComponent(typeof(MeshRenderer))]
public class exPlane : MonoBehaviour
{
}

public class exSprite : exPlane
{
	public exAtlas atlas;
	public int index = -1;
	public Color color = Color.white;
	public float width;
	public float height;
	public Vector2 scale = Vector2.one;
	public Camera renderCamera;

	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset = false)
	{
		this.atlas = atlas;
		this.index = index;
	}

	// Shows no image any more.
	public void Clear()
	{
		atlas = null;
		index = -1;
	}

	public void Commit()
	{
	}
}

public class exSpriteFont : exPlane
{
	public string text = "";
	public exBitmapFont fontInfo;
	public Color topColor = Color.white;
	public Color botColor = Color.white;
	public Rect boundingRect;

	public void Commit()
	{
	}
}

public class exSpriteBorder : exPlane
{
	public Color color = Color.white;
}

public class exSoftClip : exPlane
{
	public float width;
	public float height;

	// Nothing is drawn, so nothing is clipped.
	public void UpdateClipList()
	{
	}
}

[RequireComponent(typeof(exSprite))]
public class exSpriteAnimation : MonoBehaviour
{
	public void Play(string name)
	{
	}

	public void Stop()
	{
	}
}

public class exAtlas : ScriptableObject
{
	[System.Serializable]
	public class Element
	{
		public string name;
	}

	public Element[] elements = new Element[0];

	public int GetIndexByName(string name)
	{
		for (int i = 0; i < elements.Length; i++)
			if (elements[i].name == name) return i;
		return -1;
	}
}

public class exBitmapFont : ScriptableObject
{
}
