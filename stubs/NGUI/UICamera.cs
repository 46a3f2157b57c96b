// Stand-in for NGUI's UICamera (global namespace): turns the first touch into NGUI's events. The host registers
// ProcessInput in Engine.BeforeUpdate. A touch that begins presses the object that lies there (an active object with an
// enabled BoxCollider, the highest UIWidget depth first, then the later-created): OnPress(true); moving sends
// OnDrag(delta); the end sends OnPress(false) and, when it ends over the same object, OnClick, UIButton.onClick and
// UIButtonMessage. Press(target) does the whole sequence at once for the host's "press NAME" ([press] NAME).
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>The state of the touch: pos and delta in screen pixels, the object under it and the object pressed.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public bool pressStarted;
		public bool dragStarted;
	}

	private static readonly MouseOrTouch s_touch = new MouseOrTouch();
	private static int s_frame;

	/// <summary>The one touch (never null); pressStarted is true from the frame a touch begins to the frame it ends.</summary>
	public static MouseOrTouch currentTouch { get { return s_touch; } }
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static Vector2 lastTouchPosition;

	/// <summary>Each frame, after the input is read (Engine.BeforeUpdate): turns Input's first touch into events.</summary>
	public static void ProcessInput()
	{
		if (Engine.FrameCount < s_frame) Forget();
		s_frame = Engine.FrameCount;
		if (Input.touchCount == 0) return;
		Touch t = Input.GetTouch(0);
		MouseOrTouch m = s_touch;
		switch (t.phase)
		{
			case TouchPhase.Began:
				if (m.pressStarted) Release(false);
				m.pos = m.lastPos = t.position;
				m.delta = m.totalDelta = Vector2.zero;
				m.dragStarted = false;
				lastTouchPosition = m.pos;
				m.current = Raycast(m.pos);
				Begin(m.current);
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				Move(t.position);
				break;
			default:
				Move(t.position);
				Release(t.phase == TouchPhase.Ended);
				break;
		}
	}

	/// <summary>Presses and releases the object at once, as a tap at its centre would (the host's "press NAME");
	/// an exception from a handler is reported as Unity logs it.</summary>
	public static void Press(GameObject target)
	{
		if (target == null) return;
		Engine.Print("press", target.name);
		try { PressNow(target); }
		catch (Exception e) { Engine.Report(e); }
	}

	private static void PressNow(GameObject target)
	{
		if (s_touch.pressStarted) Release(false);
		MouseOrTouch m = s_touch;
		BoxCollider col = target.GetComponent<BoxCollider>();
		Rect r;
		float uiHeight;
		if (col != null && GetRect(target, col, out r, out uiHeight)) m.pos = UIToScreen(new Vector2(r.x + r.width / 2f, r.y + r.height / 2f), uiHeight);
		m.lastPos = m.pos;
		m.delta = m.totalDelta = Vector2.zero;
		m.dragStarted = false;
		lastTouchPosition = m.pos;
		m.current = target;
		Begin(target);
		m.current = target;
		Release(true);
	}

	/// <summary>The object that lies at a screen point (pixels, origin bottom-left), or null.</summary>
	public static GameObject Raycast(Vector2 screenPos)
	{
		GameObject best = null;
		int bestDepth = 0;
		foreach (GameObject go in Engine.Objects)
		{
			if (!go.activeInHierarchy) continue;
			BoxCollider col = go.GetComponent<BoxCollider>();
			if (col == null || !col.enabled) continue;
			Rect r;
			float uiHeight;
			if (!GetRect(go, col, out r, out uiHeight)) continue;
			Vector2 p = ScreenToUI(screenPos, uiHeight);
			if (p.x < r.xMin || p.x > r.xMax || p.y < r.yMin || p.y > r.yMax) continue;
			int d = RaycastDepth(go);
			if (best == null || d > bestDepth || (d == bestDepth && go.GetInstanceID() > best.GetInstanceID())) { best = go; bestDepth = d; }
		}
		return best;
	}

	/// <summary>A screen point in UI units for a UI height (origin at the screen's centre, y up); not an NGUI call.</summary>
	public static Vector2 ScreenToUI(Vector2 screenPos, float uiHeight)
	{
		float s = uiHeight / Math.Max(1, Screen.height);
		return new Vector2((screenPos.x - Screen.width / 2f) * s, (screenPos.y - Screen.height / 2f) * s);
	}

	/// <summary>A screen point in UI units of the scene's UIRoot (or of the screen without one); not an NGUI call.</summary>
	public static Vector2 ScreenToUI(Vector2 screenPos) { return ScreenToUI(screenPos, DefaultHeight()); }

	internal static Vector2 UIToScreen(Vector2 ui, float uiHeight)
	{
		float s = Math.Max(1, Screen.height) / Math.Max(1e-5f, uiHeight);
		return new Vector2(ui.x * s + Screen.width / 2f, ui.y * s + Screen.height / 2f);
	}

	/// <summary>The collider's rectangle in the UI units of the object's UIRoot, and that root's UI height.</summary>
	internal static bool GetRect(GameObject go, BoxCollider col, out Rect rect, out float uiHeight)
	{
		Transform tr = go.transform;
		Vector3 pos = tr.position;
		Vector3 scale = tr.lossyScale;
		UIRoot root = null;
		for (Transform p = tr; p != null && root == null; p = p.parent) root = p.GetComponent<UIRoot>();
		if (root != null)
		{
			Vector3 rp = root.transform.position, rs = root.transform.lossyScale;
			float sx = rs.x == 0 ? 1 : rs.x, sy = rs.y == 0 ? 1 : rs.y;
			pos = new Vector3((pos.x - rp.x) / sx, (pos.y - rp.y) / sy, 0);
			scale = new Vector3(scale.x / sx, scale.y / sy, 1);
			uiHeight = root.activeHeight;
		}
		else uiHeight = DefaultHeight();
		float w = Math.Abs(col.size.x * scale.x), h = Math.Abs(col.size.y * scale.y);
		float cx = pos.x + col.center.x * scale.x, cy = pos.y + col.center.y * scale.y;
		rect = new Rect(cx - w / 2f, cy - h / 2f, w, h);
		return w > 0 && h > 0;
	}

	private static float DefaultHeight()
	{
		UIRoot root = FindObjectOfType<UIRoot>();
		return root != null ? root.activeHeight : Screen.height;
	}

	// The object's own widget depth, else the lowest depth of the widgets under it, else 0.
	private static int RaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.depth;
		UIWidget[] all = go.GetComponentsInChildren<UIWidget>();
		if (all.Length == 0) return 0;
		int d = int.MaxValue;
		foreach (UIWidget c in all) d = Math.Min(d, c.depth);
		return d;
	}

	private static void Begin(GameObject go)
	{
		MouseOrTouch m = s_touch;
		m.pressed = go;
		m.pressStarted = true;
		hoveredObject = go;
		selectedObject = go;
		if (go != null) go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	private static void Move(Vector2 pos)
	{
		MouseOrTouch m = s_touch;
		m.lastPos = m.pos;
		m.pos = pos;
		m.delta = pos - m.lastPos;
		lastTouchPosition = pos;
		if (!m.pressStarted) return;
		m.totalDelta = m.totalDelta + m.delta;
		m.current = Raycast(pos);
		hoveredObject = m.current;
		if (m.pressed != null && m.delta.magnitude > 0)
		{
			m.dragStarted = true;
			m.pressed.SendMessage("OnDrag", m.delta, SendMessageOptions.DontRequireReceiver);
		}
	}

	private static void Release(bool click)
	{
		MouseOrTouch m = s_touch;
		GameObject go = m.pressed;
		bool over = m.current == go;
		m.pressed = null;
		m.pressStarted = false;
		m.dragStarted = false;
		hoveredObject = null;
		if (go == null) return;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (click && over) Click(go);
	}

	private static void Click(GameObject go)
	{
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		if (go == null) return;
		foreach (UIButton b in go.GetComponents<UIButton>())
			if (b != null && b.enabled) EventDelegate.Execute(b.onClick);
		if (go == null) return;
		foreach (UIButtonMessage bm in go.GetComponents<UIButtonMessage>())
			if (bm != null) bm.Send();
	}

	// After Engine.Reset (a fresh player) the touch starts over.
	private static void Forget()
	{
		s_touch.pos = s_touch.lastPos = s_touch.delta = s_touch.totalDelta = Vector2.zero;
		s_touch.current = s_touch.pressed = null;
		s_touch.pressStarted = s_touch.dragStarted = false;
		hoveredObject = selectedObject = null;
	}
}
