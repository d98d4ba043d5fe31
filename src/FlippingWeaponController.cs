/*
 * A base for held weapons. While dragged, each one turns to lie along the line to target and
 * mirrors its sprite vertically when the x of that line is negative.
 */
using UnityEngine;

public class FlippingWeaponController : WeaponController
{
	public GameObject target;
	protected bool aimBehind;
	protected float originalLocalScaleY;
	
	protected override void Awake()
	{
		base.Awake();
		originalLocalScaleY = transform.localScale.y;
	}
	
	protected override void Update()
	{
		base.Update();
		if (isDragging)
		{
			UpdateTransform();
		}
	}
	
	protected virtual void UpdateTransform()
	{
		if (willDestroy)
			return;
		Vector3 relativePosition = transform.position - target.transform.position;
		// With aimBehind set, the vector is reversed, so the weapon points toward target instead
		// of away from it.
		if (aimBehind)
		{
			relativePosition = target.transform.position - transform.position;
		}
		float angle = Mathf.Atan2(relativePosition.y, relativePosition.x);
		// 57.29578 converts the Atan2 result from radians to degrees.
		transform.localRotation = Quaternion.Euler(0f, 0f, angle * 57.29578f);
		
		Vector3 newScale = transform.localScale;
		newScale.y = originalLocalScaleY * (relativePosition.x < 0f ? -1 : 1);
		if (newScale.y != transform.localScale.y)
		{
			transform.localScale = newScale;
		}
	}
}
