/*
 * Swaps stadium textures. The court texture is looked up by court ID through DataManager and
 * loaded from Resources, and the ads material gets a texture loaded from a given Resources path.
 */
using UnityEngine;

public class StadiumController : MonoBehaviour
{
	/* ======== Reference ======== */
	public MeshRenderer courtRenderer;
	
	public Material stadiumAdsMaterial;
	
	
	
	/* ======== Method ======== */
	
	/* Update court */
	public void UpdateCourt(int courtId)
	{
		DataManager.CourtInfo courtInfo = DataManager.Instance.GetCourtInfo(courtId);
		if (courtInfo == null) return;
		string courtTextureFileName = courtInfo.courtTextureFileName;
		
		Texture2D tex = (Texture2D)Resources.Load("Objects/Background/Share_Use/Textures/" + courtTextureFileName);
		
		// A missing court entry or texture leaves the current court texture in place.
		if (tex == null) return;
		
		courtRenderer.material.mainTexture = tex;
		
	}


	
	
	
	/* Update stadium ads texture */
	public void UpdateStadiumAdsTexture(string texturePath)
	{
		// Unlike UpdateCourt, a failed load assigns null and clears the ads texture.
		Texture tex = Resources.Load(texturePath) as Texture;
		stadiumAdsMaterial.mainTexture = tex;
	}
	
	
	
	
	
	/* ======== Method ======== */
	
	/* OnDestroy */
	void OnDestroy()
	{
		courtRenderer.material.mainTexture = null;
		// Reading .material gives the renderer its own material instance, which is destroyed here;
		// the ads material only has its texture cleared.
		Destroy(courtRenderer.material);
		
		stadiumAdsMaterial.mainTexture = null;
	}
}
