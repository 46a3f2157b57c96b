using UnityEngine;

/**
 * 仮想画面 (720x1280) とスリープ制御
 * UI は幅 720 の仮想座標で組まれていて、縦横比が 9:16 より横長 (iPhone4S 型) の画面では縦が縮む
 */
public static class CScreen
{
	// 仮想画面の幅・標準の高さ
	private const int VIRTUAL_WIDTH = 720;
	private const int VIRTUAL_HEIGHT_DEFAULT = 1280;

	private static RenderTexture m_OffScreen = null;

	// スリープ開放までの残り時間 (負なら開放待ち無し)
	private static float m_SleepEndTimer = -1.0f;

	public static int VirtualWidth
	{
		get { return VIRTUAL_WIDTH; }
	}

	public static int VirtualHeightDefault
	{
		get { return VIRTUAL_HEIGHT_DEFAULT; }
	}

	// 4S型では幅を合わせたぶん縦が短くなる
	public static int VirtualHeight
	{
		get
		{
			if (Is4SDisplay)
			{
				return VIRTUAL_WIDTH * Screen.height / Screen.width;
			}
			return VIRTUAL_HEIGHT_DEFAULT;
		}
	}

	public static int VirtualHeightDiff
	{
		get { return VIRTUAL_HEIGHT_DEFAULT - VirtualHeight; }
	}

	public static int Width
	{
		get { return VIRTUAL_WIDTH; }
	}

	// 仮想座標1ドットあたりの画面ピクセル
	public static float screenScale
	{
		get { return Mathf.Min((float)Screen.width / VIRTUAL_WIDTH, (float)Screen.height / VirtualHeight); }
	}

	// 9:16 より横長の画面
	public static bool Is4SDisplay
	{
		get { return Screen.width * 16 > Screen.height * 9; }
	}

	public static RenderTexture OffScreen
	{
		get
		{
			if (m_OffScreen == null)
			{
				m_OffScreen = new RenderTexture(VirtualWidth, VirtualHeight, 24);
			}
			return m_OffScreen;
		}
	}

	// スリープさせない
	public static void SetNeverSleep()
	{
		m_SleepEndTimer = -1.0f;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	// スリープ禁止を CGlobalConfig.SleepEndTime 秒後に開放する
	public static void EndNeverSleep()
	{
		if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
		{
			return;
		}
		m_SleepEndTimer = CGlobalConfig.SleepEndTime;
	}

	// 毎フレーム呼ばれる
	public static void NeverSleepUpdate()
	{
		if (m_SleepEndTimer < 0.0f)
		{
			return;
		}
		m_SleepEndTimer -= Time.deltaTime;
		if (m_SleepEndTimer <= 0.0f)
		{
			m_SleepEndTimer = -1.0f;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
