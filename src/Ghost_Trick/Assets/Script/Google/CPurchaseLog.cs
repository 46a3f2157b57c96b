/**
 * 課金処理のログ
 */
public static class CPurchaseLog
{
	private static System.Text.StringBuilder m_Text = new System.Text.StringBuilder();

	public static void clearText()
	{
		m_Text.Length = 0;
	}

	public static void AddLineText(string _text)
	{
		m_Text.AppendLine(_text);
		Debug.Log("PurchaseLog : " + _text);
	}
}
