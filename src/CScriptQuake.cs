/*
 * Shakes one or more transforms while the component is enabled. OnEnable starts two coroutines
 * that flip a shared offset between plus and minus the shake amount on X and Y, each at its own
 * step in milliseconds. The transPosition setter pushes every offset to all assigned targets. A
 * timer or a step counter turns the component off, and OnDisable stops the coroutines and returns
 * every listed transform to zero.
 */
using UnityEngine;
using System.Collections;

public class CScriptQuake : MonoBehaviour {
	public enum QuakeType{
		BG,
		Other,
		Text,
	}
	
	public int time{
		set{ m_time = value; }
	}
	public int count{
		// Stored doubled because the X and Y coroutines each take half and both decrement it:
		// count = 3 gives 6, each axis shakes 3 times, and the count ends at 0.
		set{ m_count = value*2; }
	}
	public int shakeX{
		set{ m_shakeX = value; }
	}
	public int shakeY{
		set{ m_shakeY = value; }
	}
	public int stepX{
		set{ m_stepX = value; }
	}
	public int stepY{
		set{ m_stepY = value; }
	}
	public Transform bg{
		set{ 
		// Clearing a slot first returns its old transform to the origin, so it is not left
		// displaced.
		if( value == null && m_bg!=null ){
			{
				m_bg.localPosition = new Vector3(0.0f,0.0f,0.0f);
			}
		}
			m_bg = value;
		}
	}
	public Transform other{
		set{ 
		if( value == null && m_other!=null ){
			{
				m_other.localPosition = new Vector3(0.0f,0.0f,0.0f);
			}
		}
			m_other = value;
		}
	}
	public Transform text{
		set{ 
		if( value == null && m_text!=null ){
			{
				m_text.localPosition = new Vector3(0.0f,0.0f,0.0f);
			}
		}
			m_text = value;
		}
	}
	
	public void SetEnable( QuakeType _type, bool _enable ){
		Transform tmp = transformlist[ (int)_type ];
		// Disabling clears the chosen slot. enabled is set for the whole component whatever the
		// type, which fires OnEnable or OnDisable.
		if( !_enable )tmp = null;
		switch( _type ){
		case QuakeType.BG:
			bg = tmp;
			break;
		case QuakeType.Other:
			other = tmp;
			break;
		case QuakeType.Text:
			text = tmp;
			break;
		}
		enabled = _enable;
	}
	private Vector3 m_position;
	[SerializeField]	Transform[] transformlist;
	Transform m_bg;
	Transform m_other;
	Transform m_text;
	
	[SerializeField]	int m_time;
	[SerializeField]	int m_count;
	[SerializeField]	int m_shakeX;
	[SerializeField]	int m_shakeY;
	[SerializeField]	int m_stepX;
	[SerializeField]	int m_stepY;
	
	void Awake () {
		m_shakeX = 0;
		m_shakeY = 0;
		m_stepX = 1;
		m_stepY = 1;
		m_position = new Vector3(0.0f,0.0f,0.0f);
		m_bg = transform;
		m_other = null;
		m_text = null;
	}

	Vector3 transPosition{
		get{return(m_position);}
		set{ 
			m_position = value; 
			if( m_bg != null ){
				m_bg.localPosition = value; 
			}
			if( m_other != null ){
				m_other.localPosition = value; 
			}
			if( m_text != null ){
				m_text.localPosition = value; 
			}
		 }
	}
	
	IEnumerator UpdateX() {
		int end = m_count/2;
		if( end == 0 ){
			// A zero count makes end -1, so the countdown never reaches 0 and the axis shakes
			// until the component is disabled.
			end = -1;
		}
		// Integer Random.Range excludes the upper bound, giving 0 or 1 and so a start direction of
		// -1 or +1.
		int dir = Random.Range(0,2)*2-1;
		while( end != 0 ) {
			transPosition = new Vector3( dir*m_shakeX, m_position.y, m_position.z );
			yield return new WaitForSeconds(m_stepX/1000.0f);
			dir = -dir;
			end--;
			m_count--;
		}
		yield return (int)0;
		transPosition = new Vector3( 0, m_position.y, m_position.z );
	}
	IEnumerator UpdateY() {
		int end = m_count/2;
		if( end == 0 ){
			Debug.Log("infinity");
			end = -1;
		}
		int dir = Random.Range(0,2)*2-1;
		while( end != 0 ) {
			transPosition = new Vector3( m_position.x, dir*m_shakeY, m_position.z );
			yield return new WaitForSeconds(m_stepY/1000.0f);
			dir = -dir;
			end--;
			m_count--;
		}
		yield return (int)0;
		transPosition = new Vector3( m_position.x, 0, m_position.z );
	}
	
	IEnumerator UpdateTime() {
		yield return new WaitForSeconds(m_time/1000.0f);
		enabled = false;
		yield return (int)0;
	}
	IEnumerator UpdateCount() {
		while( m_count != 0 ){
			yield return (int)0;
		}
		enabled = false;
	}
	void OnEnable()
	{
		m_position = new Vector3(0.0f,0.0f,0.0f);
		StartCoroutine ("UpdateX");
		StartCoroutine ("UpdateY");
		// A nonzero time takes priority over the count. With both at zero, nothing ends the shake
		// on its own.
		if( m_time != 0 ){
			StartCoroutine ("UpdateTime");
		}else if( m_count != 0 ){
			Debug.Log("UpdateCount");
			StartCoroutine ("UpdateCount");
		}
	}
	
	void OnDisable()
	{
		for (int i=0; i < transformlist.Length; i++)
		{
			transformlist[i].localPosition = new Vector3( 0,0,0 );
		}
		StopCoroutine ("UpdateX");
		StopCoroutine ("UpdateY");
		if( m_time != 0 ){
			StopCoroutine ("UpdateTime");
		}else{
			StopCoroutine ("UpdateCount");
		}
		transform.localPosition = new Vector3( 0,0,0 );
	}
}
