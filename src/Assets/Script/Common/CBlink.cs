/*
 * Drives an alpha blink from an AnimationCurve. The base class advances time each frame, loops or
 * stops at the last key's time, and flags when half the curve has passed. Each subclass writes the
 * returned value to the alpha of its panel, sprite or texture. StartRun restarts from zero,
 * Continue resumes, and StartBar resumes from the midpoint.
 */
using UnityEngine;

public class CBlinkBase : MonoBehaviour
{
	[SerializeField]
	private AnimationCurve m_BlinkCurve;

	[SerializeField]
	private bool m_Loop;
	[SerializeField]
	private bool m_AutoRun;
	
	private float m_BlinkValue;
	private float m_BlinkTime;
	private float m_EndTime;

	private bool m_bRun;
	private bool m_bEnd;
	private bool m_bHalf;

	protected virtual void Start()
	{
		m_BlinkValue = m_BlinkCurve.Evaluate(m_BlinkTime);
		if(m_AutoRun)
		{
			StartRun();
		}

		// Curve keys are ordered by time, so this leaves m_EndTime at the last key's time. An
		// empty curve leaves it at 0.
		foreach (Keyframe key in m_BlinkCurve.keys)
		{
			m_EndTime = key.time;
		}
	}

	protected virtual float Update()
	{
		if(m_bRun)
		{
			// With looping off, the frame that passes the end still evaluates and returns a value
			// before running stops.
			if(m_BlinkTime > m_EndTime)
			{
				if(m_Loop)
				{
					m_BlinkTime = 0;
				}
				else
				{
					m_bRun = false;
					m_bEnd = true;
				}
			}

			if(!m_bHalf && m_BlinkTime > m_EndTime / 2.0f)
			{
				m_bHalf = true;
			}

			m_BlinkValue = m_BlinkCurve.Evaluate(m_BlinkTime);
			m_BlinkTime += Time.deltaTime;
		}

		return m_BlinkValue;
	}

	public virtual void StartRun()
	{
		m_bRun = true;
		m_bEnd = false;
		m_bHalf = false;

		m_BlinkTime  = 0.0f;
		m_BlinkValue = m_BlinkCurve.Evaluate(m_BlinkTime);
	}

	public void Continue()
	{
		m_bRun = true;
		m_bEnd = false;
		m_bHalf = false;

		if (m_BlinkTime > m_EndTime)
		{
			m_BlinkTime = 0.0f;
		}

		m_BlinkValue = m_BlinkCurve.Evaluate(m_BlinkTime);
	}

	public void StartBar()
	{
		m_bRun = true;
		m_bEnd = false;
		m_bHalf = false;

		float half = m_EndTime / 2.0f;

		if (m_BlinkTime > m_EndTime)
		{
			m_BlinkTime = 0.0f;
		}

		// For example, with an end time of 1.0, a stopped time of 0.3 jumps to 0.5, a time past
		// 1.0 restarts at 0, and a time of 0 stays 0.
		if(m_BlinkTime != 0 && m_BlinkTime < m_EndTime)
		{
			m_BlinkTime = half;
		}

		m_BlinkValue = m_BlinkCurve.Evaluate(m_BlinkTime);
	}

	public bool IsEnd()
	{
		return m_bEnd;
	}

	public bool IsOverHalf()
	{
		return m_bHalf;
	}
}

public class CBlinkPanel : CBlinkBase
{
	private UIPanel m_Panel;

	protected override void Start()
	{
		base.Start();
		m_Panel = GetComponent<UIPanel>();
	}

	protected override float Update()
	{
		// Unity calls this every frame, so alpha follows the curve while running and holds the
		// last value otherwise.
		m_Panel.alpha = base.Update();
		return m_Panel.alpha;
	}
}

public class CBlinkUISprite : CBlinkBase
{
	private UISprite m_Sprite;

	protected override void Start()
	{
		base.Start();

		m_Sprite = GetComponent<UISprite>();
	}

	protected override float Update()
	{
		m_Sprite.alpha = base.Update();
		return m_Sprite.alpha;
	}
}

public class CBlinkUI2DSprite : CBlinkBase
{
	private UI2DSprite m_Sprite;

	protected override void Start()
	{
		base.Start();

		m_Sprite = GetComponent<UI2DSprite>();
	}

	protected override float Update()
	{
		m_Sprite.alpha = base.Update();
		return m_Sprite.alpha;
	}
}

public class CBlinkUITexture : CBlinkBase
{
	private UITexture m_Texture;

	protected override void Start()
	{
		base.Start();

		m_Texture = GetComponent<UITexture>();
	}

	protected override float Update()
	{
		m_Texture.alpha = base.Update();
		return m_Texture.alpha;
	}
}
