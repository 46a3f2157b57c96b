/*
 * A tweened effect sprite. The public Set* methods store start and end values through
 * CScriptTransform and apply the start value to the UITexture right away. Update then blends
 * alpha, position and scale linearly from start to end over m_endTime, advancing by
 * CScript.deltaTime each frame. GetCommand turns the stored values back into an EFFECT script
 * line, and Setup hands an effect name to the attached CAnimation.
 */
using UnityEngine;

public class CScriptEffect : CScriptTransform {
  public int		_depth;
  public	Texture2D	m_texture;
  [SerializeField]
  private Texture2D _baseTex;
  [SerializeField]
  private CAnimation _animation;

  [SerializeField]
  private UITexture		m_Image;
  private	string	m_filename;

  public	string	filename{
    get{ return m_filename; }
    set{ m_filename = value; }
  }

  void	Awake( ){
    m_filename = string.Empty;
    Init();
    m_Image.depth = _depth;
    m_texture = null;
  }

  void	OnDestroy( ){
    if( m_texture != null ){
      // m_texture belongs to this object and is destroyed with it.
      Destroy( m_texture );
    }
  }

  public Texture2D	image{
    get{
     return (Texture2D)m_Image.mainTexture;
    }
  }

  public string imagename{
    set{
      gameObject.name = value ;
    }
  }

  public Transform parent{
    set {
      // Unity keeps the world pose on reparenting; restoring the saved local values keeps the same
      // local pose under the new parent instead.
      Vector3 pos = transform.localPosition;
      Quaternion quat = transform.localRotation ;
      Vector3 scale = transform.localScale ;
      transform.parent = value ;
      transform.localPosition = pos ;
      transform.localRotation = quat ;
      transform.localScale = scale ;
    }
  }

  private void	SetPosition(  Vector3 _vec ){
    // Y is negated and halved, so y = 100 gives a local y of -50; z is kept.
    transform.localPosition = new Vector3( _vec.x, -_vec.y/2, transform.localPosition.z );
  }

  public void SetPosition( int _posX,int _posY,int _endX,int _endY,bool _iscreate  ) {
    base.SetPosition( _posX,_posY,_endX,_endY,_iscreate );
    SetPosition( m_startPos );
  }

  private void	SetScale( float	_scale ){
    if( m_Image.mainTexture == null ){
      return ;
    }
    // Size comes from the texture's own size, so a 200-wide texture at scale 0.5 gives 100.
    // Without a texture nothing changes.
    m_Image.width =  (int)( m_Image.mainTexture.width * _scale );
    m_Image.height = (int)( m_Image.mainTexture.height * _scale );
  }
  
  public void SetScale( float _scale,float _endScale,bool _iscreate  ){
    base.SetScale( _scale,_endScale,_iscreate );
    SetScale( m_scale );
  }
  
  public void SetAlpha( float _alpha,float _endAlpha,bool _iscreate ){
    base.SetAlpha( _alpha,_endAlpha,_iscreate );
    SetBaseAlpha( m_alpha );
  }
  
  private void	SetBaseAlpha( float	_alpha ){
    Color col = m_Image.color;
    col.a = _alpha;
    m_Image.color = col ;
  }

  void	Update( ){
    m_time += CScript.deltaTime ;
    // Clamping keeps the blend from going past the end values.
    if( m_time >= m_endTime ){
      m_time = m_endTime ;
    }

    // A zero duration jumps straight to the end values, which also avoids dividing by zero.
    if( m_endTime == 0 ){
      SetBaseAlpha( m_endAlpha );
      SetPosition( m_endPos );
      SetScale( m_endScale );
    }else{
      // For example, alpha from 0 to 1 at m_time 0.5 of m_endTime 2 gives 0.25.
      SetBaseAlpha( m_alpha  +  ((m_endAlpha - m_alpha) * m_time / m_endTime ));
      SetPosition( new Vector3( m_startPos.x + ((m_endPos.x - m_startPos.x) * m_time / m_endTime) , m_startPos.y + ((m_endPos.y - m_startPos.y) * m_time / m_endTime),m_startPos.z + ((m_endPos.z - m_startPos.z) * m_time / m_endTime) ) );
      SetScale( m_scale + ((m_endScale - m_scale) * m_time / m_endTime ));
    }
  }

  public virtual string GetCommand( ){
    return "EFFECT(name=" + this.gameObject.name + ",filename=" + m_filename + ",posX=" + (int)m_startPos.x + ",posY=" + (int)m_startPos.y + ",endX=" + (int)m_endPos.x + ",endY=" + (int)m_endPos.y +",scale=" + m_scale + ",endScale=" + m_endScale + ",alpha=" + m_alpha + ",endAlpha=" + m_endAlpha + ",time=1)" ;
  }
  
  public void Setup(string _effectname) {
    _animation.Setup(null, 0, null, _effectname);
  }
}
