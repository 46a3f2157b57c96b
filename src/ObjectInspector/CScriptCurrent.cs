/*
 * Holds a script cursor: file version, current line, event label and the select codes added
 * through AddSelect. Awake resets all of them to zero or empty.
 */
using UnityEngine;
using System.Collections;

public class CScriptCurrent : MonoBehaviour {
  public int m_FileVersion ;

  public int  m_CurrentLine ;
  public string m_EventLabel;
  public ArrayList m_SelectList ;
  
  private void	Init( ){
    m_FileVersion = 0 ;
    m_CurrentLine = 0 ;
    m_EventLabel = string.Empty;
    m_SelectList = new ArrayList();
  }
  
  void	Awake( ){
    Init();
  }
  
  public void AddSelect( string _selectCode ){
    m_SelectList.Add( _selectCode );
  }
  
  public void Write( ){
  }
  
  public void Read( ){
  }
}
