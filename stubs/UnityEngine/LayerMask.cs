// Stand-in for the Unity engine (UnityEngine): LayerMask (a 32-bit mask of layers) and the layer names.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		public int value;

		// Unity's built-in layers.
		static readonly string[] names = new string[32];

		static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.value = intVal; return mask; }

		public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }
	}
}
