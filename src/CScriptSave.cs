/*
 * Keeps the current script line, plus lists of selection labels and check flags, in memory. The
 * lists are created in Awake, so AddSelect and AddCheck need Awake to have run first.
 */
using UnityEngine;
using System.Collections;

public class CScriptSave : MonoBehaviour {
	ArrayList m_Selectlist;
	ArrayList m_Checklist;
	int m_Line;
	
	void Awake() {
		m_Selectlist = new ArrayList();
		m_Checklist = new ArrayList();
		m_Line = 0;
	}

	public void SetLine( int _line ){
		m_Line = _line;
	}
	
	public void AddSelect( int _selectlabel ){
		m_Selectlist.Add( _selectlabel );
	}
	
	public void AddCheck( bool _check ){
		m_Checklist.Add( _check );
	}
	
	public void Save(){
		return;
	}
	
	public void Load(){
		return;
	}
}
