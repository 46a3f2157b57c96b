/*
 * Stores a Live2D model's file and its action, mouth and neutral names for the script editor.
 * GetCommand writes them out as a LIVE2D line.
 */
using UnityEngine;

public class CScriptLive2D : CScriptTransform {
  private string _filename;
  private string _action;
  private string _mouth;
  private string _neutral;
  
  public Transform parent{
    set {
      Vector3 pos = transform.localPosition;
      Quaternion quat = transform.localRotation ;
      Vector3 scale = transform.localScale ;
      transform.parent = value ;
      transform.localPosition = pos ;
      transform.localRotation = quat ;
      transform.localScale = scale ;
    }
  }
  
  public string filename {
    get { return _filename; }
    // An empty string is ignored, so the earlier value stays; the other three setters do the same.
    set { if (value != string.Empty) _filename = value; }
  }
  
  public string action {
    get { return _action; }
    set { if (value != string.Empty) _action = value; }
  }

  public string mouth {
    get { return _mouth; }
    set { if (value != string.Empty) _mouth = value; }
  }
  
  public string neutral {
    get { return _neutral; }
    set { if (value != string.Empty) _neutral = value; }
  }
    
  private void	Awake( ){
    _filename = string.Empty;
    _action = string.Empty;
    _mouth = string.Empty;
    _neutral = string.Empty;
    Init();
  }
  
  public string GetCommand( ){
    // Optional fields are written only when not empty. For example, with name A, file f and only
    // action "idle", the line starts "LIVE2D(name=A,filename=f,action=idle,".
    string ret = "LIVE2D(name=" + gameObject.name + ",filename=" + _filename + ",";
    if (_action != string.Empty) ret += "action=" + _action + ",";
    if (_mouth != string.Empty) ret += "mouth=" + _mouth + ",";
    if (_neutral != string.Empty) ret += "neutral=" + _neutral + ",";
    
    // Only the end position, scale and alpha are written, and time is fixed at 0.
    ret += "posX=" + (int)m_endPos.x + ",posY=" + (int)m_endPos.y +",scale=" + m_endScale + ",alpha=" + m_endAlpha + ",time=0";
    ret += ")";
    
    return ret;
  }
}
