// Stand-in for 2D Toolkit's sprites and text mesh: tint, sprite name, clip rect and text, each drawn by a MeshRenderer.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public int spriteId;
	public string spriteName = "";

	// The toolkit looks the name up in the sprite collection; here the name itself is kept.
	public bool SetSprite(string name)
	{
		spriteName = name;
		return true;
	}
}

[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("2D Toolkit/Sprite/tk2dSprite")]
public class tk2dSprite : tk2dBaseSprite
{
}

[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("2D Toolkit/Sprite/tk2dSlicedSprite")]
public class tk2dSlicedSprite : tk2dBaseSprite
{
}

[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("2D Toolkit/Sprite/tk2dClippedSprite")]
public class tk2dClippedSprite : tk2dBaseSprite
{
	// The visible part of the sprite, in 0..1 of its size.
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("2D Toolkit/Text/tk2dTextMesh")]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	// Line breaks are not drawn.
	public int NumDrawnCharacters()
	{
		int count = 0;
		foreach (char c in text ?? "")
		{
			if (c != '\n')
				count++;
		}
		return count;
	}
}
