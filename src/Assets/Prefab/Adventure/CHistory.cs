/*
 * Builds a scrolling backlog of names, message text and chosen options by stacking prefab
 * instances downward under one parent. m_position holds the running offset, always zero or
 * negative. Each Add method places its entry at that offset and then moves it further down.
 * FinalizeSize, called after the entries are added, sizes the drag collider to the total height
 * and resets the scroll bar.
 */
using UnityEngine;

public class CHistory : MonoBehaviour
{
	[SerializeField] private Transform _parent;
	[SerializeField] private Object _namePrefab;
	[SerializeField] private Object _textPrefab;
	[SerializeField] private Object _selectPrefab;
	[SerializeField] private UIScrollBar _scrollBar;
	private int m_position;

	public void Awake()
	{
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount does not change during the loop
	/// and every child is visited.
	/// </summary>
	void Remove()
	{
		for(int i=0; i<_parent.childCount; i++)
		{
			Destroy(_parent.GetChild(i).gameObject);
		}
	}
	
	public void Init()
	{
		m_position = 0;
		Remove();
	}

	/// <summary>
	/// Empty names add nothing. Each name row takes 70 units.
	/// </summary>
	public void AddName(string _text)
	{
		if(_text == string.Empty)
		{
			return;
		}
		GameObject createObject = (GameObject)Instantiate(_namePrefab);
		float x = createObject.transform.localPosition.x;
		float y = createObject.transform.localPosition.y + m_position;
		float z = createObject.transform.localPosition.z;
		createObject.transform.parent = _parent;
		createObject.transform.localPosition = new Vector3(x, y, z);
		createObject.transform.localScale = new Vector3(1, 1, 1);
		UILabelExt text = createObject.GetComponent<UILabelExt>();

		text.text = _text;
		
		m_position -= 70;
	}
	
	/// <summary>
	/// Counts the non-empty lines, with at most 4 taken into account. Shorter entries are raised by
	/// 20 per missing line. For example, 2 lines give a label height of 92, a raise of 40, and move
	/// the cursor 2*39+38 = 116 down.
	/// </summary>
	public void AddText(string _text)
	{
		_text = CScriptText.PrepareSetMessage(_text, false);
		string[] array = _text.Split("\n"[0]);
		int lineMax = 0;
		for(int i = 0; i < array.Length; i++)
		{
			if(array[i] != string.Empty)
			{
				lineMax++;
			}
		}
		if(lineMax == 0)
		{
			return;
		}
		GameObject createObject = (GameObject)Instantiate(_textPrefab);
		UILabelExt text = createObject.GetComponent<UILabelExt>();
		int space = 0;
		if(lineMax >= 4)
		{
			lineMax = 4;
		}
		text.height = 46 * lineMax;
		space = (4-lineMax) * 20;
		float x = createObject.transform.localPosition.x;
		float y = createObject.transform.localPosition.y + m_position + space;
		float z = createObject.transform.localPosition.z;
		createObject.transform.parent = _parent;
		createObject.transform.localPosition = new Vector3(x, y, z);
		createObject.transform.localScale = new Vector3(1, 1, 1);
		text.text = _text;
		
		m_position -= (lineMax * 39) + 38;
	}
	
	/// <summary>
	/// Uses the same layout as AddText, but converts the text with ConvertFullText and uses the
	/// select prefab.
	/// </summary>
	public void AddSelect(string _text)
	{
		_text = CScriptText.ConvertFullText(_text, null);
		string[] array = _text.Split("\n"[0]);
		int lineMax = 0;
		for(int i = 0; i < array.Length; i++)
		{
			if(array[i] != string.Empty)
			{
				lineMax++;
			}
		}
		if(lineMax == 0)
		{
			return;
		}
		GameObject createObject = (GameObject)Instantiate(_selectPrefab);
		UILabelExt text = createObject.GetComponent<UILabelExt>();
		int space = 0;
		if(lineMax >= 4)
		{
			lineMax = 4;
		}
		text.height = 46 * lineMax;
		space = (4-lineMax) * 20;
		float x = createObject.transform.localPosition.x;
		float y = createObject.transform.localPosition.y + m_position + space;
		float z = createObject.transform.localPosition.z;
		createObject.transform.parent = _parent;
		createObject.transform.localPosition = new Vector3(x, y, z);
		createObject.transform.localScale = new Vector3(1, 1, 1);
		text.text = _text;
		
		m_position -= (lineMax * 39) + 38;
	}
	
	/// <summary>
	/// Fits the collider to the content. For example, m_position -500 gives center y -250 and
	/// height 500. It then sets the bar to 1 and refreshes each scroll view linked to that bar.
	/// </summary>
	public void FinalizeSize()
	{
		int pos = m_position;
		BoxCollider col = _parent.GetComponent<BoxCollider>();
		Vector3 size = col.size;
		Vector3 center = col.center;
		col.center = new Vector3(center.x, pos / 2, center.z);
		col.size = new Vector3(size.x, -pos, size.z);
		_scrollBar.value = 1;
		NGUITools.SetDirty(_scrollBar);
		for (int i = 0; i < UIScrollView.list.size; ++i)
		{
			UIScrollView sv = UIScrollView.list[i];
			if(sv.horizontalScrollBar == _scrollBar || sv.verticalScrollBar == _scrollBar)
			{
				sv.UpdatePosition();
			}
		}
	}
}
