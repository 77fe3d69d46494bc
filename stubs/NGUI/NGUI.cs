// Stand-in for NGUI (UI library): the scroll panel's clip offset only; draws nothing.
using UnityEngine;

/// <summary>Clipping panel: page width and how far the content has scrolled.</summary>
public class UIPanel : MonoBehaviour
{
	public float width;
	public Vector2 clipOffset;
}

/// <summary>Scroll view over the panel on the same object.</summary>
public class UIScrollView : MonoBehaviour
{
	/// <summary>Scrolls back to the start.</summary>
	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			panel.clipOffset = Vector2.zero;
		}
	}
}

/// <summary>Centers the panel on the same object on a child.</summary>
public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Scrolls at once so that target is in the center.</summary>
	public void CenterOn(Transform target)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null && target != null) {
			panel.clipOffset = new Vector2(target.localPosition.x, panel.clipOffset.y);
		}
	}
}
