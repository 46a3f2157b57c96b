/*
 * Plays a frame animation by swapping whole textures, picking each frame's texture by name from
 * the serialized array. CreateData builds the frames from hashtable entries.
 */
using UnityEngine;
using System.Collections;

public class CAnimationTextureImage : CAnimationTextureBase
{
	[SerializeField]
	private Texture[] m_TextureArray;

	protected override void Start()
	{
		base.Start();

		m_UITexture.mainTexture = null;

		// The rect is centered on uv_x and uv_y. For example, uv_x 100 with uv_w 40 gives x 80 and
		// width 40.
		m_UITexture.SetRect(
			x      : m_EffectData.uv_x - m_EffectData.uv_w / 2,
			y      : m_EffectData.uv_y - m_EffectData.uv_h / 2,
			width  : m_EffectData.uv_w,
			height : m_EffectData.uv_h);
	}

	protected override void ViewAnimation(stAnimationData _data)
	{
		Texture texture = null;

		foreach (Texture tex in m_TextureArray)
		{
			// The first name match wins. If nothing matches, texture stays null and the widget
			// shows nothing.
			if (tex.name == _data.file_name)
			{
				texture = tex;
				break;
			}
		}

		m_UITexture.mainTexture = texture;
	}

	protected override stAnimationData CreateData(Hashtable ht)
	{
		stAnimationData data = new stAnimationData();
		data.file_name = ((string)ht["fileName"]);
		data.time      = ((int)ht["time"]);

		return data;
	}
}
