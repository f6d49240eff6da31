/*
 * Plain mutable data holder: three velocity floats, a direction vector and three position vectors.
 */
using UnityEngine;

public class movement {
	public float VelocityX;
	public float VelocityY;
	public float VelocityZ;
	public Vector3 Direction = new  Vector3 ();
	public Vector3 pos1 = new Vector3();
	public Vector3 pos2 = new Vector3();
	public Vector3 pos3 = new Vector3();
}
