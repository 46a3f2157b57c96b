/*
 * Inverts every bit of each UTF-8 byte, in place in the passed array; inverting twice restores the
 * original, which is how GetDeclpherment gets the text back.
 */
using System.Text;

public  class CTextDifficulty{
	public  CTextDifficulty(){
	}
	public static byte[] GetObfuscated(string _text)
	{
		//テキストを取得
		byte[] bytes = Encoding.UTF8.GetBytes(_text);
		return GetObfuscated(bytes);
	}
	
	public static byte[] GetObfuscated(byte[] _text)
	{
		for (int i = 0; i < _text.Length;i++ )
		{
			_text[i] = (byte)~_text[i];
		}
		return _text;
	}
	public static string GetDeclpherment(byte[] _text)
	{
		//符号化状態
		GetObfuscated(_text);
		
		//正常な状態にします
		return Encoding.UTF8.GetString(_text);
	}
}
