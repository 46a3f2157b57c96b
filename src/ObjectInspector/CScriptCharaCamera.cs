/*
 * Fits the child Render/Camera and NGUI's UIRoot to the configured screen size, on Awake and
 * whenever scr_width or scr_height is assigned.
 */
using UnityEngine;

public class CScriptCharaCamera : MonoBehaviour
{
  public  int m_disp_width ;
  public  int m_disp_height ;
  public  int m_scr_width = 1024;
  public  int m_scr_height = 1024;
  private int Width{ get{ return CScreen.VirtualWidth ;}}
  private int Height{ get{ return CScreen.VirtualHeight;}}
  
	public int	scr_width{
    get { 
    	// A width of zero is filled lazily with the virtual screen width; the height getter does
    	// the same.
    	if( m_scr_width == 0 ){
    		m_scr_width = CScreen.VirtualWidth ;
    	}
    	return m_scr_width ;
    }
    set {
			m_scr_width = value ;
			Aspect();
    }
  }

	public int	scr_height{
    get { 
    	if( m_scr_height == 0 ){
    		m_scr_height = CScreen.VirtualHeight ;
    	}
    	return m_scr_height ;
    }
    set {
			m_scr_height = value ;
			Aspect();
    }
  }

	private void	Aspect(){
    Camera	cam = transform.Find( "Render/Camera" ).GetComponent<Camera>();
    if( cam == null ){
    	return ;
    }
    
		// For example, 1024 by 1024 gives an aspect of 1.0.
		float	aspect = (float)m_scr_width / (float)m_scr_height ;
		
		if( m_scr_width == 0 ){
			Debug.Log("m_scr_width == 0");
			return ;
		}
		
		if( m_scr_width == 0 ){
			Debug.Log("width == 0");
			return ;
		}
		
		// カメラのアスペクト比を係数として出して、カメラのアスペクトにセットする
		cam.aspect = aspect ;
    
    Vector3 scale = transform.localScale ;
    
		scale.x = 1.0f ;
    scale.y = 1.0f ;

    transform.localScale = scale ;

    // NGUIの解像度設定
    UIRoot  roots = GetComponent<UIRoot>();
    // Minimum, maximum and manual height are all set to the same value, which fixes the UI height
    // at m_scr_height.
    if( roots != null ){
      roots.minimumHeight = m_scr_height ;
      roots.maximumHeight = m_scr_height ;
      roots.manualHeight = m_scr_height ;
      roots.adjustByDPI = false;
    }
	}

  void	Awake() {
	  Aspect();
  }
}
