/*
 * Drives a UITexture's alpha over _wait seconds, timed with CScript.deltaTime. FadeOut ramps alpha
 * from 0 to 1, FadeIn ramps it from 1 to 0, and either one returns the state to None when done,
 * which IsFadeAnimeEnd reports. Alpha is written every frame, even when idle.
 */
using UnityEngine;

public class CScriptFade : MonoBehaviour
{
  private enum FadeState {
    None,
    FadeIn,
    FadeOut,
  }
  
  public UITexture	m_texture;
  
  private FadeState	m_state;
  
  private float	m_alpha;
  private float	m_time;
  private float	m_wait;

  void	Awake( ){
    m_texture = GetComponent<UITexture>();
    m_state = FadeState.None;
    m_alpha = 1.0f;
    m_time = 0.0f;
  }
  
  public bool	IsFadeAnimeEnd(){
    
    return (m_state == FadeState.None);
  }
  
  public	void	SetColor( float	_r,float _g,float _b ){
    m_texture.color = new Color( _r,_g,_b );
  }

  public	void	FadeOut( float	_wait ){

    m_wait = _wait ;
    m_time = 0.0f ;

    m_alpha = 0.0f;
    m_state = FadeState.FadeOut ;
    m_texture.alpha = m_alpha ;
  }

  public	void	FadeIn( float	_wait ){

    m_wait = _wait ;
    m_time = 0.0f ;

    m_alpha = 1.0f;
    m_state = FadeState.FadeIn ;
    m_texture.alpha = m_alpha ;
  }

  void	Update( ){

    m_time += CScript.deltaTime;

    switch( m_state ){
    case FadeState.FadeIn:
      // The final value is set only once m_time goes past m_wait.
      if( m_wait < m_time ){
        m_alpha = 0.0f;
        m_state = FadeState.None ;
      }else {
        // With m_wait 2 and m_time 0.5, alpha is 0.75.
        m_alpha = 1.0f - m_time/m_wait;
      }
      break;

    case FadeState.FadeOut:
      if( m_wait < m_time ){
        m_alpha = 1.0f;
        m_state = FadeState.None ;
      }else{
        m_alpha = m_time/m_wait;
      }
      break;

    case FadeState.None:
    default:
      break;
    }

    m_texture.alpha = m_alpha ;
  }
  
}
