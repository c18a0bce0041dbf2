/* Class to store all the information about each line
 */ 

using UnityEngine;

public class Line
{
	public Vector3 p1;
	public Vector3 p2;
	public float l;
	public float a;

	public Color c;

	public Line(Vector3 startPosition, float length, Color color, float angle)
	{
		p1 = startPosition;
		l = length;
		a = angle;
		c = color;
		getEndPos();
	}

	public void setPos(Vector3 newPos)
	{
		p1 = newPos;
		getEndPos();
	}

	public void setLength(float newLength)
	{
		l = newLength;
		getEndPos();
	}

	public void setAngle(float newAngle)
	{
		a = newAngle;
		getEndPos();
	}

	public void setAll(Vector3 newPos, float newLength, float newAngle)
	{
		p1 = newPos;
		l = newLength;
		a = newAngle;
		getEndPos();
	}

	/// <summary>
	/// p2 is derived from p1, l and a, and each setter recomputes it. Writing the public fields
	/// directly leaves p2 stale until this is called.
	/// </summary>
	public void getEndPos()
	{
		// The end point lies l along angle a, in radians, in the XY plane, keeping p1's z.
		p2 = new Vector3 (p1.x + l * Mathf.Cos (a), p1.y + l * Mathf.Sin (a), p1.z);
	}
}
