/*
 * Wraps one AudioSource to play, pause, stop, loop a set number of times and fade the volume.
 * SetAudioSource must be called before any playback method, since they all dereference the source,
 * and SetSoundObject then assigns the clip. Update must run once per frame: it drives the
 * finite-loop counter and steps the fade, both working from state set by PlayLoopCount and
 * FadePlay. Play and Stop clear both the loop and fade state, so an earlier count or fade does not
 * carry over.
 */
using UnityEngine;

public class CSoundSlotObject {
	/*
	 * consts
	 */
	const int FRAME_RATE			= 60;	//1秒あたりの更新回数
	const int FADE_MIN				= 0;	//フェードの最小値
	
	//非Public変数宣言セクション
	AudioSource		m_AudioSource;		//音声の再生と管理クラス
	bool			m_PauseFlg;			//一時停止用フラグ
	
	int				m_LoopCount;		//ループ済回数
	int				m_LoopMax;			//ループを行う回数
	float			m_FadeTime;			//Fadeの速度(○秒で消える10→10秒かけてフェードアウト)
	/// <summary>
	/// Set to half the clip length; once playback has passed it, a time back below it means the
	/// clip has wrapped to its start.
	/// </summary>
	float			m_HalfPlayTime;		//ループ判定を取る時間(これを越えたら次の未登録を登録する)
	bool			m_LoopPlayCountFlg;	//ループ判定済みフラグ
	
	float			m_MainVol;			//音量
	float			m_FadeVol;			//フェード用の音量減算値
	bool			m_FadeFlg;			//フェードを実行中かどうかの判定用
	
	enum eFADE_STATE {
		FADE_IN,		//フェードイン
		FADE_OUT		//フェードアウト
	}
	
	eFADE_STATE		m_FadeState;			//フェードの状態
	CSoundObject	m_SoundObject;			//SoundObjectを持っています。
	
	/*
	 * コンストラクタ
	 */
	public CSoundSlotObject () {
		Init();
	}
	
	/*
	 * アップデート
	 */
	public void Update() {
		LoopUpdate();
		FadeUpdate();
	}
	
	/*
	 * デストラクタ
	 */
	~CSoundSlotObject() {
		m_AudioSource	= null;
	}
	
	/*
	 * 初期化
	 */
	void Init() {
		m_PauseFlg			= false;
		m_LoopCount			= 0;
		m_FadeTime			= 0f;
		m_HalfPlayTime		= 0f;
		m_LoopPlayCountFlg	= false;
		
		m_MainVol			= 1.0f;
		m_LoopMax			= 0;
		m_FadeVol			= 0f;
		m_FadeFlg			= false;
		
		m_SoundObject		= null;
	}
	
	/*
	 * ループ回数が指定されている場合の更新
	 */
	void LoopUpdate() {
		// Counting runs only for PlayLoopCount values above 1. A pass is counted when playback
		// time is at or below the halfway mark with the flag clear, and passing halfway clears the
		// flag for the next pass. For 3: the first Update counts 1, the first wrap counts 2 and
		// the second wrap counts 3, so loop is switched off and the third pass plays out and
		// stops.
		if( 0<m_LoopMax ) {
			
			//ループ判定済みフラグをリセット
			if( m_AudioSource.time > m_HalfPlayTime ) {
				m_LoopPlayCountFlg = false;
			//ループ判定をしていないなら実行
			}else if( false == m_LoopPlayCountFlg ) {
				m_LoopCount ++;
				if( m_LoopCount>=m_LoopMax ) {
					m_LoopMax		= 0;
					m_LoopCount	= 0;
					m_AudioSource.loop = false;	
				}
				m_LoopPlayCountFlg		= true;
			}
		}
	}
	
	/*
	 * フェードが指定されている場合の更新
	 */
	void FadeUpdate() {
		//フェードフラグがOn
		if( true==m_FadeFlg ) {
			switch( m_FadeState ) {
				//フェードインなら
				case eFADE_STATE.FADE_IN:
					//音量がフェードする予定の値よりも小さいなら
					if( m_AudioSource.volume < m_MainVol ) {
						float vol = m_AudioSource.volume + m_FadeVol;
						// Clamps the last step so the volume lands exactly on m_MainVol and the
						// fade ends.
						if( m_MainVol <= vol ) {
							vol			= m_MainVol;
							m_FadeFlg	= false;
						}
						m_AudioSource.volume = vol;
					}
					break;
				//フェードアウト
				case eFADE_STATE.FADE_OUT:
					//音量がフェードアウトしきっていないなら
					if( m_AudioSource.volume >= FADE_MIN ) {
						float vol = m_AudioSource.volume - m_FadeVol;
						Debug.Log ("##SoundFadeOut:" + vol);
						// Reaching zero stops the source, so a fade-out also ends playback; the
						// volume stays at 0 until Play or PlayLoopCount restores m_MainVol.
						if( FADE_MIN >= vol ) {
							vol			= FADE_MIN;
							m_FadeFlg	= false;
							m_AudioSource.Stop();
							Debug.Log ("##SoundFadeOut:Stop!");
						}
						m_AudioSource.volume = vol;
					}
					break;
			}
		}
	}
	
	/*
	 * AudioSourceセッター
	 */
	public void SetAudioSource( AudioSource _audiosource ) {
		m_AudioSource = _audiosource;
	}
	
	/*
	 * AudioClip(CSoundObjectが持つ)セッター
	 */
	void SetAudioClip( AudioClip _audioclip ) {
		m_AudioSource.clip = _audioclip;
	}
	
	/*
	 * SoundObjectセッター
	 * ここでAudioの参照もセットしている。
	 */
	public void SetSoundObject( CSoundObject _sobject ) {
		// _sobject is dereferenced, so a null argument throws; a different object carrying the
		// same key keeps the current clip.
		if( null == m_SoundObject || m_SoundObject.m_SoundObjectName != _sobject.m_SoundObjectName ) {
			m_SoundObject = _sobject;
			this.SetAudioClip( m_SoundObject.m_AudioClip );
		}
	}
	
	/*
	 * 音量セッター
	 */
	public void SetAudioVolume( float _vol ) {
		m_MainVol = _vol;
		m_AudioSource.volume = _vol;
	}
	
	/*
	 * 再生
	 * 1shotの再生を行う。ループフラグを投げれば無限ループになる。
	 */
	public void  Play( bool _loopflg = false ) {
		m_AudioSource.volume = m_MainVol;
		m_AudioSource.loop = _loopflg;
		m_LoopMax			= 0;
		m_LoopCount			= 0;
		m_AudioSource.Play();
		
		m_LoopPlayCountFlg	= false;
		m_FadeFlg			= false;
		m_PauseFlg 			= false;
	}
	
	/*
	 * 再生
	 * 音楽を再生する。
	 * 指定された回数を無限ループを行う。
	 * 
	 * _loopcount 
	 * 0 == 無限ループ
	 * 1 == ループなし
	 * 2以上指定 == (-1)回ループを行う
	 */
	public void PlayLoopCount( int _loopcount ) {
		m_AudioSource.volume = m_MainVol;
		//2回以上の場合は指定回数だけループを行う
		if( 1 < _loopcount ) {
			m_LoopMax				= _loopcount;
			m_LoopCount				= 0;
			m_LoopPlayCountFlg		= false;
			// Needs a clip already on the source; this halfway point feeds the wrap detection in
			// LoopUpdate.
			m_HalfPlayTime			= m_AudioSource.clip.length / 2;
			m_AudioSource.loop		= true;
		}
		//0回なら無限ループを行う
		else if( _loopcount==0 ) {
			m_AudioSource.loop 		= true;
			m_LoopMax				= 0;
		}
		//1回なら1度だけ再生を行う
		else {
			m_AudioSource.loop 	= false;	
		}
		m_AudioSource.Play();
		m_PauseFlg 				= false;
	}
	
	/*
	 * フェードの再生実処理
	 */
	void FadePlay( float _fadetime, eFADE_STATE _state ) {
		m_FadeState = _state;
		//フェードイン
		switch( m_FadeState ) {
			//フェードインは0から上げて徐々に音量を上昇
			case eFADE_STATE.FADE_IN:
				m_AudioSource.volume = FADE_MIN;
				break;
			case eFADE_STATE.FADE_OUT:
				m_AudioSource.volume = m_MainVol;
				break;
		}
		
		m_FadeTime = _fadetime;
		//フェードの割合設定
		//フェードにかかる時間(フレーム)
		//FrameRate * フェードの変化量(1-0=1, 0.8-0.2-1.2)
		if( m_MainVol > 0 ) {
			// Step per Update is volume / (seconds × 60); e.g. volume 0.6 over 2 seconds gives
			// 0.6/120 = 0.005, reached in 120 steps. With volume 0 the step is 0, so a fade-in
			// keeps its flag set at volume 0 and a fade-out stops on its first Update.
			m_FadeVol=m_MainVol/( m_FadeTime*FRAME_RATE );
		}else {
			m_FadeVol=0f;
		}
		m_FadeFlg=true;
		m_AudioSource.loop = true;
		
		if ( m_AudioSource.isPlaying == false ) {
			m_AudioSource.Play();
		}
		m_PauseFlg 				= false;
	}
	
	/*
	 * フェードイン再生
	 * スロットが持つ音量をフェードイン時間かけて上昇
	 * 徐々に音が大きくなる
	 */
	public void FadeInPlay( float _fadetime ) {
		if( _fadetime > 0 ) {
			FadePlay( _fadetime, eFADE_STATE.FADE_IN );
		}else {
			this.Play(true);
		}
	}
	
	/*
	 * フェードアウト再生
	 * スロットが持つ音量をフェードアウト時間かけて減少
	 * 徐々に音が小さくなる
	 */
	public void FadeOutPlay( float _fadetime ) {
		if( _fadetime > 0 ) {
			FadePlay( _fadetime, eFADE_STATE.FADE_OUT );
		}else {
			this.Stop();
		}
	}
	
	/*
	 * 音声の停止
	 */
	public void Stop() {
		m_AudioSource.Stop();
		//ループ判定周りの情報リセット
		m_LoopMax			= 0;
		m_LoopCount			= 0;
		m_LoopPlayCountFlg	= false;
		m_FadeFlg			= false;
		m_PauseFlg			= false;
	}
	
	/*
	 * ポーズ
	 */
	public void Pause() {
		if( m_AudioSource.isPlaying ) {
			m_AudioSource.Pause();
			m_PauseFlg 	= true;
		}
	}
	
	/*
	 * ポーズを解除
	 */
	public void PauseStart() {
		// Resumes only a source paused through Pause, so a stopped source is not restarted.
		if( true==m_PauseFlg ) {
			m_AudioSource.Play();
			m_PauseFlg 	= false;
		}
	}
	
	/*
	 * brief Play中かどうか判定する
	 */
	public bool isPlay() {
		return m_AudioSource.isPlaying;
	}
	/*
	 * brief ゲーム内でループONでPlay中かどうか判定する
	 */
	public bool isLoopPlay() {
		bool ret = m_AudioSource.isPlaying && true == m_AudioSource.loop;
		return ret;
	}
	
	/*
	 * サウンド名判定
	 * 引数と指定されたサウンド名と同じかどうか
	 */
	public bool isSoundName( string _sname ) {
		bool result = false;
		if( null!=m_SoundObject && _sname == m_SoundObject.m_SoundObjectName ) {
			result = true;
		}
		return result;
	}
	
	/*
	 * サウンド名獲得
	 * 現在再生中のサウンド名を返す
	 */
	public string GetSoundName() {
		string result = string.Empty;
		if( null != m_SoundObject ) {
			result = m_SoundObject.m_SoundObjectName;
		}
		return result;
	}
}
