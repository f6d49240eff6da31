/*
 * Moves a target to preset spots picked by how many trigger hits it has taken, and switches how it
 * looks. Each trigger entry adds one to hitCount. A later call to one of the three position
 * methods uses that count to index its preset array, copying the preset's x, z and scale and
 * setting y to the ground height. A call does nothing once the count reaches the array's length.
 */
using UnityEngine;

public class Target : MonoBehaviour 
{
	#region Variables
	public int hitCount
	{
		get;
		set;
	}
	
	public Transform[] movePos;
	public Transform[] pos;
	public Transform[] superShotPos;
	public Material target;
	public Material dot;
	#endregion
	#region Virtual Function
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	#endregion
	#region Custom Function
	public  void CallNewPositionMove()
	{
		if(hitCount < movePos.Length)
		{
			transform.position = movePos[hitCount].position;
			
			// Only y is overridden, so the target rests on GameManager's ground height whatever
			// the preset's height.
			Vector3 newPos = transform.position;
			newPos.y = GameManager.Instance.groundPosY;
			transform.position = newPos;
			transform.localScale = movePos[hitCount].localScale;
		}
	}
	
	public  void CallNewPosition()
	{
		if(hitCount < pos.Length)
		{
			transform.position = pos[hitCount].position;
			
			Vector3 newPos = transform.position;
			newPos.y = GameManager.Instance.groundPosY;
			transform.position = newPos;
			transform.localScale = pos[hitCount].localScale;
		}
	}
	
	public  void CallNewPositionSuperShot()
	{		
		if(hitCount < superShotPos.Length)
		{
			transform.position = superShotPos[hitCount].position;
			
			Vector3 newPos = transform.position;
			newPos.y = GameManager.Instance.groundPosY;
			transform.position = newPos;
			transform.localScale = superShotPos[hitCount].localScale;
		}	
	}
	
	
	/// <summary>
	/// Type 0 shows the target material with a plain white tint. Any other value shows the dot
	/// material tinted red at 0.4 alpha.
	/// </summary>
	public void ChangeTexture(int types)
	{
		if(types == 0)
		{
			GetComponent<exSprite>().color = Color.white;
			renderer.material = target;
		}
		else
		{
			GetComponent<exSprite>().color = new Color(1,0,0,0.4f);
			renderer.material = dot;
		}
	}
	
	/// <summary>
	/// The count has no cap here; the position methods bound it against their arrays.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		hitCount++;
	}
	#endregion
}
