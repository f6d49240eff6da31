using UnityEngine;

// The fields of Flash (its other part, Flash.cs, sets the defaults in its constructor)
public partial class Flash : MonoBehaviour
{
    public float sTime;
    public float minTime;
    public float maxTime;
    public bool eFlash;
    private float cTime;
}
