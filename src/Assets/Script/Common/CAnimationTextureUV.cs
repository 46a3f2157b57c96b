/*
 * Plays a frame animation by moving the UV rectangle across one texture. Load places the widget
 * and shows frame 0, then ViewAnimation switches to each frame's index through GetUVRect.
 */
using UnityEngine;
using System.Collections;

public class CAnimationTextureUV : CAnimationTextureBase
{
	protected override void Start()
	{
		base.Start();
	}

	public override void Load(string _path, Hashtable _ht)
	{
		base.Load(_path, _ht);
		SetTexture();
	}

	private void SetTexture()
	{
		// A missing UITexture logs an error and leaves both the placement and the UV untouched.
		m_UITexture = GetComponent<UITexture>();

		if (m_UITexture == null)
		{
			Debug.LogError("CAnimationUV LoadTexture ERR");
			return;
		}

		Rect rect = GetUVRect(0);

		m_UITexture.SetRect(
			x      : m_EffectData.uv_x - m_EffectData.uv_w / 2,
			y      : m_EffectData.uv_y - m_EffectData.uv_h / 2,
			width  : m_EffectData.uv_w,
			height : m_EffectData.uv_h);

		m_UITexture.uvRect = new Rect(
				rect.x,
				rect.y,
				rect.width,
				rect.height);
	}

	protected override stAnimationData CreateData(Hashtable ht)
	{
		stAnimationData data = new stAnimationData();
		// Both hashtable values must be boxed ints, because any other type makes the cast throw.
		data.index = ((int)ht["index"]);
		data.time = ((int)ht["time"]);

		return data;
	}

	protected override void ViewAnimation(stAnimationData _data)
	{
		m_UITexture.uvRect = GetUVRect(_data.index);
	}
}
