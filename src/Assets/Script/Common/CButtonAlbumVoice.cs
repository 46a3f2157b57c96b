/*
 * Toggles the graphics of a voice entry: a lock overlay, a tag label, and paired playing and idle
 * visuals that SetVoiceGraphics switches together.
 */
using UnityEngine;

public class CButtonAlbumVoice : MonoBehaviour
{
	public GameObject m_BGLock;
	public GameObject m_BGStart;

	public GameObject m_ButtonStart;
	public GameObject m_ButtonStop;

	public GameObject m_TagLabel;
	public GameObject m_TagBlue;
	public GameObject m_TagRed;

	void Start()
	{
	}

	void Update()
	{
	}

	public void SetTagName(string _str)
	{
		m_TagLabel.GetComponent<UILabel>().text = _str;
	}

	public void Lock(bool _flag)
	{
		m_BGLock.SetActive(_flag);
	}

	public void StartVoice()
	{
		SetVoiceGraphics(true);
	}

	public void EndVoice()
	{
		SetVoiceGraphics(false);
	}

	public void SetVoiceGraphics(bool _flag)
	{
		
		// True shows the red tag, the stop button and the start background. False shows the blue
		// tag and the start button.
		m_TagBlue.SetActive(!_flag);
		m_TagRed.SetActive(_flag);

		m_ButtonStart.SetActive(!_flag);
		m_ButtonStop.SetActive(_flag);

		m_BGStart.SetActive(_flag);
	}
}
