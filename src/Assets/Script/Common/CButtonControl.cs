/*
 * Keeps one object active at a time. Activating another object deactivates the previous one, and
 * activating the same object again does nothing.
 */
using UnityEngine;

public class CButtonControl : MonoBehaviour
{
	GameObject	m_BeforObject;

	public void ActiveSprite(GameObject _Object)
	{
		if(m_BeforObject == _Object)
		{
			return;
		}

		_Object.SetActive(true);

		if(m_BeforObject != null)
		{
			m_BeforObject.SetActive(false);
		}
		
		m_BeforObject = _Object;
	}
}
