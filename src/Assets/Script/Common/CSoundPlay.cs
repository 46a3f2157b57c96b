/*
 * Plays common sound effects through the static calls on CSoundManager, loading an effect first
 * when it is not loaded yet. Enter and cancel map to ids 0 and 1 by SE_TYPE order.
 */
using UnityEngine;

public class CSoundPlay : MonoBehaviour
{
	enum SE_TYPE
	{
		ENTER,
		CANCEL,
	};

	static CSoundManager m_SoundManager;


	void Start()
	{
		if (m_SoundManager == null)
		{
			GameObject obj = GameObject.Find("SoundManagerObject");

			if (obj != null)
			{
				m_SoundManager = obj.GetComponent<CSoundManager>();
			}
		}
	}

	void Update()
    {
    }

	public void PlayEnter()
	{
		PlayCommonSE((int)SE_TYPE.ENTER);
	}

	public void PlayCancel()
	{
		PlayCommonSE((int)SE_TYPE.CANCEL);
	}


	public void PlayCommonSE( int _id )
	{
		if (!CSoundManager.LoadCheckCommonSE(_id))
		{
			CSoundManager.LoadCommonSE(_id);
		}

		CSoundManager.PlayCommonSE(_id);

	}				

}
