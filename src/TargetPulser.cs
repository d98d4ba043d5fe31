using UnityEngine;

/// <summary>
/// Scales between 0.8 and 1.2 on x and y, keeping z at 1.
/// </summary>
public class TargetPulser : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {

		float pulse = Mathf.Sin(Time.time * 2f) * 0.2f;
		pulse += 1;
		gameObject.transform.localScale = new Vector3(pulse, pulse, 1f);
	}


}
