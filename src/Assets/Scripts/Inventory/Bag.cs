/*
 * Shows at most one of two bag meshes for a chosen BagType and later returns that mesh's renderer,
 * or null for NONE; SetBagType dereferences both renderer fields, so both must be assigned.
 */
using UnityEngine;

public class Bag : MonoBehaviour
{
	public SkinnedMeshRenderer bagReference1;
	public SkinnedMeshRenderer bagReference2;	
	
	
	public enum BagType
	{
		NONE,
		BAG_01,
		BAG_02
	}
	
	private BagType selectedBagType;
	
	public void SetBagType (BagType selectedBagType)
	{
		this.selectedBagType = selectedBagType;
		
		GameObject bag1 = bagReference1.gameObject;
		GameObject bag2 = bagReference2.gameObject;

		// Hiding both first lets NONE show neither and clears any earlier choice.
		bag1.SetActive (false);		
		bag2.SetActive (false);

		switch (selectedBagType) {
		case BagType.BAG_01:
			bag1.SetActive (true);			
			break;
		case BagType.BAG_02:
			bag2.SetActive (true);			
			break;	
		}
		
	}
	
	public SkinnedMeshRenderer GetBagMeshRenderer ()
	{
		SkinnedMeshRenderer tempBagMeshRenderer = null;
		
		switch (selectedBagType) {
		case BagType.BAG_01:
			tempBagMeshRenderer = bagReference1;
			break;
		case BagType.BAG_02:
			tempBagMeshRenderer = bagReference2;
			break;
		}
		
		return tempBagMeshRenderer;
	}
}
