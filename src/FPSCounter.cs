/*
 * Shows a measured frame rate on the tk2dTextMesh of the same object, refreshed every frequency
 * seconds by a coroutine that Start launches.
 */
using UnityEngine;
using System.Collections;

public class FPSCounter : MonoBehaviour
{
	private tk2dTextMesh fpsLabel;
	public float frequency = 0.5f;

	public int FramesPerSec { get; protected set; }

	private void Start()
	{
        fpsLabel = GetComponent<tk2dTextMesh>();
		StartCoroutine(FPS());
	}

	private IEnumerator FPS()
	{
		for (; ; )
		{
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			// Frames over real elapsed seconds, so 30 frames in 0.5 s gives 60.
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            fpsLabel.text = "FPS: " + FramesPerSec.ToString();
		}
	}
}
