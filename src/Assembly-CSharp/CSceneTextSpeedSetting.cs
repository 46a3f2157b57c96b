/*
 * Previews text reveal speed. A sample sentence is typed out one character at a time at a rate
 * taken from a slider, held in full for a while, then restarted. _Start maps the stored speed onto
 * the inverted slider and clears the preview. _Update waits in FadeWait for the web view load and
 * delay, then advances the typing each frame. Moving the slider stores the new speed through
 * ChangeVolume_Speed and restarts the preview.
 */
using UnityEngine;

// 文字表示速度設定画面 処理クラス
public class CSceneTextSpeedSetting : CSceneBase
{
	#region define
	
	/// <summary>
	/// Frames the fully shown text stays before ResetMember restarts it; 120 is two seconds at 60
	/// frames per second.
	/// </summary>
	private const int RESET_FRAME_COUNT = 120;			// 最後まで表示したら一定時間後に復帰
	
	#endregion
	
	#region state

	// ステートアップデート
	private enum eSCENETUTORIAL_UPDATE_STATE
	{
		FADE_WAIT,							//	Fade待機中
		UPDATE,								// 	通常アップデート

	}

	#endregion

	#region member values

	private string m_TextMessage;
	private string m_Text;

	/// <summary>
	/// Index of the next character of m_TextMessage to append. It equals the message length once
	/// all of it is shown.
	/// </summary>
	private int m_x;
	
	private int m_frame;
	
	private int m_resetframe;
	
	private UISlider m_speed_slider;		// 速度スライダー
	
	private int			m_fade_wait_count;

	// update
	private eSCENETUTORIAL_UPDATE_STATE m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT;
	
	#endregion

	#region callback functions

	//////////////////////////////////////////////////
	// system
	//////////////////////////////////////////////////
	
	// ゲーム開始時に１回呼び出される
	protected override void _Start()
	{
		// オブジェクトを探して
		m_speed_slider = GameObject.Find("Speed/Slider").GetComponent<UISlider>();
		
		// ボリュームによって、値を移していく処理
		
		//コモンクラスに値を問い合わせ
		m_speed_slider.value = 1.0f - ((float)COption.GetMesSpd() / 100.0f);
		
		m_TextMessage = "ゲーム中の文字表示速度を変更できます。";

		m_frame = 0;
		
		ResetMember();
	}
	
	// 毎フレームごとに呼び出される
	protected override void _Update()
	{
		// update state
		switch(m_UpdateState)
		{
			case eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT:					// fade待機中
				FadeWait();
				break;
			case eSCENETUTORIAL_UPDATE_STATE.UPDATE:		// 通常アップデート
				
				// フレームのカウンターを加算
				m_frame++;
				if(m_frame >= 60)
				{
					m_frame = 0;
				}
				
				// 全部出し終わってるかを調べて
				if(m_TextMessage.Length > m_x)
				{
					if(m_speed_slider != null)
					{
						// 一定で１文字増やしたい
						int tmp = (int)((1.0f - m_speed_slider.value) * 100.0f);
						// Below 100, the interval is 10 − (int)((1 − value) × 10), which lies
						// between 1 and 10, so the modulo never divides by zero. Example: value
						// 0.5 gives 10 − 5 = 5, one character on every fifth frame.
						if(tmp >= 100)
						{
							m_Text += m_TextMessage;
							m_x = m_TextMessage.Length;
						}
						else if(m_frame % (10 - (int)((1.0f - m_speed_slider.value) * 10.0f)) == 0)
						{
							m_Text += m_TextMessage.Substring(m_x, 1);
							m_x++;
						}
					}
				}
				else
				{
					m_resetframe++;
					if(m_resetframe >= RESET_FRAME_COUNT)
					{
						// メンバーをリセット
						ResetMember();
					}
				}
				break;
		}
	}
	
	protected override void _delete()
	{}
	
	#endregion

	#region defined in Unity Editor
	
	/// <summary>
	///	スライダーを更新した時に呼ばれる
	/// </summary>	
	public void ChangeVolume_Speed()
	{
		// スライダーの値を代入して
		if(m_speed_slider != null)
		{
			// Stores the speed in the same inverted 0–100 form _Start reads it from, then restarts
			// the preview so the new rate shows from the first character.
			COption.SetMesSpd((int)((1.0f - m_speed_slider.value) * 100.0f));
			ResetMember();
		}
	}
	
	public void OnGUI()
	{
	}

	#endregion
	
	//---------------------------------------------------------------	
	/// <summary>
	/// 	メンバをリセットする
	/// </summary>	
	public void ResetMember()
	{
		// m_frame is not reset here, so pacing continues from the current point of its 60-frame
		// cycle.
		m_Text = string.Empty;
		m_x = 0;
		m_resetframe = 0;		
	}

	#region private functions
	//---------------------------------------------------------------
	/// <summary>
	/// 	Fade中の処理
	/// </summary>
	private void FadeWait()
	{
		if(CWebView.Instance.CheckOnLoad() == true)
		{
        	// 指定の秒数経過したら
			float time = (float)m_fade_wait_count / (float)CGlobalConfig.FrameRate;
        	if(time > CGlobalConfig.WebViewSceneFadeWaitTime)
			{
				// 次の状態に移行
				m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.UPDATE;
				
				// fade in を始める (外から場所の指定はあるかもしれないため 0.0 指定
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime, 
												m_csmanager.FadeHeaderType,
												m_csmanager.FadeFooterType, 
												0.0f,
												0.0f);			
			}
			// 指定の秒数に満たない
			else
			{
				m_fade_wait_count++;
			}
		}	
	}

	#endregion
}
