/*
 * Holds one sound's key, its resource path and the AudioClip loaded from that path. A slot object
 * compares keys to decide whether to swap clips, so the key set by LoadAudio, LoadAudioFile or
 * SetSoundKey identifies the sound.
 */
using UnityEngine;

public class CSoundObject {
	/*
	 * コンストラクタ
	 */
	public CSoundObject () { m_AudioClip = null; }
	
	/*
	 * ゲッター＆セッター
	 */
	public string m_SoundFileName{ get ; private set ; }
	public string m_SoundObjectName { get; private set; }
	public AudioClip m_AudioClip { get; private set; }
	
	/*
	 * デストラクタ
	 */
	~CSoundObject() {
		m_AudioClip = null;
	}
	
	private void LoadAudioClip( string _filename ) {
		m_SoundFileName = _filename;
		// Resources.Load returns null when no AudioClip exists at that path, and CheckSetAudioClip
		// then reports false.
		m_AudioClip = Resources.Load<AudioClip>( _filename );
	}
	public void LoadAudio( string _soundkey , string _filename ) {
		m_SoundObjectName = _soundkey;
		this.LoadAudioClip( _filename );
	}

	public void LoadAudioFile( string _filename ) {
		// The file path doubles as the key here, so later name checks must use the path.
		m_SoundObjectName = _filename;
		this.LoadAudioClip( _filename );
	}
	
	public bool CheckAudioClip() {
		if( null != m_AudioClip )
			return m_AudioClip.isReadyToPlay;
		return false;
	}
	
	/*
	 * 読み込み済みか判定
	 */
	public bool CheckSetAudioClip() {
		bool result = false;
		if( null != m_AudioClip )
			result = true;
		return result;
	}
	
	/*
	 * AudioClipセッター
	 */
	public void SetAudioClip( AudioClip _clip ) {
		m_AudioClip = _clip;
	}
	
	/*
	 * SoundKeyセッター
	 */
	public void SetSoundKey( string _soundkey ) {
		m_SoundObjectName = _soundkey;
		m_SoundFileName   = _soundkey;
	}
	
}
