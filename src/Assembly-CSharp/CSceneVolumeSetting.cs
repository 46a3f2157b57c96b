/*
 * Sets BGM, voice and SE volumes and vibration. _Start finds the three sliders and the vibration
 * knob by path, loads stored values onto the inverted sliders and snaps the knob to its end
 * position. It also preloads one test sound of each kind when the sound manager object exists.
 * After FadeWait, _Update only animates the knob toward the end that matches m_vibration. The
 * public handlers store slider or switch changes in COption, apply volumes to CSoundManager and
 * play test sounds once they are loaded.
 */
using UnityEngine;

// 音量設定シーン クラス
public class CSceneVolumeSetting : CSceneBase
{
	#region define
	
	// バイブレーション移動量
	private const int VIBRATION_MOVE_VALUE = 40;
	
	#endregion
	
	#region state

	// ステートアップデート
	private enum eSCENETUTORIAL_UPDATE_STATE
	{
		FADE_WAIT,							//	Fade待機中
		UPDATE,

	}

	#endregion

	#region member values

	// スライダーUI、本体
	private UISlider m_BGM_slider;		// BGM スライダー
	private UISlider m_voice_slider;	// ボイス スライダー
	private UISlider m_SE_slider;		// SE スライダー
	
	// バイブレーション用
	private GameObject		m_vibration_object;		// スイッチ本体オブジェクト
	/// <summary>
	/// Current knob position. It is kept between frames so MoveVibrationButton can move it in
	/// steps; x stays within −40..40.
	/// </summary>
	private Vector3			m_vib_pos;				// スイッチ位置

	// テスト音声用番号 編集画面から指定
	[SerializeField] private int VOLUME_TEST_BGM_NO;  
	[SerializeField] private int VOLUME_TEST_VOICE_NO;
	[SerializeField] private int VOLUME_TEST_SE_NO;

	// Fade待機フレーム数
	private int m_fade_wait_count;
	
	// バイブレーションのON/OFF
	private bool m_vibration = true;
	
	// update
	private eSCENETUTORIAL_UPDATE_STATE m_UpdateState = eSCENETUTORIAL_UPDATE_STATE.FADE_WAIT;

	#endregion

	#region functions

	//////////////////////////////////////////////////
	// system
	//////////////////////////////////////////////////
	
	// ゲーム開始時に１回呼び出される
	protected override void _Start()
	{
		// オブジェクトを探して
		m_BGM_slider = GameObject.Find("BGM/Slider").GetComponent<UISlider>();
		// Each path must exist. GameObject.Find returns null for a missing object, and the chained
		// GetComponent or later use would then throw.
		m_voice_slider = GameObject.Find("Voice/Slider").GetComponent<UISlider>();
		m_SE_slider = GameObject.Find("SE/Slider").GetComponent<UISlider>();
		m_vibration_object = GameObject.Find("Vibration/Panel/Move");
		
		// ボリュームによって、値を移していく
		
		// コモンクラスに値を問い合わせ
		m_BGM_slider.value = 1.0f - ((float)COption.GetBGMVol() / 100.0f);
		// Sliders run inverted: a stored volume of 75 becomes slider value 0.25, and the
		// ChangeVolume handlers turn it back into 75.
		m_voice_slider.value = 1.0f - ((float)COption.GetVoiceVol() / 100.0f);
		m_SE_slider.value = 1.0f - ((float)COption.GetSEVol() / 100.0f);
		
		// バイブはそのままホームに戻す（ぐにゅんてなる）ようにしておく
		m_vibration = COption.GetVibration();
		
		if(m_vibration == true)
		{
			// The knob starts at its end position (+40 on, −40 off), so MoveVibrationButton has
			// nothing to animate until the switch is toggled.
			m_vib_pos = new Vector3(VIBRATION_MOVE_VALUE, 0.0f);
		}
		else
		{
			m_vib_pos = new Vector3(-VIBRATION_MOVE_VALUE, 0.0f);

		}
		m_vibration_object.transform.localPosition = m_vib_pos;
		
		
		// サウンド系プリロード
		if(SoundInit() == false)
		{
			// This is only logged. The scene carries on without the test sounds having been loaded
			// here.
			Debug.Log("SoundInit : false");
		}
	}
	
	
	//---------------------------------------------------------------
	/// <summary>
	/// 	音声系の事前読みこみ
	/// </summary>
	private bool SoundInit()
	{
		// サウンドマネージャーを見つけて
		bool result = false;
		
		GameObject soundMNG = GameObject.Find("SoundManagerObject");
		
		// Loading is gated only on finding the object by name. The loads themselves go through
		// static CSoundManager calls.
		if(soundMNG != null)
		{
			// 音声系をロードする
			CSoundManager.LoadCommonBGM(VOLUME_TEST_BGM_NO);
			CSoundManager.LoadCommonSE(VOLUME_TEST_SE_NO);
			CSoundManager.LoadCommonVOICE(VOLUME_TEST_VOICE_NO);

			result = true;
		}
		return result;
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
			case eSCENETUTORIAL_UPDATE_STATE.UPDATE:
				MoveVibrationButton();
				break;
				
		}
	}
	
	#endregion

	#region defined in Unity Editor
	/// <summary>
	///	BGMスライダーを更新した時に呼ばれる
	/// </summary>	
	public void ChangeVolume_BGM()
	{
		// スライダーの値を代入して
		if(m_BGM_slider != null)
		{
			// The percent is saved as a truncated int while the player gets the unrounded float.
			// Example: slider 0.333 stores 66 and applies 0.667.
			COption.SetBGMVol((int)((1.0f - m_BGM_slider.value) * 100.0f));
			CSoundManager.SetVolumeBGM(1.0f - m_BGM_slider.value);
		}		
	}

	/// <summary>
	///	ボイススライダーを更新した時に呼ばれる
	/// </summary>	
	public void ChangeVolume_Voice()
	{
		// スライダーの値を代入して
		if(m_voice_slider != null)
		{
			COption.SetVoiceVol((int)((1.0f - m_voice_slider.value) * 100.0f));
			CSoundManager.SetVolumeVOICE(1.0f - m_voice_slider.value);
		}		
	}
	
	
	/// <summary>
	///	SEスライダーを更新した時に呼ばれる
	/// </summary>	
	public void ChangeVolume_SE()
	{
		// スライダーの値を代入して
		if(m_SE_slider != null)
		{
			COption.SetSEVol((int)((1.0f - m_SE_slider.value) * 100.0f));
			CSoundManager.SetVolumeSE(1.0f - m_SE_slider.value);
		}		
	}
	
	//---------------------------------------------------------------
	/// <summary>
	/// 	バイブレーションボタン押下時
	/// </summary>
	public void ChangeVibration()
	{
		// ON/OFFを切り替える
		m_vibration = !m_vibration;
		
		// 値を設定する
		COption.SetVibration(m_vibration);
		
		// バイブレーションをオン値にして事前に鳴らす
		if(m_vibration == true)
		{
			// Vibrates only when switching on. The knob itself moves over the following frames in
			// MoveVibrationButton.
			Handheld.Vibrate();
		}		
	}
	
	//---------------------------------------------------------------
	/// <summary>
	/// 	バイブレーションボタンを動かす
	/// </summary>
	private void MoveVibrationButton()
	{
		// スライダーの移動量は-40〜40
		if(m_vibration == false)
		{
			// The knob moves 640 units per second (80 × 8) regardless of frame rate. The 80-unit
			// travel between −40 and +40 takes 0.125 s, about 8 frames at 60 fps, and the clamp
			// stops overshoot on the last step.
			if(m_vib_pos.x > -VIBRATION_MOVE_VALUE)
			{
				// １フレーム間に80px移動するように
				m_vib_pos.x -= 80.0f * Time.deltaTime * 8.0f;
				if(m_vib_pos.x < -VIBRATION_MOVE_VALUE)
				{
					m_vib_pos.x = -VIBRATION_MOVE_VALUE;
				}
			}       
		}
		else
		{
			if(m_vib_pos.x < VIBRATION_MOVE_VALUE)
			{
				// １フレーム間に80px移動するように
				m_vib_pos.x += 80.0f * Time.deltaTime * 8.0f;
				if(m_vib_pos.x > VIBRATION_MOVE_VALUE)
				{
					m_vib_pos.x = VIBRATION_MOVE_VALUE;
				}
			}
		}
		// Written every frame in the UPDATE state, even when the knob is already at rest.
		m_vibration_object.transform.localPosition = m_vib_pos;
	}
	
	
	//---------------------------------------------------------------
	/// <summary>
	/// 	BGMテスト音声
	/// </summary>
	public void VolumeTest_BGM()
	{
		// Plays only when CSoundManager reports this number loaded; otherwise the button does
		// nothing.
		if(CSoundManager.LoadCheckCommonBGM(VOLUME_TEST_BGM_NO) == true)
		{
			CSoundManager.PlayCommonBGM(VOLUME_TEST_BGM_NO);
		}
	}
	
	//---------------------------------------------------------------
	/// <summary>
	/// 	ボイステスト音声
	/// </summary>
	public void VolumeTest_Voice()
	{
		if(CSoundManager.LoadCheckCommonVOICE(VOLUME_TEST_VOICE_NO) == true)
		{
			CSoundManager.PlayCommonVOICE(VOLUME_TEST_VOICE_NO);
		}
	}
	
	//---------------------------------------------------------------
	/// <summary>
	/// 	SEテスト音声
	/// </summary>
	public void VolumeTest_SE()
	{
		if(CSoundManager.LoadCheckCommonSE(VOLUME_TEST_SE_NO) == true)
		{
			CSoundManager.PlayCommonSE(VOLUME_TEST_SE_NO);
		}
	}
	
	#endregion

	#region private functions
	//---------------------------------------------------------------
	/// <summary>
	/// 	Fade中の処理
	/// </summary>
	private void FadeWait()
	{
		// Counting waits for CWebView to report a loaded page, even in this slider scene. The
		// switch to UPDATE, and with it the knob animation, comes once the counted time exceeds
		// WebViewSceneFadeWaitTime.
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
