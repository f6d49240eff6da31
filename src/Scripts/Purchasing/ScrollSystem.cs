/*
 * Builds a selectable carousel of sprites and lets the user swipe it one item at a time. Initiate
 * collects sprite names and clones scrollObj for each name containing selectedType. It lays the
 * clones out on a circle or a line under a container with a box collider, then turns or shifts the
 * list to playerIndex. Update reads mouse press and release on that collider, turns the drag into
 * a step of plus or minus one, tweens the list with iTween and reports the new item through
 * OnUpdateCallbackFunctions. limitToSkippingOne blocks new presses until the tween's
 * FinishRotating callback clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScrollSystem : MonoBehaviour
{
	/*--------------------------------------------------------------------------------------------
	 * 
	 * Scroll System
	 * 
	 * ------------------------------------------------------------------------------------------*/
	
	public GameObject 		 scrollObj;
	
	public Camera 			 cam;
	public Camera 			 perspectiveCam;
	public exAtlas[]		 atlas; 
	public GameObject 		 centerPointObj;
	public float 			 centerOffsetY;
	public exSpriteFont 	 display;
	
	public int 	 			 layer;
	
	private GameObject 		 ObjectList;
	private GameObject 		 objectListContainer;
	private float 			 originRotation;
	
	/// <summary>
	/// Substring filter on sprite and item names; with the default empty string every name matches.
	/// </summary>
	public string  			 selectedType = string.Empty;
	/// <summary>
	/// Radius of the circular layouts; the linear layouts space items by twice this value.
	/// </summary>
	public float 			 circleSize = 400f;
	public float 			 maxSpeed = 10f;
	public int 				 playerIndex = 0;
	public int 				 layerIndex = 1;
	public string 			 layerTag = "GUI";
	public float			 customScale = 1f;
	
	private bool 			 scrollerLoop;
	private bool			 isReadyToProceed;
	/// <summary>
	/// Set when a press hits this scroller and cleared when the tween finishes or the index is
	/// clamped; while set, new presses are ignored.
	/// </summary>
	public bool				 limitToSkippingOne;
	
	private Vector3 		 mousePos = new Vector3();
	private Vector3 		 newPos = new Vector3();
	private Vector3 		 centerPoint = new Vector3();
	private Vector3 		 distance = new Vector3();
	
	/// <summary>
	/// Starts true, so the first Update issues a zero-amount tween; it is set again when a swipe
	/// lands on an index or by CallToChangeSelection.
	/// </summary>
	private bool 			 click = true;
	
	private List<GameObject> listOfObj = new List<GameObject>();
	
	private Ray 			 rays;
	private RaycastHit 		 hit;
	
	private Transform 		 selectedObjectTransform;
	private Quaternion 		 originalRotation;
	
	public enum SwapType
	{
		LeftRight,
		UpDown
	}
	
	public SwapType swapType = SwapType.LeftRight;
	
	public enum ScrollerType
	{
		rotateX,
		rotateY,
		rotateZ,
		vertical,
		horizontal
	}
	
	public ScrollerType scrollingType = ScrollerType.rotateY;
	/// <summary>
	/// Set by RotatingType: an axis for the circular modes or a per-item step vector for the linear
	/// ones, which SetPlayerIndex and InputControl multiply to move the list.
	/// </summary>
	private Vector3 rotatingDirection = new Vector3();
	
	////////////////////////////////////////////////////
	/// 	delegate functions
	////////////////////////////////////////////////////
	
	public Action<string> OnUpdateCallbackFunctions;
	
	/*---------------------------------------------------------------------------------------------
	 * 
	 * Initiate
	 * 
	 *-------------------------------------------------------------------------------------------*/
	
	public exSoftClip masking;

	
	/// <summary>
	/// Gathers every element name in all atlases that contains selectedType and builds the carousel
	/// from them as atlas sprite names.
	/// </summary>
	public void Initiate(string scrollObjectName = "ScrollObject")
	{
		int i;
		List<string> ItemList = new List<string>();
		
		for (i=0; i<atlas.Length; i++) {
			for (int j=0; j<atlas[i].elements.Length; j++) {
				if (atlas[i].elements[j].name.Contains (selectedType)) {
					
					Debug.Log(atlas[i].elements[j].name);
					ItemList.Add (atlas[i].elements[j].name);
				}
			}
			
		}
		Initiate (scrollObjectName,ItemList,true);
	}
	
	public void Initiate(string scrollObjectName, List<string> ItemList, bool useAtlas)
	{
		int i;
		
		// The UI camera replaces any camera set in the inspector; InputControl casts rays through
		// it and FaceTowardsCamera orients items to it.
		cam = SceneController.Instance.cameraUI;

		if (centerPointObj != null)
		{
			centerPoint = centerPointObj.transform.position;
			// The list height comes from centerOffsetY scaled for the screen, not from the
			// anchor's own y.
			centerPoint.y  = ResolutionSolver.GetCorrectScaleY(centerOffsetY);

			if (perspectiveCam != null)
			{
				centerPoint.z = -100f;
				perspectiveCam.transform.position = centerPoint;
			}

			// The perspective camera sits at z -100 on the centre, while the list centre is pushed
			// behind the anchor by the scaled circle radius plus 5 units.
			centerPoint.z = (centerPointObj.transform.position.z + ResolutionSolver.GetCorrectScaleX(circleSize)) + 5f;
		}
		
		objectListContainer = new GameObject();
		// InputControl matches raycast hits against this full name and parses the number after the
		// dash; e.g. "ScrollObject-1" yields layer 1.
		objectListContainer.name = scrollObjectName + "-" + layerIndex;
		objectListContainer.transform.position = centerPoint;
		objectListContainer.transform.localScale = ResolutionSolver.GetCorrectScale(objectListContainer.transform.localScale);
		objectListContainer.transform.parent = this.transform;
		
		BoxCollider objectListCollider = objectListContainer.AddComponent<BoxCollider>();
		
		if (centerPointObj != null && centerPointObj.GetComponent<BoxCollider>())
		{
			BoxCollider centerPointCollider = centerPointObj.GetComponent<BoxCollider>();
			// Copies the anchor's collider as the swipe area, shifted down by centerOffsetY, and
			// disables the anchor's own collider so raycasts hit the container.
			objectListCollider.center = centerPointCollider.center + Vector3.down * centerOffsetY;
			objectListCollider.size = centerPointCollider.size;
			centerPointCollider.enabled = false;
		}
		else
		{
			Debug.LogError("centerPointObj require box collider to swipe the list.");
		}
		
		ObjectList = new GameObject();
		ObjectList.name = "ScrollList";
		ObjectList.transform.position = centerPoint;
		// This 90 degree turn about y is saved in originalRotation, which SetPlayerIndex restores
		// before applying an index.
		ObjectList.transform.Rotate (Vector3.up * 90);
		ObjectList.transform.parent = objectListContainer.transform;
		
		
		originRotation = ObjectList.transform.localEulerAngles.y;
		
		for (i = 0; i < ItemList.Count; i++)
		{
			// Filtered again so lists passed in directly also honour selectedType; layout still
			// uses the index and count of the full list, not of the clones made.
			if (ItemList[i].Contains(selectedType))
			{
				// Clone object and store into object list
				GameObject obj = (GameObject)Instantiate(scrollObj);
				exSprite cloneExSprite = obj.GetComponent<exSprite>();

				string spriteName = string.Empty;
				
				if (useAtlas)
				{
					spriteName = ItemList[i];
				}
				else
				{
					// Non-atlas lists hold item keys that DataManager maps to a sprite name, while
					// the clone is still named after the key.
					spriteName = DataManager.Instance.GetImageString(ItemList[i]);
				}
				
				// Uses the first atlas that holds the sprite, or the first atlas when none does.
				cloneExSprite.SetSprite(CheckCurrentDataUsingAtlas(spriteName),CheckCurrentDataUsingAtlas(spriteName).GetIndexByName(spriteName), false);
				cloneExSprite.Commit();


				
				obj.layer = LayerMask.NameToLayer(layerTag);
				obj.transform.localScale = ResolutionSolver.GetCorrectScale(obj.transform.localScale * customScale);
				obj.name = ItemList[i];
				obj.transform.parent = ObjectList.transform;
				obj.transform.localPosition = RotatingType(obj.transform.localPosition, i, ItemList.Count );
				listOfObj.Add(obj);
			}
		}

		originalRotation = ObjectList.transform.rotation;
		
		if (listOfObj.Count > 0)
		{
			// The starting index is applied only when a clone exists, since the rotating modes
			// divide by the count.
			SetPlayerIndex(playerIndex);
		}

		isReadyToProceed = true;

		if (masking != null)
		{
			Transform containerTransform = masking.transform.parent;

			if (containerTransform != null)
			{
				// Scales the soft clip by its parent's scale so the clip area matches the scaled
				// container.
				masking.width  *= containerTransform.localScale.x;
				masking.height *= containerTransform.localScale.y;
			}

			masking.UpdateClipList();
		}
	}

	private exAtlas CheckCurrentDataUsingAtlas(string spriteName)
	{
		for(int i = 0,len = atlas.Length; i < len; i++)
		{
			// GetIndexByName gives -1 when this atlas lacks the name.
			if(atlas[i].GetIndexByName(spriteName) != -1)
			{
				return atlas[i];
			}
		}
		
		return atlas[0];// default
	}
	
	public void SetPlayerIndex(int playerIndex)
	{
		Vector3 newPos = ObjectList.transform.position;
	
		this.playerIndex = playerIndex;

		// Restoring the layout rotation first makes the index absolute; e.g. with 8 items and
		// index 3 in rotateY, the list turns 3 × 45 = 135 degrees about up.
		ObjectList.transform.rotation = originalRotation;

		if (scrollingType == ScrollerType.vertical)
		{
			// Linear modes place the list absolutely at twice circleSize per index, along world x
			// for vertical and world y for horizontal.
			newPos.x = circleSize * 2 * playerIndex;
			ObjectList.transform.position = newPos;
		}
		else if (scrollingType == ScrollerType.horizontal)
		{
			newPos.y = circleSize * 2 * playerIndex;
			ObjectList.transform.position = newPos;
		}
		else if (listOfObj.Count > 0)
		{
			ObjectList.transform.Rotate(rotatingDirection * (360f / listOfObj.Count) * playerIndex);
		}
	}
	
	/*---------------------------------------------------------------------------------------------*/
	
	Vector3 RotatingType(Vector3 obj, int index, int length)
	{
		// Circular modes place item index at angle 2π·index/length; e.g. index 1 of 4 in rotateY
		// gives π/2, so x is about 0 and z is the scaled radius.
		switch (scrollingType)
		{
			case ScrollerType.rotateX:
				obj.x = 0;
				obj.y = Mathf.Cos((2 * Mathf.PI) * index  / length) * circleSize;
				obj.z = Mathf.Sin((2 * Mathf.PI) * index  / length) * circleSize;
				rotatingDirection = Vector3.left;
				scrollerLoop = true;
				break;
			case ScrollerType.rotateY:
				obj.x = Mathf.Cos((2 * Mathf.PI) * index  / length) * ResolutionSolver.GetCorrectScaleX(circleSize);
				obj.y = 0;
				obj.z = Mathf.Sin((2 * Mathf.PI) * index  / length) * ResolutionSolver.GetCorrectScaleX(circleSize);
				rotatingDirection = Vector3.up;
				scrollerLoop = true;
				break;
			case ScrollerType.rotateZ:
				obj.x = Mathf.Cos((2 * Mathf.PI) * index  / length) * circleSize;
				obj.y = Mathf.Sin((2 * Mathf.PI) * index  / length) * circleSize;
				obj.z = 0;
				rotatingDirection = Vector3.back;
				scrollerLoop = true;
				break;
			// scrollerLoop false makes InputControl clamp at the ends instead of wrapping.
			case ScrollerType.vertical:
				obj.x = obj.x - 250f;
				obj.z = obj.z + (circleSize * 2 * index);
				rotatingDirection = Vector3.forward * ResolutionSolver.GetCorrectScaleX(circleSize * 2);
				scrollerLoop = false;
				break;
			case ScrollerType.horizontal:
				obj.x = obj.x - 250f;
				obj.y = -circleSize * 2 * index;
				rotatingDirection = Vector3.up * ResolutionSolver.GetCorrectScaleY(circleSize * 2);
				scrollerLoop = false;
				break;
		}
		return obj;
	}

	void Update ()
	{
		// Does nothing before Initiate finishes, after DestroyAll, or when no item matched the
		// filter.
		if (!isReadyToProceed || listOfObj.Count == 0)
		{
			return;
		}

		InputControl ();
		FaceTowardsCamera (0);
	}

	void InputControl ()
	{
		// use to determine a swiping 
		float axisRatio = 0;
		// input controls
		
		rays = cam.ScreenPointToRay (Input.mousePosition);
		mousePos = Input.mousePosition;
		
		// A press counts only when it hits this container; newPos records the press point even on
		// a miss.
		if (Input.GetMouseButtonDown (0) && !limitToSkippingOne)
		{
			if (Physics.Raycast (rays, out hit, Mathf.Infinity) && hit.transform.name == objectListContainer.name)
			{
				string[] arrayOfLayerIndex = hit.transform.name.Split(Char.Parse("-"));
				
				layer = int.Parse(arrayOfLayerIndex[1]);
				limitToSkippingOne = true;
			}
			newPos = mousePos;
		}
		
		if (Input.GetMouseButtonUp (0))
		{
			// A release swipes only if the last press hit a container whose suffix equals
			// layerIndex and the pointer moved; layer is reset so one press gives at most one
			// swipe.
			if (layer == this.layerIndex && newPos != mousePos)
			{
				layer = 0;
				distance = newPos - mousePos;
				// Only the sign of the drag is used, so any swipe moves one item; e.g. pressing at
				// x 300 and releasing at 100 gives +200 and a step of +1.
				axisRatio = GetAxisFromVector3 (distance);
				playerIndex += (int)axisRatio;
				
				// Out-of-range indices clamp in linear modes, releasing the lock because no tween
				// will run, or wrap in circular modes; e.g. +1 from the last of 5 items gives 0.
				if (playerIndex < 0)
				{
					if (!scrollerLoop)
					{
						playerIndex = 0;
						click = false;
						limitToSkippingOne = false;
					}
					else
					{
						playerIndex  = listOfObj.Count - 1;
						click = true;
					}
				}
				else if (playerIndex > listOfObj.Count - 1)
				{
					if (!scrollerLoop)
					{
						playerIndex = listOfObj.Count - 1;
						click = false;
						limitToSkippingOne = false;
					}
					else
					{
						playerIndex = 0;
						click = true;
					}
				}
				else
				{
					playerIndex = playerIndex % listOfObj.Count;
					click = true;
				}
			}
			else
			{
				distance = Vector3.zero;
			}
		}
		
		// Circular modes rotate by axisRatio × 360/count degrees, e.g. 45 for 8 items, and linear
		// modes move by rotatingDirection × axisRatio.
		if (click)
		{
			Vector3 transformOffset = new Vector3();
			
			// Skipped when no press is locked, as on the first frame or after
			// CallToChangeSelection, whose tween amount is zero.
			if (limitToSkippingOne)
			{
				ShowName(listOfObj[playerIndex].name);
				
				if (OnUpdateCallbackFunctions != null)
				{
					OnUpdateCallbackFunctions(listOfObj[playerIndex].name);
				}
			}
			
			if (scrollingType == ScrollerType.horizontal || scrollingType == ScrollerType.vertical)
			{
				transformOffset = rotatingDirection * axisRatio;
				iTween.MoveAdd (ObjectList, iTween.Hash("amount", transformOffset, "time", 0.2f, "oncomplete", "FinishRotating", "oncompletetarget", this.gameObject));
			}
			else
			{
				transformOffset = axisRatio * (360f / listOfObj.Count) * rotatingDirection;
				iTween.RotateAdd (ObjectList, iTween.Hash("amount", transformOffset, "time", 0.2f, "oncomplete", "FinishRotating", "oncompletetarget", this.gameObject));
			}
			click = false;
		}
	}

	/// <summary>
	/// iTween calls this by name when the tween completes, so renaming it leaves the lock set.
	/// </summary>
	public void FinishRotating()
	{
		limitToSkippingOne = false;
	}

	/// <summary>
	/// Mathf.Sign returns 1 for zero, so a drag purely along the other axis still counts as +1.
	/// </summary>
	float GetAxisFromVector3 (Vector3 direction)
	{
		
		float axis = 0;
		if (swapType == SwapType.LeftRight) {
			return Mathf.Sign (direction.x);
		} else if (swapType == SwapType.UpDown) {
			return Mathf.Sign (direction.y);
		}
	
		return axis;
	}
	
	void FaceTowardsCamera (float dir)
	{
		for (int i = 0; i < listOfObj.Count; i++)
		{
			// Each item faces along the camera's forward with the camera's up, so sprites stay
			// flat to the screen as the list turns.
			listOfObj[i].transform.LookAt(listOfObj[i].transform.position + cam.transform.rotation * Vector3.forward, cam.transform.rotation * Vector3.up);
		}
	}

	public void ShowName (string name)
	{
		// Shows the second dash-separated part, e.g. "shop-Sword" shows "Sword"; names without a
		// dash are shown whole.
		string[] namelist = name.Split (Char.Parse ("-"));// split from FileName - Name
		
		if (display != null)
		{
			display.text = namelist.Length > 1 ? namelist[1] : name;
			display.Commit();
		}
	}
	
	public GameObject GetObjectInList(string objectName)
	{
		foreach (GameObject goTemp in listOfObj)
		{
			if (goTemp.name == objectName)
			{
				return goTemp;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first clone with that name, or -1 when none has it.
	/// </summary>
	public int GetObjectIndexInList(string objectName)
	{
		int numberOfObject = listOfObj.Count;
		int i;
		
		for (i = 0; i < numberOfObject; i++)
		{
			if (listOfObj[i].name == objectName)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public List<GameObject> GetAllObjectsInList()
	{
		// Returns the live list, so changes made by callers affect the scroller.
		return listOfObj;
	}
	
	/*---------------------------------------------------------------------------------------------
	 * 
	 * Destrcution 
	 * 
	 *-------------------------------------------------------------------------------------------*/
	
	public void DestroyAll()
	{
		// Clearing the flag stops Update from using the list, and destroying the container also
		// removes every clone, since the clones are its descendants.
		isReadyToProceed = false;
		
		listOfObj.Clear();
		
		Destroy(objectListContainer);
	}

	/*---------------------------------------------------------------------------------------------
	 * 
	 * Change Selection
	 * 
	 *-------------------------------------------------------------------------------------------*/

	public void CallToChangeSelection(int index)
	{
		// Jumps straight to index without a swipe; index must lie within the list, as it is used
		// directly.
		click = true;
		SetPlayerIndex(index);
		
		if (OnUpdateCallbackFunctions != null)
		{
			OnUpdateCallbackFunctions(listOfObj[index].name);
		}
	}
	
	/*---------------------------------------------------------------------------------------------
	 * 
	 * When game object destroyed, clear all things.
	 * 
	 *-------------------------------------------------------------------------------------------*/
	
	void OnDestroy()
	{
		// Drops the atlas references before asking Unity to unload assets nothing references.
		atlas = null;
		Resources.UnloadUnusedAssets();
	}
}
