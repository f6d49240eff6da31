using UnityEngine;

/** Star List Controller */
public class StarListController : MonoBehaviour
{
	/* ======== Parameter ======== */
	
	
	/** normal state **/
	public float levelRate = 1.0f;

	/** Star sprite array */
	public exSprite[] starSpriteList;
	
	
	
	
	
	/* ======== Method ======== */
	/** Update star view */
	public void UpdateStars(int numberOfStars)
	{
		// All stars are hidden first so that a lower count clears the stars shown before.
		foreach (exSprite starSprite in starSpriteList)
		{
			starSprite.enabled = false;
		}
		
		for (int i = 0; i < numberOfStars; i++)
		{
			// A count above the number of sprites just lights every star.
			if (i < starSpriteList.Length)
			{
				starSpriteList[i].enabled = true;
			}
		}
	}
}
