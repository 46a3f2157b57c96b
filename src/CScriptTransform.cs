using UnityEngine;

/// <summary>
/// Holds the start and end of position, scale and alpha. UpdateParam makes the last end values the
/// new start.
/// </summary>
public class CScriptTransform : MonoBehaviour {
	protected Vector3 m_startPos;
	protected Vector3 m_endPos;
	
	protected float m_scale;
	protected float m_endScale;
	
	protected float m_time;
	protected float m_endTime;
	
	protected float m_alpha;
	protected float m_endAlpha;
	
	public void Init(){
		m_startPos = new Vector3( 0.0f, 0.0f );
		m_endPos = new Vector3( 0.0f, 0.0f );
		m_scale = 1.0f;
		m_endScale = 1.0f;
		m_alpha = 1.0f;
		m_endAlpha = 1.0f;
		m_time = 0.0f;
		m_endTime = 0.0f;
	}
	
	public void UpdateParam(){
		m_startPos = m_endPos;
		m_scale = m_endScale;
		m_alpha = m_endAlpha;
	}
	
	public void SetStartPosition( Vector3 _startPos, Vector3 _endPos ){
		m_startPos = _startPos;
		m_endPos = _endPos;
	}	

	//位置情報
	public void SetPosition( int _posX, int _posY, int _endX, int _endY, bool _iscreate ){
		//startとgotoは違う場合がある。
		//case1 ・end指定なし ・create = 存在なし・end = show 設定もstart
		//case2 ・end指定なし ・create = 存在あり・start = 現在の位置  end = show -> asdfではスムーズに動くように調整している。
		//case3 ・endあり
		
		//-10000の部分はスクリプト未設定と解釈しました(1024値)
		//制作部分では-9999(1024値で-9.7656)と表記されているが、何故(フラグを立てている画像はそれなりにあるみたい)
		if( _endX == -10000 && _endY == -10000 ){
			//case1-2
			if( _posX != -10000 )m_endPos.x = (float)_posX;
			if( _posY != -10000 )m_endPos.y = (float)_posY;
			if( _iscreate ){
				if( _posX != -10000 )m_startPos.x = (float)_posX;
				if( _posY != -10000 )m_startPos.y = (float)_posY;
			}
		}else{
			//end指定あり・start = 現在の位置 
			//case3
			if( _posX != -10000 )m_startPos.x = (float)_posX;
			if( _posY != -10000 )m_startPos.y = (float)_posY;
			if( _endX != -10000 )m_endPos.x = (float)_endX;
			if( _endY != -10000 )m_endPos.y = (float)_endY;
		}
	}
	//セットする
	public void SetScale( float _scale, float _endScale, bool _iscreate ){
		//startとgotoは違う場合がある。
		//times与えない場合は必ず一致というチェック
		//case1 ・end指定なし ・create = 存在なし・end = show 設定もstart
		//case2 ・end指定なし ・create = 存在あり・start = 現在の位置  end = show
		//case3 ・endあり
		
		if( _endScale == -10000.0f ){
			if( _scale != -10000.0f )m_endScale = (float)_scale;
			if( _iscreate && _scale != -10000.0f )m_scale = (float)_scale;
		}else{
			if( _endScale != -10000.0f )m_endScale = (float)_endScale;
			if( _scale != -10000.0f )m_scale = (float)_scale;
		}
	}
	//セットする
	public void SetAlpha( float _alpha, float _endAlpha, bool _iscreate ){
		//startとgotoは違う場合がある。
		//times与えない場合は必ず一致というチェック
		//case1 ・end指定なし ・create = 存在なし・end = show 設定もstart
		//case2 ・end指定なし ・create = 存在あり・start = 現在の位置  end = show
		//case3 ・endあり
		
		if( _endAlpha == -1.0f ){
			//case1-2
			if( _alpha != -1.0f )m_endAlpha = (float)_alpha;
			if( _iscreate && _alpha != -1.0f )m_alpha = (float)_alpha;
		}else{
			//end指定あり・start = 現在の位置 
			//case3
			if( _alpha != -1.0f )m_alpha = (float)_alpha;
			if( _endAlpha != -1.0f ){
				m_endAlpha = (float)_endAlpha;
		}
			
		}
	}

	public void SetTime( float _time ){
		m_time = 0;
		// Takes milliseconds, stores seconds, and resets elapsed time.
		m_endTime = _time / 1000.0f;
	}
}
