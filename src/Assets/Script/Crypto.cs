using System.IO;
using System.Security.Cryptography;
using System.Text;

/**
 * 保存ファイルの暗号化
 * CGlobalConfig の AES キー・IV で暗号化し、先頭に暗号化済みの印 (ヘッダー) を付ける
 */
public static class Crypto
{
	private static readonly byte[] HEADER = Encoding.ASCII.GetBytes("DSYENC01");

	private static RijndaelManaged CreateAes()
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.UTF8.GetBytes(CGlobalConfig.AesKey);
		aes.IV = Encoding.UTF8.GetBytes(CGlobalConfig.AesIV);
		return aes;
	}

	// 暗号化してヘッダーを付ける
	public static byte[] EnCryptAddHeder(byte[] _data)
	{
		using (RijndaelManaged aes = CreateAes())
		using (ICryptoTransform enc = aes.CreateEncryptor())
		{
			byte[] body = enc.TransformFinalBlock(_data, 0, _data.Length);
			byte[] ret = new byte[HEADER.Length + body.Length];
			System.Buffer.BlockCopy(HEADER, 0, ret, 0, HEADER.Length);
			System.Buffer.BlockCopy(body, 0, ret, HEADER.Length, body.Length);
			return ret;
		}
	}

	// ヘッダーがあれば復号する。無ければ暗号化されていないのでそのまま返す
	public static byte[] DecryptAddHeder(byte[] _data)
	{
		if (!IsCrypted(_data))
		{
			return _data;
		}
		using (RijndaelManaged aes = CreateAes())
		using (ICryptoTransform dec = aes.CreateDecryptor())
		{
			return dec.TransformFinalBlock(_data, HEADER.Length, _data.Length - HEADER.Length);
		}
	}

	private static bool IsCrypted(byte[] _data)
	{
		if (_data == null || _data.Length < HEADER.Length)
		{
			return false;
		}
		for (int i = 0; i < HEADER.Length; i++)
		{
			if (_data[i] != HEADER[i]) return false;
		}
		return true;
	}

	// 暗号化ファイルを復号した "<名前>_d<拡張子>" を作り、そのファイルのパスを返す (使い終わったら呼び出し側が消すので file:// は付けない)
	public static string DecFileCreate(string _path, string _ext)
	{
		string path = _path;
		if (path.StartsWith("file://"))
		{
			path = path.Substring("file://".Length);
		}
		string name = path.EndsWith(_ext) ? path.Substring(0, path.Length - _ext.Length) : path;
		string dec_path = name + "_d" + _ext;
		if (File.Exists(path))
		{
			File.WriteAllBytes(dec_path, DecryptAddHeder(File.ReadAllBytes(path)));
		}
		else
		{
			CDebugInfo.FileError(path);
		}
		return dec_path;
	}
}
