using UnityEngine;

[AddComponentMenu("")]
[RequireComponent (typeof (Camera))]
public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	private Material m_Material;
	
	protected virtual void Start () {
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!shader || !shader.isSupported)
			enabled = false;
	}

	protected Material material
	{
		get
		{
			// The material is built from shader on first use. HideAndDontSave keeps it out of the
			// scene, so OnDisable destroys it explicitly.
			if (m_Material == null)
			{
				m_Material = new Material (shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}	
	}

	protected virtual void OnDisable()
	{
		if( m_Material )
			DestroyImmediate(m_Material);
	}
}
