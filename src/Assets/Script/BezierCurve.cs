/*
 * Moves a target object along a Bezier curve built from guiding points, one step per CallUpdate
 * call, and answers questions about where and when it will be. Initiate stores the points and
 * target, resets progress, and precomputes the ratio where z first changes sign and the ratio
 * where height stops rising. CallUpdate turns the accumulated step count into a curve parameter t
 * in [0,1], places the target, can draw the trail, and adjusts timeSpeed depending on whether the
 * object rises or falls. Once progress passes the last step it snaps to the end and invokes
 * OnCompleteCallbackFunctions.
 */
using UnityEngine;
using System.Collections.Generic;

public class BezierCurve : MonoBehaviour
{
	//What color the line will have
	private Color color = Color.white;
	//How thick it will be
	private float width = 0.2f;
	//How smooth it will be
	private int numberOfPoints = 20;
	
	private GameObject targetObject;
	private Transform targetTransform;
	
	private LineRenderer lineRenderer = new LineRenderer();
	//List of all the different points
	private List<Vector3> posList;
	
	/// <summary>
	/// Rate in curve steps per second at which speed grows; CallUpdate rescales it every frame.
	/// </summary>
	private float timeSpeed;
	///The ratio to change the speed when the projectile is going up and down.
	private float speedChangingRateWhenGoingUp = 1f;
	private float speedChangingRateWhenGoingDown = 1f;
	
	/// <summary>
	/// With y = -10, a first position above that height counts as rising.
	/// </summary>
	private Vector3 prevPos = new Vector3(0, -10, 0);

	private bool draw;
	

	/// <summary>
	/// Running term index for BezierCurveFormula; a full evaluation returns it to 0, so CallUpdate
	/// can share it across frames.
	/// </summary>
	private int j = 0;
	public enum BezierCurveType { SLOW, FAST};
	private float t = 0;
	/// <summary>
	/// Progress in curve steps, running from 0 to numberOfPoints - 1.
	/// </summary>
	private float speed = 0;
	
	public System.Action OnCompleteCallbackFunctions;
	private float crossNetTimeRatio = 0.0f;
	private float apexTimeRatio = 0.0f;

	void Start()
	{
		lineRenderer = GetComponent<LineRenderer>();
		if (lineRenderer == null)
		{
			gameObject.AddComponent<LineRenderer>();
		}
		lineRenderer = GetComponent<LineRenderer>();
		
		lineRenderer.useWorldSpace = true;
		lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
	}
	public void CallUpdate(BezierCurveType selectedCurveType)
	{
		// Past the last step the target is placed exactly at t = 1 and speed restarts at 0.
		if (speed > numberOfPoints - 1)
		{
			//Make the object exactly reach the end during there is error somewhere
			targetTransform.position = BezierCurveFormula(ref j, 1.0f, posList);
			speed = 0;
			OnCompleteCallbackFunctions();

		}
		else
		{
			
			// With 20 points and speed 9.5, t = 9.5 / 19 = 0.5.
			t = (1.0f / (numberOfPoints - 1.0f)) * speed;
			
			Vector3 currentPosition = BezierCurveFormula(ref j, t, posList);
			targetTransform.position = currentPosition;

			if (draw)
			{
				LineRender();
			}
			
			speed += timeSpeed * Time.deltaTime; //how fast it will go

			// Rising or level frames slow SLOW curves and speed up FAST ones, and falling frames
			// do the opposite. Each frame timeSpeed is scaled by roughly 1 ± rate × deltaTime.
			if (currentPosition.y >= prevPos.y)
			{
				float speedChangingAmountWhenGoingUp = timeSpeed * speedChangingRateWhenGoingUp;
				switch (selectedCurveType)
				{
				case BezierCurveType.SLOW:
					timeSpeed -= speedChangingAmountWhenGoingUp * Time.deltaTime;
					break;
				case BezierCurveType.FAST:
					timeSpeed += speedChangingAmountWhenGoingUp * Time.deltaTime;
					break;
				}
			}
			else
			{
				float speedChangingAmountWhenGoingDown = timeSpeed * speedChangingRateWhenGoingDown;
				
				switch (selectedCurveType)
				{
				case BezierCurveType.SLOW:
					timeSpeed += speedChangingAmountWhenGoingDown * Time.deltaTime;
					break;
				case BezierCurveType.FAST:
					timeSpeed -= speedChangingAmountWhenGoingDown * Time.deltaTime;
					break;
				}
				
				
			}
			prevPos = currentPosition;
		}
	}
	
	public void Initiate(int totalOfPoints, GameObject targetObject, bool drawLine, GameObject[] guidingPoints, float timeSpeed, float upRate = 1.0f, float downRate = 1.0f)
	{
		List<Vector3> posList = new List<Vector3>();
		foreach(GameObject point in guidingPoints)
		{
			posList.Add(point.transform.position);
		}
		
		Initiate(totalOfPoints, targetObject, drawLine, posList, timeSpeed, upRate, downRate);
	}
	
	public void Initiate(int totalOfPoints, GameObject targetObject, bool drawLine, List<Vector3> guidingPoints, float timeSpeed, float upRate = 1.0f, float downRate = 1.0f)
	{
		Reset();
		numberOfPoints = totalOfPoints;
		this.draw = drawLine;
		this.targetObject = targetObject;
		this.timeSpeed = timeSpeed;
		
		// Rates are stored as distance from 1, so the default 1.0 gives no change, and both 1.5
		// and 0.5 give 0.5. The direction of the change comes from the curve type, not from the
		// rate.
		this.speedChangingRateWhenGoingUp = Mathf.Abs(upRate - 1.0f);
		this.speedChangingRateWhenGoingDown = Mathf.Abs(downRate - 1.0f);
		
		targetTransform = targetObject.transform;
		
		// The list reference is kept, not copied, so later edits to it reshape the curve.
		posList = guidingPoints;
		t = 0.0f;

		// Both scans read posList, so it must be assigned before these calls.
		CalculateCrossNetTimeRatio();
		CalculateApexTimeRatio();
	}

	public void Reset()
	{
		speed = 0;
		j = 0;
		t = 0;
	}
	
	//Draw line if true
	void LineRender()
	{
		lineRenderer.SetColors(color, color);
		lineRenderer.SetWidth(width, width);
		
		if (numberOfPoints > 0)
		{
			// The vertex count covers every step, but each call writes only the vertex at the
			// current integer step, so the trail fills in point by point.
			lineRenderer.SetVertexCount(numberOfPoints);
		}
		
		lineRenderer.SetPosition((int)speed, BezierCurveFormula(ref j, t, posList));
	}
	
	//The Bezier curve formula
	Vector3 BezierCurveFormula(ref int i, float t, List<Vector3> points)
	{
		// The result is the sum, from the starting index i up to n, of (1-t)^(n-i) × t^i ×
		// points[i], weighted by MyMath.Binomial(i, n), with one term per recursive call. Past the
		// last point it returns zero and resets the index to 0, so callers start from j = 0.
		float n = points.Count - 1;
		Vector3 vectorsum;
		vectorsum = new Vector3();
		if (i > n)
		{
			i = 0;
			return Vector3.zero;
		}
		
		vectorsum = (Mathf.Pow(1.0f - t, n - i)) * (Mathf.Pow(t, i)) * points[i] * MyMath.Binomial(i, n);
		i = i + 1;
		
		return vectorsum + BezierCurveFormula(ref i, t, points);
	}
	
	public float GetTimeSpeed()
	{
		return timeSpeed;
	}
	
    public float GetCurrentTimeRatio()
    {
        return (1.0f / (numberOfPoints - 1.0f)) * speed;
    }

    /**
     * Return a ball's t-value in the future to determine its current position
     */
    public float GetFutureTimeRatio(float futureTime)
    {
        // This is a linear estimate at the current timeSpeed, which CallUpdate keeps changing.
        return (1.0f / (numberOfPoints - 1.0f)) * (speed + futureTime * timeSpeed); 
    }
    
    /**
     * Return a ball's t-value to reach specified Y ordinate in the future 
     */
    public float GetTimeRatioNearY(float targetY)
    {
        int j = 0;
        
        float t = GetCurrentTimeRatio();
        
        Vector3 posBeforeTarget;
        bool hasReachTarget = false;
        float timeRatioBeforeTarget = 0;
        // The scan starts at whichever is latest: the current ratio, the z sign change or the
        // apex. It samples in steps of 0.01 and returns the last t still at or above targetY, so
        // the result lies within 0.01 of the crossing. If no sample goes below targetY, or the
        // first sample already does, it returns 0.
        if(t < crossNetTimeRatio)
        {
            t = crossNetTimeRatio;
        }
        if(t < apexTimeRatio)
        {
            t = apexTimeRatio;
        }
        for (; t < 1; t += 0.01f)
        {
            j = 0;
            posBeforeTarget = BezierCurveFormula(ref j, t, posList);
            if (posBeforeTarget.y < targetY)
            {
                hasReachTarget = true;
                break;
            }
            else
            {
                timeRatioBeforeTarget = t;
            }
        }

        if (hasReachTarget)
        {
            return timeRatioBeforeTarget;
        }
        else
        {
            return 0;
        }
    }
    
    /**
     * Return the vector3 of the given time ratio
     */
    public Vector3 GetPositionByTimeRatio(float t)
    {
        int j = 0;
        return BezierCurveFormula(ref j, t, posList);
    }
    
    /**
     * Return the time difference between time ratios
     */
    public float GetTimeDifferenceByTimeRatio(float timeRatio1, float timeRatio2)
    {

        // Converts a ratio gap to seconds: gap × (numberOfPoints - 1) steps ÷ timeSpeed. For
        // example, 20 points, a gap of 0.5 and a timeSpeed of 19 give 0.5 s.
        return (timeRatio1 * (numberOfPoints - 1.0f) - timeRatio2 * (numberOfPoints - 1.0f)) / timeSpeed;
    }
    
    /*
     * Return the time needed to reach particular time ratio
     */
    public float GetTimeToReachTimeRatio(float timeRatio)
    {
        

	    // Measured from the current step, so the result is negative for a ratio already passed.
	    return (timeRatio * (numberOfPoints - 1.0f) - speed ) / timeSpeed;
    }

    public float GetCrossNetTimeRatio()
    {
        return crossNetTimeRatio;
    }

    public Vector3 GetCrossNetPosition()
    {
        int j = 0;
        return BezierCurveFormula(ref j, crossNetTimeRatio, posList);
    }

    public Vector3 GetPositionInFuture(float futureTime)
    {
        int j = 0;
        float t = (1.0f / (numberOfPoints - 1.0f)) * (speed + futureTime * timeSpeed);
        return BezierCurveFormula(ref j, t, posList);
    }

    public Vector3 GetPositionInFutureNearY(float targetY, float futureTime = 0.0f)
    {
        int j = 0;
        float t = (1.0f / (numberOfPoints - 1.0f)) * (speed + futureTime * timeSpeed);
        Vector3 posBeforeTarget = posList[posList.Count - 1];
        // This default is what comes back when the very first sample is already below targetY.
        Vector3 posAfterTarget = posList[0];
        bool hasReachTarget = false;

        if (t < crossNetTimeRatio)
        {
            t = crossNetTimeRatio;
        }
        if (t < apexTimeRatio)
        {
            t = apexTimeRatio;
        }
        // Same scan as GetTimeRatioNearY, but it returns the last position at or above targetY, or
        // Vector3.zero if no sample drops below it.
        for (; t < 1; t += 0.01f)
        {
            j = 0;
            posBeforeTarget = BezierCurveFormula(ref j, t, posList);
            if (posBeforeTarget.y < targetY)
            {
                hasReachTarget = true;
                break;
            }
            else
            {
                posAfterTarget = posBeforeTarget;
            }
        }
        if (hasReachTarget)
        {
            return posAfterTarget;
        }
        else
        {
            return Vector3.zero;
        }
    }
    
    private void CalculateCrossNetTimeRatio()
    {

        int j = 0;
        // Mathf.Sign gives 1 for zero, so a first point at z = 0 counts as positive.
        float initialZSign = Mathf.Sign(posList[0].z);
        float t = 0;
        Vector3 currentPosition;
        for(; t < 1; t += 0.01f)
        {
            j = 0;
            currentPosition = BezierCurveFormula(ref j, t, posList);
            if(Mathf.Sign(currentPosition.z) != initialZSign)
            {
                break;
            }
        }

        // Without a sign change the loop exits with t at or just above 1 after the repeated float
        // additions, and this caps it.
        if(t > 1)
        {
            t = 1;
        }
        crossNetTimeRatio = t;
    }
    
    private void CalculateApexTimeRatio()
    {
        // Because maxY starts at 0, a curve whose first sample is below y = 0 stops at t = 0.
        float maxY = 0;
        float t = 0;
        Vector3 currentPosition;
        int j;
        Vector3 futurePosition = Vector3.zero;
        for(; t < 1; t += 0.01f)
        {
            j = 0;
            currentPosition = BezierCurveFormula(ref j, t, posList);
            futurePosition = currentPosition;
            // The scan stops at the first sample lower than the one before it, so the apex ratio
            // lies one 0.01 step past the highest sample.
            if(maxY > futurePosition.y)
            {
                break;
            }
            maxY = futurePosition.y;
        }

        if (t > 1)
        {
            t = 1;
        }
        apexTimeRatio = t;

        Debug.Log("apexTimeRatio = " + apexTimeRatio + " futurePosition = " + futurePosition);
    }

    public bool GetHasReachedApex()
    {
        return GetCurrentTimeRatio() >= apexTimeRatio;
    }
}
