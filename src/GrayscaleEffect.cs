/*
 * Grayscale image-effect component on a camera; Reset sets effectAmount to zero and disables the
 * component.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Color Adjustments/Grayscale")]
[ExecuteInEditMode]
public class GrayscaleEffect : ImageEffectBase {
	public Texture  textureRamp;
	public float    rampOffset;
	
	public float    effectAmount = 1.0f;
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
	}

	public void Reset()
	{
		effectAmount = 0.0f;
		enabled = false;
	}
}
