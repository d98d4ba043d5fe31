using UnityEngine;

/// <summary>
/// Logs whatever 2D collider is under the mouse each frame; a zero-direction raycast returns only
/// colliders at that point.
/// </summary>
public class ColliderDebugger : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		
		// works on the default camera, 
		// if you want to use this for multiple camera's, you can use Camera.main.ScreenToWorldPoint
		RaycastHit2D hit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(    Input.mousePosition),  
                                                         Vector2.zero);
    // Nothing is logged over empty space.
    if(hit)
    {
    	Debug.Log("Name = " + hit.collider.name + 
                         "Tag = " + hit.collider.tag + 
                         "Hit Point = " + hit.point +
                         "Object position = " + hit.collider.gameObject.transform.position);
    	Debug.Log("--------------");
    }
	
	
	}
}
