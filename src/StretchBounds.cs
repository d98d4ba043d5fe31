/*
 * Once in Awake, and in the editor too, scales this object so an 8 by 4.8 box fills the camera's
 * screen extents on each enabled axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchBounds : MonoBehaviour {
	
	private const float boxWidth = 8.0f;   
	private const float boxHeight = 4.8f;

	public tk2dCamera cam;
	public bool enableXAxis = true;
	public bool enableYAxis = true;

	private void Awake() { 
	
		float camWidth = cam.ScreenExtents.width;
		float camHeight = cam.ScreenExtents.height;
		
		// A 16-wide extent gives scaleW 2; Z scale always becomes 1.
		float scaleW = camWidth / boxWidth;
		float scaleH = camHeight / boxHeight;
		
		// An axis that is not enabled keeps its own scale.
		transform.localScale = new Vector3(enableXAxis ? scaleW : transform.localScale.x, enableYAxis ? scaleH : transform.localScale.y, 1.0f);
	}
}
