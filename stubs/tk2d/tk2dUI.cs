// Stand-in for 2D Toolkit's button, camera and UI pieces: button sprite names, camera extents, scrollbar value, scrollable area and layout sizer.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("2D Toolkit/Deprecated/GUI/tk2dButton")]
public class tk2dButton : MonoBehaviour
{
	public string buttonUpSprite = "button_up";

	// The toolkit resolves the names in the sprite's collection and shows the up sprite once the
	// press is over; here the up sprite is shown at once.
	public void UpdateSpriteIds()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null)
			sprite.SetSprite(buttonUpSprite);
	}
}

[AddComponentMenu("2D Toolkit/Camera/tk2dCamera")]
public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	public float orthographicPixelsPerMeter = 100;

	// The visible area in world units, centred on the camera; the screen is the native resolution.
	public Rect ScreenExtents
	{
		get
		{
			float width = nativeResolutionWidth / orthographicPixelsPerMeter;
			float height = nativeResolutionHeight / orthographicPixelsPerMeter;
			return new Rect(-width / 2, -height / 2, width, height);
		}
	}
}

[AddComponentMenu("2D Toolkit/UI/tk2dUIScrollbar")]
public class tk2dUIScrollbar : MonoBehaviour
{
	public GameObject highlightProgressBar;
	public GameObject sendMessageTarget;
	public string SendMessageOnScrollMethodName = "";
	private float percent;

	// Setting the value fills the highlight bar, then tells the message target.
	public float Value
	{
		get { return percent; }
		set
		{
			percent = Mathf.Max(0f, Mathf.Min(1f, value));
			tk2dClippedSprite bar = highlightProgressBar != null ? highlightProgressBar.GetComponent<tk2dClippedSprite>() : null;
			if (bar != null)
				bar.ClipRect = new Rect(0, 0, percent, 1);
			if (sendMessageTarget != null && SendMessageOnScrollMethodName.Length > 0)
				sendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this);
		}
	}
}

[AddComponentMenu("2D Toolkit/UI/tk2dUIScrollableArea")]
public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { YAxis }

	public GameObject contentContainer;
	public Axes scrollAxes = Axes.YAxis;
	public float ContentLength { get; set; }

	// The extent along the scroll axis of the layouts under the content, counted from its origin.
	public float MeasureContentLength()
	{
		if (contentContainer == null)
			return 0;
		Transform content = contentContainer.transform;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (tk2dUILayout layout in contentContainer.GetComponentsInChildren<tk2dUILayout>())
		{
			if (layout.transform == content)
				continue;
			Vector3 p = content.InverseTransformPoint(layout.transform.position);
			min = new Vector3(Mathf.Min(min.x, p.x + layout.bMin.x), Mathf.Min(min.y, p.y + layout.bMin.y), 0);
			max = new Vector3(Mathf.Max(max.x, p.x + layout.bMax.x), Mathf.Max(max.y, p.y + layout.bMax.y), 0);
		}
		return scrollAxes == Axes.YAxis ? max.y - min.y : max.x - min.x;
	}
}

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUILayout")]
public class tk2dUILayout : MonoBehaviour
{
	// The layout's box in its own space: left-bottom and right-top corners.
	public Vector3 bMin = new Vector3(0, -1, 0);
	public Vector3 bMax = new Vector3(1, 0, 0);
}

[System.Serializable]
public class tk2dUILayoutItem
{
	public tk2dUILayout layout;

	public static tk2dUILayoutItem FixedSizeLayoutItem()
	{
		return new tk2dUILayoutItem();
	}
}

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUILayoutContainerSizer")]
public class tk2dUILayoutContainerSizer : tk2dUILayout
{
	public bool horizontal;
	public float spacing;
	private List<tk2dUILayoutItem> layoutItems = new List<tk2dUILayoutItem>();

	public void AddLayoutAtIndex(tk2dUILayout layout, tk2dUILayoutItem item, int index)
	{
		item.layout = layout;
		layoutItems.Insert(index, item);
		layout.transform.parent = transform;
		Refresh();
	}

	public void RemoveLayout(tk2dUILayout layout)
	{
		int index = layoutItems.FindIndex(item => item.layout == layout);
		if (index < 0)
			return;
		layoutItems.RemoveAt(index);
		layout.transform.parent = null;
		Refresh();
	}

	// Stacks the layouts in order from the top edge (or the left edge when horizontal), each at
	// its own size, spacing apart.
	private void Refresh()
	{
		float at = horizontal ? bMin.x : bMax.y;
		foreach (tk2dUILayoutItem item in layoutItems)
		{
			tk2dUILayout layout = item.layout;
			if (layout == null)
				continue;
			Vector3 p = layout.transform.localPosition;
			if (horizontal)
			{
				p.x = at - layout.bMin.x;
				p.y = bMax.y - layout.bMax.y;
				at += layout.bMax.x - layout.bMin.x + spacing;
			}
			else
			{
				p.x = bMin.x - layout.bMin.x;
				p.y = at - layout.bMax.y;
				at -= layout.bMax.y - layout.bMin.y + spacing;
			}
			layout.transform.localPosition = p;
		}
	}
}
