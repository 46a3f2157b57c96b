// Stand-in for NGUI's controls (global namespace): UIProgressBar, UISlider, UIScrollBar, UIScrollView, UIButton,
// UIButtonMessage. UICamera (UICamera.cs) sends them the touch; a slider follows the finger along its collider and
// calls its onChange delegates; a click runs UIButton.onClick and UIButtonMessage's message.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] private float m_value = 1f;

	/// <summary>Called when a touch or Set changes the value (the inspector's "On Value Change"); a scene table adds to it.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>0..1. Setting it from code does not call onChange.</summary>
	public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }

	/// <summary>Sets the value and calls onChange, as a finger moving the control would (for the host).</summary>
	public void Set(float value)
	{
		this.value = value;
		EventDelegate.Execute(onChange);
	}
}

public class UISlider : UIProgressBar
{
	// The value follows the touch along the BoxCollider: along its longer side, from the left for a horizontal slider and
	// from the top for a vertical one (the game's vertical sliders read volume = 1 - value, loudest at the top).
	private void OnPress(bool pressed) { if (pressed) Follow(); }
	private void OnDrag(Vector2 delta) { Follow(); }

	private void Follow()
	{
		if (!enabled) return;
		BoxCollider col = GetComponent<BoxCollider>();
		Rect r;
		float uiHeight;
		if (col == null || !UICamera.GetRect(gameObject, col, out r, out uiHeight)) return;
		Vector2 p = UICamera.ScreenToUI(UICamera.currentTouch.pos, uiHeight);
		float v = r.height > r.width ? (r.yMax - p.y) / Math.Max(1e-5f, r.height) : (p.x - r.xMin) / Math.Max(1e-5f, r.width);
		v = Mathf.Clamp01(v);
		if (Mathf.Abs(v - value) < 1e-6f) return;
		Set(v);
	}
}

public class UIScrollBar : UISlider { }

public class UIScrollView : MonoBehaviour
{
	/// <summary>The enabled scroll views.</summary>
	public static BetterList<UIScrollView> list = new BetterList<UIScrollView>();

	// Not filled by the engine's scene builder (an empty child would stand in for a bar the scene leaves out).
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	private void OnEnable() { list.Add(this); }
	private void OnDisable() { list.Remove(this); }

	/// <summary>Moves the content to the bars' values: nothing is drawn, so nothing moves.</summary>
	public void UpdatePosition() { }
}

public class UIButton : MonoBehaviour
{
	/// <summary>Run on a click while the button is enabled.</summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

public class UIButtonMessage : MonoBehaviour
{
	// Not filled by the engine's scene builder: an empty target means this object, as in NGUI.
	public GameObject target;
	public string functionName;

	/// <summary>On a click: target.SendMessage(functionName, this object).</summary>
	internal void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
