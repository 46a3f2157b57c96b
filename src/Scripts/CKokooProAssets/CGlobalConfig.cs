/*
 * A singleton, found or created on first access, that survives scene loads and exposes
 * inspector-set configuration through static read-only properties. This covers keys, URLs, fade
 * and wait times, the frame rate and display margins. The banner, tab and banner-state margins
 * return their _4S variants on Is4SDisplay screens. Only the side margin is computed at runtime,
 * in Awake, as the fraction of screen width outside a centered 9:16 column.
 */
using UnityEngine;

public class CGlobalConfig : MonoBehaviour
{
	// --------------------------------------------------------
	// Editor取得参照.
	[SerializeField] private string m_GameKey       = string.Empty;
	[SerializeField] private string m_ProductName   = "UnityProject";
	[SerializeField] private string m_AesIV      = string.Empty;
	[SerializeField] private string m_AesKey      = string.Empty;

	// Testモード取得.
	private string m_testuser_pid = "115004358";

	// GKDB URL判定用リスト.
	[SerializeField] private string m_url_web		= string.Empty;
	[SerializeField] private string m_url_api		= string.Empty;

	[SerializeField] private float m_DisplayMarginTop_Full;
	[SerializeField] private float m_DisplayMarginButtom_Full;
	[SerializeField] private float m_DisplayMarginRight_Full;
	[SerializeField] private float m_DisplayMarginLeft_Full;
	[SerializeField] private float m_DisplayMarginTop_Banner;
	[SerializeField] private float m_DisplayMarginButtom_Tab;
	[SerializeField] private float m_DisplayMarginTop_Banner_State;

	[SerializeField] private float m_DisplayMarginTop_Banner_4S;
	[SerializeField] private float m_DisplayMarginButtom_Tab_4S;
	[SerializeField] private float m_DisplayMarginTop_Banner_State_4S;

	/// <summary>
	/// Not serialized; it stays 0 until Awake runs and is 0 on Is4SDisplay screens.
	/// </summary>
	private float m_DisplayMarginSide;
	[SerializeField] private float m_WebViewSceneFadeWaitTime;
	[SerializeField] private float m_FadeTime;	//シーン遷移フェードタイム

	[SerializeField] private int m_FrameRate;	//フレームレート.
	[SerializeField] private float m_waitanime_endtime;	//待機アニメーションの時間.
	[SerializeField] private float m_sleep_endtime;	//スリープ（開放）時間.
	//--------------------------------------------------------
	public enum eSERVER_MODE
	{
		MASTER = 0,
		DEBUG = 1,
		STAGENG,
	}

	// シングルトン用インスタンス
	private static CGlobalConfig instance;

	// シングルトンアクセス用プロパティ.
	public static CGlobalConfig Instance
	{
		// An existing GlobalConfigObject is used first; if it lacks the component, instance stays
		// null, the getter returns null, and the search runs again on the next access.
		get
		{
			// インスタンスを持っていない場合.
			if (instance == null)
			{
				// オブジェクトを検索する.
				// ヒエラルキービュー上に存在するか.
				GameObject _obj = GameObject.Find("GlobalConfigObject");

				// 無い場合 新しくGameObjectを作成してアタッチする.
				if (_obj == null)
				{
					// AddComponent runs Awake immediately, so the new object is already kept
					// across scene loads and has its side margin set; its serialized fields keep
					// only their code defaults.
					instance   = new GameObject("GlobalConfigObject").AddComponent<CGlobalConfig>();
				} else
				// オブジェクトを見つかった場合.
				{
					instance = _obj.GetComponent<CGlobalConfig>();
				}
			}

			return instance;
		}
	}

	private void Awake ()
	{
		// 切り替えがあっても削除しない.
		DontDestroyOnLoad(this.gameObject);

		if(CScreen.Is4SDisplay)
		{
			m_DisplayMarginSide = 0;
		}
		else
		{
			// Example: a 1440x1920 screen gives a 1080-wide column, so each side margin is (1440 -
			// 1080) / 2 / 1440 = 0.125 of the width.
			float _width = (((float)Screen.height)/16.0f) * 9.0f;
			m_DisplayMarginSide = (((float)Screen.width) - _width) / 2.0f / Screen.width;
		}
	}

	/// <summary>
	/// Every static accessor goes through Instance, so reading any of them can create the singleton
	/// if none exists yet.
	/// </summary>
	public static string GetTestUserPid()
	{
		return Instance.m_testuser_pid;
	}
	public static float DisplayMarginTopFull
	{
		get { return Instance.m_DisplayMarginTop_Full; }
	}
	public static float DisplayMarginButtomFull
	{
		get { return Instance.m_DisplayMarginButtom_Full; }
	}
	public static float DisplayMarginRightFull
	{
		get { return Instance.m_DisplayMarginRight_Full; }
	}
	public static float DisplayMarginLeftFull
	{
		get { return Instance.m_DisplayMarginLeft_Full; }
	}
	public static float DisplayMarginTopBanner
	{
		get
		{
			if(CScreen.Is4SDisplay)
				return Instance.m_DisplayMarginTop_Banner_4S;
			else
				return Instance.m_DisplayMarginTop_Banner;
		}
	}
	public static float DisplayMarginButtomTab
	{
		get
		{
			if(CScreen.Is4SDisplay)
				return Instance.m_DisplayMarginButtom_Tab_4S;
			else
				return Instance.m_DisplayMarginButtom_Tab;
		}
	}
	public static float DisplayMarginTopBannerState
	{
		get
		{
			if(CScreen.Is4SDisplay)
				return Instance.m_DisplayMarginTop_Banner_State_4S;
			else
				return Instance.m_DisplayMarginTop_Banner_State;
		}
	}
	public static float DisplayMarginSide
	{
		get { return Instance.m_DisplayMarginSide; }
	}
	public static string GameKey
	{
		get { return Instance.m_GameKey; }
	}

	public static string ProductName
	{
		get { return Instance.m_ProductName; }
	}

	public static float WebViewSceneFadeWaitTime
	{
		get { return Instance.m_WebViewSceneFadeWaitTime; }
	}

	public static float FadeTime
	{
		get { return Instance.m_FadeTime; }
	}
	
	public static int FrameRate
	{
		get { return Instance.m_FrameRate; }
	}

	public static string AesIV
	{
		get { return Instance.m_AesIV; }
	}
	
	public static string AesKey
	{
		get { return Instance.m_AesKey; }
	}
	
	public static string UrlWeb
	{
		get { return Instance.m_url_web; }
	}
	public static string UrlApi
	{
		get { return Instance.m_url_api; }
	}

	public static float WaitAnimeEndTime
	{
		get { return Instance.m_waitanime_endtime; }
	}

	public static float SleepEndTime
	{
		get { return Instance.m_sleep_endtime; }
	}

	/// <summary>
	/// Returns an empty string, so appending it to a path adds nothing.
	/// </summary>
	public static string FolderAddPath
	{
		get { return string.Empty; }
	}
}
