/*
 * Text file helpers. Read and Write use paths under Application.dataPath, while ReadMultiLine
 * loads a Resources TextAsset and splits it into lines.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class CTextReader : MonoBehaviour
{
	public static string Read(string _Path)
	{
		string textData = null;

		FileInfo fileinfo = new FileInfo(Application.dataPath + "/" + _Path);
		StreamReader sr = new StreamReader(fileinfo.OpenRead());
		while (sr.Peek() != -1)
		{
		
			// Lines are joined without separators, and an empty file returns null.
			textData += sr.ReadLine();
		}
		sr.Close();

		return textData;
	}

	public static string[] ReadMultiLine(string _Path)
	{
		TextAsset textAsset = Resources.Load( _Path ) as TextAsset;

		// パターンの配列
		List<string> stringList = new List<string>();

		StringReader sr = new StringReader( textAsset.text );

		while (sr.Peek() > -1)
		{
			string tmp = sr.ReadLine();
			stringList.Add(tmp);
		}
		sr.Close();

		return stringList.ToArray();
	}

	public static void Write(string _Path, string _Text)
	{
		FileInfo fileinfo = new FileInfo(Application.dataPath + "/" + _Path);
		// AppendText creates the file if needed, and the text is added as a new line at the end.
		StreamWriter sw = fileinfo.AppendText();

		sw.WriteLine(_Text);
		sw.Flush();

		sw.Close();
	}

}
