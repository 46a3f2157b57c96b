// @file    CSceneLocalTakeOver.cs
//
// @brief   引き継ぎ画面
//
//------ Include ---------------------------------------------------------------
using System.Collections;
using UnityEngine;

// @class CSceneLocalTakeOver
// @brief 引き継ぎ画面シーン管理クラス
// @par     本クラスの用途・使用方法等
// 引き継ぎ画面のシーン管理を行うクラス.
// 派生元クラスCSceneBaseを継承しているため,
// 継承先の関数を実装することでシーン処理の継承が可能
//
/////////////////////////////////////////////////
//////////////////CSceneLocalTakeOver////////////
/////////////////////////////////////////////////
public class CSceneLocalTakeOver : CSceneBase, CWebApiUserDataDelegate
{

	private enum eSCENETUTORIAL_UPDATE_STATE
	{
		FADE_WAIT,						//!< フェードアニメ待ち
		UPDATE,							//!< アップデート
	}


	[SerializeField] private UILabelExt m_UILabel;
	[SerializeField] private GameObject m_Object;

	// フェード完了カウント
	private int m_fade_wait_count;
	/// <summary>
	/// _Start never sets this field, so it keeps the enum default of FADE_WAIT (value 0), and the
	/// scene always begins by waiting for the fade.
	/// </summary>
	private eSCENETUTORIAL_UPDATE_STATE m_UpdateState;

	string m_TakeOverKey = string.Empty;
	

    private void Awake()
    {
		// When CScreen reports the 4S display, m_Object is moved to local position (0, 330, 0) in
		// Awake.
		if(CScreen.Is4SDisplay == true)
		{
			m_Object.transform.localPosition = new Vector3(0, 330,0);
		}
    }

    /// <summary>
	/// Start処理受け口
	/// </summary>
	protected override void _Start()
	{
		// 引き継ぎキーを読み込み
		m_TakeOverKey = CSaveLoadManager.LoadString("takeover_key", false);

		// The label shows the key stored in save data under takeover_key. TakeOverMail sends the
		// same field, so the mailed key matches the one on screen.
		m_UILabel.text = m_TakeOverKey;
	}


	// 更新処理受け口
	protected override void _Update()
	{
		switch (m_UpdateState)
		{
		case eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT:
				FadeWait();
			break;

		case eSCENETUTORIAL_UPDATE_STATE.UPDATE:
			break;
		default:
			break;
		}
	}

	
	
    // 削除時に呼ばれる関数
    protected override void _delete()
	{
	}

	// メール送る
	public void TakeOverMail()
	{
		// The address and subject are empty, so the mail client opens with only the key in the
		// body.
		Application.OpenURL("mailto:" + "?subject=" + "" + "&body=" + m_TakeOverKey);
	}


	//----------------------------------------------------------------
	// @brief  解除
	//----------------------------------------------------------------
	public void CancelTakeOver()
	{
		// WEBapi処理
		Hashtable webapiSendData = new Hashtable();
		// The send table is empty, so the request type alone selects the call. The move to Title
		// happens in Complete, once the server answers with error code 0.
		CWebApiUserData.Instance.ApiCall(this, CWebApiUrl.eTYPE.CANCEL_TAKEOVER, webapiSendData);
		// 終わったらタイトルへ
	}



	void FadeWait()
	{
		// The wait counter grows only on frames where CheckOnLoad(0) is true, so the wait is
		// measured from page load. For example, with a frame rate of 30 and a wait time of 0.5,
		// the count must reach 16: 15/30 is exactly 0.5, and the test is strictly greater.
		if(CWebView.Instance.CheckOnLoad(0))
		{
			// 画面描画チェック（指定フレームがたつまで待つ）
			float fWaitTime = (float)(m_fade_wait_count) / (float)CGlobalConfig.FrameRate;
			if(CGlobalConfig.WebViewSceneFadeWaitTime < fWaitTime)
			{ 
				m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.UPDATE;
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType, 0.0f, 0.0f);
			}
			else
			{ 
				m_fade_wait_count ++;
			}
		}
	}


	//----------------------------------------------------------------
	// @brief  WebApi Complete Callback 	
	//----------------------------------------------------------------
	public void Complete(int _error_code, CWebApi.CSendData _send_data, bool _download_flag)
	{
		// Non-zero error codes and other request types fall through with no action, so a failed
		// cancel leaves the user on this screen.
		if(_error_code == 0)
		{
			switch(_send_data.m_type)
			{
			case CWebApiUrl.eTYPE.CANCEL_TAKEOVER:
				m_csmanager.NextSceneFadeAnime("Title", 0.17f, false, false, string.Empty);
				break;
			}
		}
	}
}
