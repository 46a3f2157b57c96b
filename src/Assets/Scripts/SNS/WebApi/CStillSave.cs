using System.Collections;
using System.IO;
using UnityEngine;

/**
 * スチル画像を端末のアルバムに保存する
 * URL の画像を取ってきて保存し、結果をポップアップで知らせる
 */
public class CStillSave : MonoBehaviour
{
	// 保存先 (端末のアルバム)
	private const string ALBUM_FOLDER = "album";

	private static CStillSave instance = null;
	public static CStillSave Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("CStillSave").AddComponent<CStillSave>();
			}
			return instance;
		}
	}

	public void StillSaveURL(string _url)
	{
		StartCoroutine(SaveCoroutine(_url));
	}

	private IEnumerator SaveCoroutine(string _url)
	{
		WWW www = new WWW(_url);
		yield return www;

		string message = "スチルを保存しました。";
		if (string.IsNullOrEmpty(www.error))
		{
			string folder = Application.persistentDataPath + "/" + ALBUM_FOLDER;
			Directory.CreateDirectory(folder);
			string name = Path.GetFileName(_url.Split('?')[0]);
			File.WriteAllBytes(folder + "/" + name, www.bytes);
			Debug.Log("StillSave : " + folder + "/" + name);
		}
		else
		{
			message = "スチルの保存に失敗しました。";
		}

		GameObject popup_object = new GameObject("Popup");
		CPopup popup = popup_object.AddComponent<CPopup>();
		popup.CreatePopup(CPopup.eWINDOW_TYPE.NORMAL, CPopup.eTITLE_TYPE.stillsave, CPopup.WINDOW_HEIGHT_SMALL, message, CPopup.eBUTTON_TYPE.close, CPopup.eBUTTON_TYPE.none);
	}
}
