using UnityEngine;

/// <summary>
/// Meter controller for the Facebook scroll screen.
/// </summary>
public class MeterController : MonoBehaviour
{
	public tk2dClippedSprite meter;
	public GameObject rightCap;
	public tk2dTextMesh label;
	
	/// <summary>
	/// Sets the meter to the specified value.
	/// </summary>
	public void SetMeter(float currentValue, float maxValue)
	{
		// Clip x runs from -1 when empty to 0 when full. For example, 5 of 20 gives -0.75.
		meter.ClipRect = new Rect(-1 + currentValue / maxValue, 0, 1, 1);
		
		float meterWidth = meter.renderer.bounds.size.x;
		Vector3 rightCapPosition = rightCap.transform.localPosition;
		// The right cap sits at the meter's rendered width.
		rightCapPosition.x = meterWidth;
		rightCap.transform.localPosition = rightCapPosition;
		label.text = (int)currentValue + " / " + maxValue;
	}
}
