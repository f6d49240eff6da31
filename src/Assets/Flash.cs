/*
 * Blinks the renderer: a timer starts at a random negative value, shows the renderer once it
 * reaches zero, and restarts after sTime.
 */
using UnityEngine;

[System.Serializable]
public partial class Flash : MonoBehaviour
{
    public Flash()
    {
        sTime = 0.07f;
        minTime = 0.09f;
        maxTime = 0.42f;
    }
    public virtual void Start()
    {
        cTime = Random.Range(-minTime, -maxTime);
    }

    public virtual void Update()
    {
        if (eFlash)
        {
            cTime += Time.deltaTime;
            if (cTime >= sTime)
                cTime = Random.Range(-minTime, -maxTime);
        }
        else cTime = Random.Range(-minTime, -maxTime);

        if (cTime >= 0)
            renderer.enabled = true;
        else
            renderer.enabled = false;
    }

    public virtual void Main()
    {
    }
}
