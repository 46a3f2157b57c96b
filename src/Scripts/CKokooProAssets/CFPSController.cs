/*
 * Changes Application.targetFrameRate and can restore the value captured when the class was first
 * used.
 */
using UnityEngine;

public class CFPSController 
{
	static int m_DefaultFPS;
	
	static CFPSController(){
		m_DefaultFPS = Application.targetFrameRate;
	}
	
	static public void SetFPS(int _fps){
		Application.targetFrameRate = _fps;
	}
	
	//停止時の復帰.
	static public void ResetFPS(){
		Application.targetFrameRate = m_DefaultFPS;
	}
}
