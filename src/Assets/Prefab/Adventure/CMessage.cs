/*
 * Controls the message window: showing or hiding it either instantly or with a timed alpha fade,
 * and toggling the name and auto indicators. A running fade is held in m_coroutine, which clears
 * itself at the end. isAnimationEnd reports whether a fade is still in progress. The auto
 * indicator can only be visible while the window is enabled.
 */
using UnityEngine;
using System.Collections;

public class CMessage : MonoBehaviour
{
	private UISprite m_Window;
	private UILabelExt m_Text;
	private Transform m_Name;
	private Transform m_Auto;

	private bool m_enable;
	private UISprite m_sprite;
	private IEnumerator m_coroutine;
	
	void Awake()
	{
		m_Window = transform.Find("Window").GetComponent<UISprite>();
		m_Text = transform.Find("Text").GetComponent<UILabelExt>();
		m_Name = transform.Find("Name");
		m_Auto = transform.Find("Auto");
		// The fallback below uses this object's own sprite when the Window child has no UISprite.
		m_sprite = transform.Find("Window").GetComponent<UISprite>();
		if(m_Window == null)
		{
			m_Window = transform.GetComponent<UISprite>();
		}
		if(m_sprite == null)
		{
			m_sprite = transform.GetComponent<UISprite>();
		}
		m_coroutine = null;
	}
	
	private void SetAlpha(float _alpha)
	{
		Color color = m_sprite.color;
		color.a = _alpha;
		m_sprite.color = color;
	}
	
	/// <summary>
	/// The time is in milliseconds, and the progress grows by CScript.deltaTime. For example, with
	/// 500 ms and 0.1 s elapsed the alpha is 0.2.
	/// </summary>
	IEnumerator AlphaAnimationON(int _time)
	{
		m_Window.enabled = true;
		float alltime = (float)_time / 1000;
		float progress = 0;
		while(true)
		{
			progress += CScript.deltaTime;
			if(progress >= alltime)
			{
				SetAlpha(1.0f);
				break;
			}
			else
			{
				SetAlpha(progress / alltime);
			}
			yield return 0;
		}
		
		m_coroutine = null;
	}
	
	/// <summary>
	/// Fades from 1 to 0 and then disables the window sprite.
	/// </summary>
	IEnumerator AlphaAnimationOFF(int _time)
	{
		m_Window.enabled = true;
		float alltime = (float)_time / 1000;
		float progress = 0;
		SetAlpha(1.0f);
		while(true)
		{
			progress += CScript.deltaTime;
			if(progress >= alltime)
			{
				SetAlpha(0.0f);
				break;
			}
			else
			{
				SetAlpha(1 - (progress / alltime));
			}
			yield return 0;
		}
		m_coroutine = null;
		m_Window.enabled = false;
	}

	/// <summary>
	/// Always hides the name. Returns true only when a fade starts, which happens when the state
	/// changes and _time is not zero. Otherwise it applies the final alpha and visibility
	/// immediately and returns false.
	/// </summary>
	public bool SetEnable(bool _enable, bool _auto, int _time)
	{
		bool last = m_enable;
		m_enable = _enable;
		m_Name.gameObject.SetActive(false);
		if(m_enable)
		{
			m_Auto.gameObject.SetActive(_auto);
		}
		else
		{
			m_Auto.gameObject.SetActive(false);
		}
		SetAlpha(1);
		if(_time == 0 || last == m_enable)
		{
			m_Window.enabled = m_enable;
			if(m_enable)
			{
				SetAlpha(1);
			}
			else
			{
				SetAlpha(0);
			}
			return false;
		}
		else
		{
			SetAlpha(0);
			m_Text.gameObject.SetActive(false);
			m_Text.gameObject.SetActive(true);

			if(_enable)
			{
				m_coroutine = AlphaAnimationON(_time);
			}
			else
			{
				m_coroutine = AlphaAnimationOFF(_time);
			}
			StartCoroutine(m_coroutine);
			return !(last == m_enable);
		}
	}

	public bool isAnimationEnd()
	{
		return (m_coroutine == null);
	}
	
	public void SetAuto(bool _auto)
	{
		if(m_enable)
		{
			m_Auto.gameObject.SetActive(_auto);
		}
		else
		{
			m_Auto.gameObject.SetActive(false);
		}
	}
	
	public void SetName(bool _enable)
	{
		m_Name.gameObject.SetActive(_enable);
	}
}
