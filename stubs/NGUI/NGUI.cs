// Stand-in for the NGUI interface kit (not NGUI itself): the members the scripts call, without drawing anything.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	public int activeHeight = 720;
	public float pixelSizeAdjustment { get { return (float)activeHeight / Screen.height; } }
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public static class NGUITools
{
	// The top object of the hierarchy.
	public static GameObject GetRoot(GameObject go) { return go.transform.root.gameObject; }

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent) {
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	// The size of the screen in the root's units.
	internal static Vector2 ScreenSize(GameObject go)
	{
		float h = FindInParents<UIRoot>(go).activeHeight;
		return new Vector2(h * Screen.width / Screen.height, h);
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;
}

public class UIWidget : MonoBehaviour
{
	public float alpha = 1;
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public Vector2 localSize { get { return new Vector2(width, height); } }
	// The stand-in's widgets carry no anchor targets, so there is nothing to update.
	public void UpdateAnchors() { }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public Overflow overflowMethod;
	public int fontSize = 20;
	string text_ = "";

	// With ResizeHeight, the height follows the text's lines.
	public string text {
		get { return text_; }
		set {
			text_ = value ?? "";
			if (overflowMethod == Overflow.ResizeHeight) height = fontSize * text_.Split('\n').Length;
		}
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIScrollBar : MonoBehaviour
{
	public float alpha = 1;
	public float value;
}

public class UIScrollView : MonoBehaviour
{
	public UIScrollBar horizontalScrollBar;
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIDragObject : MonoBehaviour { }

public class UIEventTrigger : MonoBehaviour { }

// Sizes the widget to a share of the screen.
public class UIStretch : MonoBehaviour
{
	public Vector2 relativeSize = Vector2.one;

	void Update()
	{
		Vector2 screen = NGUITools.ScreenSize(gameObject);
		UIWidget w = GetComponent<UIWidget>();
		w.width = (int)(relativeSize.x * screen.x);
		w.height = (int)(relativeSize.y * screen.y);
	}
}

// Places the object at a share of the screen from its centre.
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;

	void Update()
	{
		Vector2 screen = NGUITools.ScreenSize(gameObject);
		transform.localPosition = new Vector3(relativeOffset.x * screen.x, relativeOffset.y * screen.y, transform.localPosition.z);
	}
}
