using UnityEngine;

/**
 * ソフトウェアキーボード (TouchScreenKeyboard) の入力を受け取る
 * Prefab/KeyboardObject に付いている
 */
public class CKeyBorad : MonoBehaviour
{
	private TouchScreenKeyboard m_Keyboard = null;
	private string m_LastText = string.Empty;

	// キーボードを開く
	public void Open()
	{
		m_LastText = string.Empty;
		m_Keyboard = TouchScreenKeyboard.Open(m_LastText, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
	}

	// 前回取得してから入力が変わったか
	public bool IsInputChanged()
	{
		return m_Keyboard != null && m_Keyboard.text != m_LastText;
	}

	// 入力中の文字列
	public string GetInputString()
	{
		if (m_Keyboard == null)
		{
			return m_LastText;
		}
		m_LastText = m_Keyboard.text;
		return m_LastText;
	}

	// 入力が終わった (完了・キャンセル)
	public bool IsInputEnd()
	{
		return m_Keyboard == null || m_Keyboard.done || m_Keyboard.wasCanceled;
	}
}
