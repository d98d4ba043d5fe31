/*
 * Volume slider that loads the saved volume on wake, tints its highlight bar each frame by its
 * place along a colour ramp, and saves changes.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIScrollbar))]
public class VolumeSlider : MonoBehaviour {

	public Color[] colors;
	private tk2dUIScrollbar scrollbar;
	private tk2dClippedSprite sprite;

	void Awake()
	{
		scrollbar = GetComponent<tk2dUIScrollbar>();
		
		if (scrollbar.highlightProgressBar == null)
		{
			Debug.LogError("Highlight is required for colored slider");
		}
		sprite = scrollbar.highlightProgressBar.GetComponent<tk2dClippedSprite>();

		// Without a saved value the volume starts at full.
		float vol = 1;

		if (AVPrefs.HasKey("Volume"))
		{
			vol = AVPrefs.GetFloat("Volume", 0f);
		}

		AudioListener.volume = vol;
		scrollbar.Value = vol;
	}

	void Update()
	{
		float v = scrollbar.Value;
		int numSegments = (colors.Length - 1);
		// Example with 3 colours: v of 0.75 gives segment 1 with t of 0.5, halfway to the last
		// colour, and v of 1 gives the last colour exactly.
		int i = (int)(v * numSegments);
		float t = v * numSegments - i;
		
		Color c = Color.white;
		if (i == numSegments)
		{
			c = colors[numSegments];
		}
		else
		{
			c = Color.Lerp(colors[i], colors[i + 1], t);
		}
		sprite.color = c;
	}

	// This is set as the OnChange callback in the inspector
	public void SFXDidChange(tk2dUIScrollbar scrollbar)
	{
		UnityEngine.AudioListener.volume = scrollbar.Value;

		AVPrefs.SetFloat("Volume", AudioListener.volume);
		AVPrefs.ScheduleSave();
	}
}
