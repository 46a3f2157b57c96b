/*
 * Drives a fade that an Android Java view object draws, after Awake creates and configures it.
 * Each fade start converts seconds to milliseconds, sets margins so the fade can cover only part
 * of the screen, calls the view's fadeIn or fadeOut and raises m_IsFading. The view later calls
 * back by method name to clear that flag, and IsFadeAnimeEnd reports it. The fade colour can be
 * swapped through SetColor or reset to the inspector default.
 */
using UnityEngine;

public class CFadeAnime : MonoBehaviour {
	
	/// <summary>
	/// Every fade start sets this, and only the two callback methods clear it, so it stays true
	/// until the Java view reports the fade finished.
	/// </summary>
	private bool m_IsFading;

	[SerializeField]
	private int ANIME_FRAME_RATE;
	[SerializeField]
	private int DEFAULT_COLLAR_R;
	[SerializeField]
	private int DEFAULT_COLLAR_G;
	[SerializeField]
	private int DEFAULT_COLLAR_B;

	private int m_FadeTime;
	
	AndroidJavaObject m_FadeView = null;
	
	/// <summary>
	/// init hands this name to the Java view as the object to notify, together with the names of
	/// the two completion methods.
	/// </summary>
	private string m_objectName = "FadeObject";
	
	void Awake()
	{
		DontDestroyOnLoad (this.gameObject);
		init();
	}
	
	public bool IsFadeAnimeEnd()
	{
		return !m_IsFading;
	}
	
	/// <summary>
	/// The view reports alpha on a 0 to 255 scale. Dividing by 255 and comparing exactly with 1.0
	/// means only a full 255 counts: 254 gives about 0.996 and returns false.
	/// </summary>
	public bool IsFadeOuting()
	{
		float AlphaValue = 0.0f;

		if(m_FadeView.Call<float>("GetAlpha") > 0.0f){
			AlphaValue = m_FadeView.Call<float>("GetAlpha") / 255.0f;
		}
		return AlphaValue == 1.0f;

	}
	
	/// <summary>
	/// Arguments are fractions of the screen, converted to truncated pixels; _top 0.1 on a
	/// 1280-pixel-high screen gives 128.
	/// </summary>
	public void SetMargins( float _left, float _top, float _right, float _bottom ) {
		int top 	= (int)( Screen.height*_top );
		int bottom 	= (int)( Screen.height*_bottom );
		
		int left = (int)(Screen.width * _left);
		int right = (int)(Screen.width * _right);
		m_FadeView.Call ("SetMargins", left, top, right, bottom);
	}
								
	/// <summary>
	/// Top comes from the header type and bottom from the footer type; a type no case matches
	/// leaves 0. Both offsets add to the side margin, the first on the left and the second on the
	/// right.
	/// </summary>
	private void SetMargins(CCommonManager.eCOMMON_HEADER_TYPE _topbar, CCommonManager.eCOMMON_FOOTER_TYPE _buttomtab, float _x = 0, float _w = 0 )
	{
		float top 	= 0;
		float bottom 	= 0;

		switch(_topbar)
		{
		case CCommonManager.eCOMMON_HEADER_TYPE.HEADER_ONLY:
		{
			top = CGlobalConfig.DisplayMarginTopBanner;
			break;
		}
		case CCommonManager.eCOMMON_HEADER_TYPE.HEADER_AND_ITEMS:
		{
			top = CGlobalConfig.DisplayMarginTopBannerState;
			break;
		}
		case CCommonManager.eCOMMON_HEADER_TYPE.NONE:
		{
			top = CGlobalConfig.DisplayMarginTopFull;
			break;
		}
		}
		switch(_buttomtab)
		{
		case CCommonManager.eCOMMON_FOOTER_TYPE.MENU_TAB:
		{
			bottom = CGlobalConfig.DisplayMarginButtomTab;
			break;
		}
		case CCommonManager.eCOMMON_FOOTER_TYPE.NONE:
		{
			bottom = CGlobalConfig.DisplayMarginButtomFull;
			break;
		}
		}

		float left = _x + CGlobalConfig.DisplayMarginSide;
		float right = _w + CGlobalConfig.DisplayMarginSide;

		
		SetMargins(left, top, right, bottom);
	}
	
	private void FadeProcessOpenEnd()
	{
		m_IsFading = false;
	}
	
	private void FadeProcessCloseEnd()
	{
		m_IsFading = false;
	}
	
	public void StartFadeInAnime(float _time)
	{
		// Seconds become whole milliseconds, so 0.25 gives 250 and any fraction of a millisecond
		// is dropped.
		int time = (int)(_time * 1000);
		m_IsFading = true;

		SetMargins(CCommonManager.eCOMMON_HEADER_TYPE.NONE, 
					 CCommonManager.eCOMMON_FOOTER_TYPE.NONE );
		m_FadeView.Call("fadeIn", time);
		// Only the fade-in overloads make this call after starting the fade.
		CCommonManager.Instance.SetActiveOff();
	}
	
	public void StartFadeOutAnime(float _time)
	{
		int time = (int)(_time * 1000);
		
		m_IsFading = true;

		SetMargins(CCommonManager.eCOMMON_HEADER_TYPE.NONE, 
					 CCommonManager.eCOMMON_FOOTER_TYPE.NONE );
		m_FadeView.Call("fadeOut", time);
	}
//	FadeIn時のエリア指定
	public void StartFadeInAnime(float _time, CCommonManager.eCOMMON_HEADER_TYPE _topbar, CCommonManager.eCOMMON_FOOTER_TYPE _buttomtab, float _offset_x = 0, float _offset_y = 0)
	{

		int time = (int)(_time * 1000);
		m_IsFading = true;

		SetMargins(_topbar, 
					 _buttomtab, _offset_x, _offset_y );

		m_FadeView.Call("fadeIn", time);
		CCommonManager.Instance.SetActiveOff();

	}
//	FadeOut時のエリア指定
	public void StartFadeOutAnime(float _time, CCommonManager.eCOMMON_HEADER_TYPE _topbar, CCommonManager.eCOMMON_FOOTER_TYPE _buttomtab, float _offset_x = 0, float _offset_y = 0)
	{

		int time = (int)(_time * 1000);
		
		m_IsFading = true;

		SetMargins(_topbar, 
					 _buttomtab, _offset_x, _offset_y );

		m_FadeView.Call("fadeOut", time);

	}
//	FadeIn時の上下左右指定
	public void StartFadeInAnime(float _time, float _top, float _buttom, float _right, float _left)
	{
		
		int time = (int)(_time * 1000);
		m_IsFading = true;
		
		// Parameters arrive as top, bottom, right, left and are passed on in the left, top, right,
		// bottom order the margin method takes.
		SetMargins(_left, 
					_top, 
					_right, 
					_buttom);

		m_FadeView.Call("fadeIn", time);
		CCommonManager.Instance.SetActiveOff();
		
	}
//	FadeOut時の上下左右指定
	public void StartFadeOutAnime(float _time, float _top, float _buttom, float _right, float _left)
	{
		
		int time = (int)(_time * 1000);
		
		m_IsFading = true;

		SetMargins(_left, 
					_top, 
					_right, 
					_buttom);

		m_FadeView.Call("fadeOut", time);
		
	}


	private static float[] toColor(int color)
	{
		// Unpacks a 0xRRGGBB int into floats from 0 to 1; 0x336699 gives 51, 102, 153 and so 0.2,
		// 0.4, 0.6.
		int r = (color >> 16) & 0xff;
		int g = (color >> 8) & 0xff;
		int b = (color) & 0xff;
		return toColor (r, g, b);
	}

	private static float[] toColor (int r, int g, int b)
	{
		return new float[] {
			r / 255f,
			g / 255f,
			b / 255f,
		};
	}
	
	public void init()
	{
		// Every fade and margin call goes through this object, so it must exist first. The
		// Java-side init comes before the callback target and the inspector frame rate.
		m_FadeView = new AndroidJavaObject("com.android.fadeplugin.FadeObject");
		float[] col = toColor (0xff81b4);
		m_FadeView.Call("init", 1.0f, col, 720, 1280);
		m_FadeView.Call("setCallBack", m_objectName, "FadeProcessOpenEnd", "FadeProcessCloseEnd");
		m_FadeView.Call("SetFadeFrameRate", ANIME_FRAME_RATE);

	}
	
	void OnDestroy()
	{
		if(m_FadeView != null)
		{
			m_FadeView.Dispose ();
			m_FadeView = null;
		}
	}

//	フェード色を素早く変えたいときは使います
//	使用例 : Jpg未読込の際のFadeIn黒
	public void SetColor (float _r, float _g, float _b)
	{
		// Components are expected on the 0 to 1 scale that toColor produces, not 0 to 255.
		float[] col = new float[] {_r, _g, _b};
		m_FadeView.Call("SetColor", col);
	}	

//	フェード色をデフォルトに戻します
	public void SetDefaultColor ()
	{
		// The inspector values are 0 to 255 and are scaled here; 128 gives about 0.502.
		float R = DEFAULT_COLLAR_R / 255f;
		float G = DEFAULT_COLLAR_G / 255f;
		float B = DEFAULT_COLLAR_B / 255f;
		float[] col = new float[] {R, G, B};
		m_FadeView.Call("SetColor", col);
	}
	
}
