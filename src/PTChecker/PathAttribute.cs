using UnityEngine;

// Marks a string field as an asset path relative to a preset folder (shown by an inspector drawer)
public class PathAttribute : PropertyAttribute
{
	public enum PresetPath
	{
		Resources
	}

	public readonly PresetPath presetPath;

	public PathAttribute(PresetPath presetPath)
	{
		this.presetPath = presetPath;
	}
}
