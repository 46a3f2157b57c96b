/*
 * Opens an on-screen keyboard from a prefab and loads the partial-match and regular-expression
 * filters. While the keyboard reference is held, each update that sees changed input runs the text
 * through all filters and shows the result in the "Label" object. Once input ends, the reference
 * is dropped and updates do nothing more.
 */
using UnityEngine;


////////////////////////////////////////////////////////////////////////////////////////////////////
/// 
///   @class    CSceneKeyboard
///   @brief    シーン：キーボード入力
/// 
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CSceneKeyboard : CSceneBase
{
	private CKeyBorad m_rKeyboard;

	protected override void _Start()
	{
		GameObject prefab = Instantiate( Resources.Load("Prefab/KeyboardObject")) as GameObject; 
		m_rKeyboard = prefab.GetComponent<CKeyBorad>();
		m_rKeyboard.Open();
		
		CFilterManager.Instance.Load(CFilterManager.eFILTER.PARTIAL_MATCH,false);
		CFilterManager.Instance.Load(CFilterManager.eFILTER.REGULAR_EXPRESSION,false);

	}
	
	protected override void _Update()
	{
		if(m_rKeyboard != null)
		{
			if( m_rKeyboard.IsInputChanged())
			{
				string str =  m_rKeyboard.GetInputString();
				string str_filtering = str;
				// Because this is an out argument, FilterAll's result replaces the copy assigned
				// on the line above.
				CFilterManager.Instance.FilterAll(str,out str_filtering);
				// Logs only when filtering changed the text.
				if(str != str_filtering){
					Debug.Log(str_filtering);
				}

				GameObject.Find("Label").GetComponent<UILabel>().text = str_filtering;
			}

			if( m_rKeyboard.IsInputEnd())
			{
				// Only the reference is cleared; from here on _Update skips all keyboard polling.
				m_rKeyboard = null;
			}
		}
	}
}
