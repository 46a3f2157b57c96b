/*
 * Keeps the object named m_SrcName across scene loads and parents it under the object named
 * m_FindName. IsNeedSetup reports true until that parenting is in place, and Delete detaches the
 * object again.
 */
using UnityEngine;

public class CDontDestory : MonoBehaviour
{
	public string m_FindName = "Camera";
	public string m_SrcName = "PanelUnderMenu";

	private GameObject m_FindObject = null;
	private GameObject m_SrcObject = null;

	void Start()
	{
	}

	void Update()
	{
	}

	public bool IsNeedSetup()
	{
		if (m_SrcObject == null)
		{
			return true;
		}

		return m_SrcObject.transform.parent ? false : true;
	}

	/// <summary>
	/// DontDestroyOntLoad設定
	/// </summary>
	public void SetupMenu()
	{
		GameObject srcObj = GameObject.Find(m_SrcName);

		if (srcObj == null)
		{
			Debug.LogError(m_SrcName + " not found");
			return;
		}

		DontDestroyOnLoad(srcObj);

		m_SrcObject = srcObj;

		GameObject findObj = GameObject.Find(m_FindName);

		if (findObj == null)
		{
			// At this point srcObj is already kept across loads but has no parent, so IsNeedSetup
			// stays true.
			Debug.LogError("Error Not Found \"" + m_FindName + "\"");
			return;
		}

		m_FindObject = findObj;

		m_SrcObject.transform.parent = findObj.transform;
	}

	public void Delete()
	{
		if(m_SrcObject != null)
		{
			m_SrcObject.transform.parent = null;
		}
	}
}
