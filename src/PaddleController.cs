using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PaddleController : MonoBehaviour
{
	public GameObject wheel; // container object
	public AudioClip sound1, sound2;

	private AudioClip nextSound; // flip-flops between sound1 and sound2.

	void Update()
	{	
		// swing the paddle in step with the wheel's rotation
		float angle = Mathf.Sin(wheel.transform.localEulerAngles.z * 20 * Mathf.Deg2Rad) * 20;
		transform.localEulerAngles = new Vector3(0, 0, angle);
		
		// play sounds when the paddle reaches the handle point
		if (angle < -18)
		{
			// The first downswing also arms the click, so the paddle only sounds after reaching
			// -18 and then passing 18.
			if(nextSound == sound1 || nextSound == null)
			{ nextSound = sound2; }
		}
		else if (angle > 18) 
		{
			if(nextSound == sound2)
			{
				// Only sound2 is ever played; nextSound just tracks which extreme was reached
				// last.
				audio.PlayOneShot(sound2);
				nextSound = sound1;
			}
		}
	}
}
