/*
 * On Start, replaces the scene's lightmaps and light probes with assets loaded from Resources by
 * path, and clears both on destroy. An empty path leaves that setting as it was.
 */
using UnityEngine;

public class DynamicLoadLightmap : MonoBehaviour 
{
	public string lightMapPath = string.Empty;
	public string lightProbesPath = string.Empty;
		
	// Use this for initialization
	void Start () 
	{
		if(lightMapPath != string.Empty)
		{
			Texture2D tempTexture = (Texture2D)Resources.Load(lightMapPath, typeof(Texture2D));
			LightmapData[] mLightmapsData = new LightmapData[1];
            mLightmapsData[0] = new LightmapData();
            // Only the far map of a single slot is filled, and this one entry replaces the whole
            // lightmap array.
            mLightmapsData[0].lightmapFar = tempTexture;
			if (mLightmapsData.Length > 0)
            	LightmapSettings.lightmaps = mLightmapsData;
		}
		
		if(lightProbesPath != string.Empty)
		{
			LightmapSettings.lightProbes = (LightProbes)Resources.Load(lightProbesPath, typeof(LightProbes));
		}
	}
	
	void OnDestroy()
	{
		//unload
		LightmapSettings.lightmaps = new LightmapData[0];
		LightmapSettings.lightProbes = null;
	}
}
