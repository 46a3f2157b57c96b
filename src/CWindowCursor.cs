/*
 * Animates a cursor sprite by showing each name in labelList for dispTime seconds in turn,
 * wrapping to the first after the last. OnEnable starts the loop from the current m_index.
 */
using UnityEngine;
using System.Collections;

public class CWindowCursor : MonoBehaviour {
	[SerializeField]	string[] labelList;
	[SerializeField]	float dispTime = 1.0f;
	public int m_index;
	UISprite m_sprite;
	
	void Awake () {
		m_index = 0;
		m_sprite = GetComponent<UISprite>();
	}
	
	IEnumerator DispChanger() {
		while(true){
			m_sprite.spriteName = labelList[m_index];
			yield return new WaitForSeconds(dispTime);
			m_index = (m_index+1)%labelList.Length;
		}
	}
	
	void OnEnable()
	{
		StartCoroutine ("DispChanger");
	}
	
	// Update is called once per frame
	void Update () {
	
		
	}
}
