// Stand-in for NGUI's widgets and roots (global namespace): UIWidget, UIBasicSprite, UISprite, UIAtlas, UISpriteData,
// UI2DSprite, UITexture, UILabel, UIPanel, UIRoot. They keep their values and draw nothing; a label's new text and a
// texture's new image are printed ([label] NAME "TEXT", [texture] NAME IMAGE).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] private Color m_color = Color.white;
	[SerializeField] private Pivot m_pivot = Pivot.Center;
	[SerializeField] private int m_depth;
	[SerializeField] private int m_width = 100;
	[SerializeField] private int m_height = 100;
	[SerializeField] private Material m_material;

	public Color color { get { return m_color; } set { m_color = value; } }
	public float alpha { get { return m_color.a; } set { m_color.a = value; } }
	public Pivot pivot { get { return m_pivot; } set { m_pivot = value; } }
	public int depth { get { return m_depth; } set { m_depth = value; } }
	public int width { get { return m_width; } set { m_width = value; } }
	public int height { get { return m_height; } set { m_height = value; } }
	public virtual Material material { get { return m_material; } set { m_material = value; } }
	public virtual Texture mainTexture
	{
		get { Material m = material; return m != null ? m.mainTexture : null; }
		set { Material m = material; if (m != null) m.mainTexture = value; }
	}

	/// <summary>Asks for a redraw: nothing is drawn here.</summary>
	public void SetDirty() { }

	/// <summary>Sizes the widget and places it so that its rectangle starts at (x, y) in its parent, whatever the pivot.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		m_width = Mathf.RoundToInt(width);
		m_height = Mathf.RoundToInt(height);
		int p = (int)m_pivot;
		float px = (p % 3) * 0.5f, py = 1f - (p / 3) * 0.5f;
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(x + px * width, y + py * height, pos.z);
	}

	internal bool IsLive { get { return gameObject != null && !gameObject.m_prefab; } }
}

public class UIBasicSprite : UIWidget
{
	[SerializeField] private float m_fillAmount = 1f;
	public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Material spriteMaterial;

	public UISpriteData GetSprite(string name)
	{
		if (spriteList == null || string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData d in spriteList)
			if (d != null && d.name == name) return d;
		return null;
	}
}

public class UISprite : UIBasicSprite
{
	// Not filled by the engine's scene builder (an empty child would stand in for the atlas the scene leaves out).
	public UIAtlas atlas;
	[SerializeField] private string m_spriteName;

	/// <summary>A changed sprite is printed as [sprite] NAME SPRITE.</summary>
	public string spriteName
	{
		get { return m_spriteName; }
		set
		{
			if (value == m_spriteName) return;
			m_spriteName = value;
			if (IsLive) Engine.Print("sprite", name + " " + value);
		}
	}

	/// <summary>The atlas material once an atlas is set.</summary>
	public override Material material
	{
		get { return atlas != null ? atlas.spriteMaterial : base.material; }
		set { base.material = value; }
	}

	/// <summary>The atlas entry named spriteName; null without an atlas or such an entry.</summary>
	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(m_spriteName) : null; }
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] private Sprite m_sprite;
	public Sprite sprite2D { get { return m_sprite; } set { m_sprite = value; } }
	public override Texture mainTexture
	{
		get { return m_sprite != null ? m_sprite.texture : base.mainTexture; }
		set { base.mainTexture = value; }
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] private Texture m_texture;
	[SerializeField] private Rect m_uvRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect { get { return m_uvRect; } set { m_uvRect = value; } }

	/// <summary>A new non-null image is printed as [texture] NAME IMAGE.</summary>
	public override Texture mainTexture
	{
		get { return m_texture != null ? m_texture : base.mainTexture; }
		set
		{
			if (ReferenceEquals(m_texture, value)) return;
			m_texture = value;
			if (value != null && IsLive) Engine.Print("texture", name + " " + value.name);
		}
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] private string m_text = "";

	/// <summary>A changed text is printed as [label] NAME "TEXT".</summary>
	public string text
	{
		get { return m_text; }
		set
		{
			string t = value ?? "";
			if (t == m_text) return;
			m_text = t;
			if (IsLive) Engine.Print("label", name + " \"" + t + "\"");
		}
	}
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] private float m_alpha = 1f;
	public Vector4 baseClipRegion;
	public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 1280;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool adjustByDPI;

	/// <summary>The height of the screen in UI units: the screen's own height clamped for PixelPerfect, else manualHeight.</summary>
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.PixelPerfect) return Mathf.Clamp(Screen.height, minimumHeight, Math.Max(minimumHeight, maximumHeight));
			return manualHeight > 0 ? manualHeight : Screen.height;
		}
	}
}
