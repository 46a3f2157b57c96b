/*
 * Sets the attached camera's aspect to the virtual screen's width-to-height ratio, on Awake and
 * again whenever scr_width or scr_height is assigned. It then resets the transform's X and Y scale
 * to 1. The size fields default to 1024, and a zero value is replaced by the virtual size on its
 * first read.
 */
using UnityEngine;

public class CCameraRenderTarget : MonoBehaviour 
{
	public int m_scr_width  = 1024;
	public int m_scr_height = 1024;
	
	int Width	{ get { return CScreen.VirtualWidth;  } }
	int Height	{ get { return CScreen.VirtualHeight; } }

	public int scr_width
	{
		get
		{
			if(m_scr_width == 0)
			{
				m_scr_width = CScreen.VirtualWidth;
			}
			return m_scr_width;
		}
		set
		{
			m_scr_width = value;
			Aspect();
		}
	}
	
	public int scr_height
	{
		get
		{
			if(m_scr_height == 0)
			{
				m_scr_height = CScreen.VirtualHeight;
			}
			return m_scr_height;
		}
		set
		{
			m_scr_height = value;
			Aspect();
		}
	}
	// --------------------------------------------------------
	void Aspect()
	{
		// カメラコンポーネントを取得する
		Camera cam = GetComponent<Camera>();
		if(cam == null) return;
		
		// 横幅を取得する
		float screenWidth  = Screen.width;
		// 高さを取得する
		float screenHeight = Screen.height;
		// Example: a 720x1280 virtual size gives 0.5625, which becomes the camera aspect below.
		float width	= (float)Width / Height;
		// 高さを取得する
		float height = screenHeight * width;
		Vector3 scale = transform.localScale;
		
		if(scr_width == 0)
		{
			Debug.Log("m_scr_width == 0");
			return;
		}
		
		if(height ==0)
		{
			Debug.Log("width == 0");
			return;
		}
		
		// Virtualサイズに合わせる
		cam.aspect = width;
Debug.Log ("cam.pixelWidth" + cam.pixelWidth);
		scale.x = 1f;
		scale.y = 1f;
		transform.localScale = scale;
	}
	
	// アスペクト比を調整する
	void Awake()
	{
		// アスペクト比を調整する
		Aspect();
	}
}
