using UnityEngine;
using System.Collections;

// アドベンチャーの中断データ
// スロット "BACKUP" (メッセージ毎の自動保存) と キャラクターキー (中断ボタン) 毎に1ファイル
public class CAdventureSaveLoadManager
{
	public const string BACKUP = "BACKUP";

	static string foldername_ = "advtemp";
	static string file_extension = ".tmp";

	public struct stSaveDataFormat
	{
		public string character_key, scenario_key, target_key, disp_name, command_text, command_ng, command_quake,
			command_window_view, command_fadein, command_fadeout;
		public int index, sub_revision;
		public ArrayList command_bg, command_bgm, command_chara, command_live2d, command_image, command_still,
			command_number, command_album, command_vmail, history_name, history_text;

		public void alloc()
		{
			command_bg = new ArrayList();
			command_bgm = new ArrayList();
			command_chara = new ArrayList();
			command_live2d = new ArrayList();
			command_image = new ArrayList();
			command_still = new ArrayList();
			command_number = new ArrayList();
			command_album = new ArrayList();
			command_vmail = new ArrayList();
			history_name = new ArrayList();
			history_text = new ArrayList();
		}
	}

	static string GetFileName(string _path)
	{
		//nullならバックアップ
		if (string.IsNullOrEmpty(_path)) {
			_path = BACKUP;
		}
		return "f" + foldername_ + "/" + "f" + _path + file_extension;
	}

	public static void save(ref stSaveDataFormat _data, string _path)
	{
		Hashtable hash = new Hashtable();
		hash.Add("INDEX", _data.index);
		hash.Add("SUB_REVISION", _data.sub_revision);
		hash.Add("CHARACTER_KEY", _data.character_key);
		hash.Add("SCENARIO_KEY", _data.scenario_key);
		hash.Add("TARGET_KEY", _data.target_key);
		hash.Add("DISP_NAME", _data.disp_name);
		hash.Add("TEXT", _data.command_text);
		hash.Add("COMMAND_NG", _data.command_ng);
		hash.Add("COMMAND_QUAKE", _data.command_quake);
		hash.Add("COMMAND_WINDOW_VIEW", _data.command_window_view);
		hash.Add("COMMAND_FADE_OUT", _data.command_fadeout);
		hash.Add("COMMAND_FADE_IN", _data.command_fadein);
		hash.Add("COMMAND_BG", _data.command_bg);
		hash.Add("COMMAND_BGM", _data.command_bgm);
		hash.Add("COMMAND_CHARA", _data.command_chara);
		hash.Add("COMMAND_LIVE2D", _data.command_live2d);
		hash.Add("COMMAND_IMAGE", _data.command_image);
		hash.Add("COMMAND_STILL", _data.command_still);
		hash.Add("COMMAND_NUMBER", _data.command_number);
		hash.Add("COMMAND_ALBUM_FLAG", _data.command_album);
		hash.Add("COMMAND_SEND_VMAIL", _data.command_vmail);
		hash.Add("HISTORY_NAME", _data.history_name);
		hash.Add("HISTORY_TEXT", _data.history_text);

		string json = CJson.getString(hash);
		CFileManager.Save(GetFileName(_path), json, CFileManager.TYPE_PATH.TYPE_SAVEDATA, false);
	}

	//データがなければnull
	public static Hashtable load(string _path, bool _hashOffFlg)
	{
		return CFileManager.LoadJson(GetFileName(_path), CFileManager.TYPE_PATH.TYPE_SAVEDATA, false, false, _hashOffFlg);
	}

	public static void deleteSaveData(string _path)
	{
		CFileManager.DeleteExe(CFileManager.GetPath(GetFileName(_path), CFileManager.TYPE_PATH.TYPE_SAVEDATA));
	}

	//バックアップとキャラクター毎の中断データを全て削除
	public static void DeleteAllSaveData()
	{
		string folder = CFileManager.GetPath("f" + foldername_, CFileManager.TYPE_PATH.TYPE_SAVEDATA);
		string[] files = CFileManager.GetFiles(folder, string.Empty, CFileManager.TYPE_PATH.TYPE_NO);
		for (int i = 0; i < files.Length; i++) {
			CFileManager.DeleteExe(files[i]);
		}
	}

	//起動時のレジューム : バックアップがあるか
	public static bool checkSavedata()
	{
		return load(BACKUP, false) != null;
	}

	//キャラクター(なければバックアップ)にこのシナリオの中断データがあるか
	public static bool checkSavedata(string _character_key, string _scenario_key)
	{
		Hashtable hash = load(_character_key, false);
		if (hash == null) {
			return false;
		}
		return (string)hash["SCENARIO_KEY"] == _scenario_key;
	}

	//中断データのサブリビジョンがシナリオのheader.jsonと同じなら再開できる
	public static bool IsRevisionCheck(string _header_path, string _target)
	{
		Hashtable hash = load(_target, false);
		if (hash == null) {
			return false;
		}
		int subrevision = 0;
		if (!GetSubrevision(_header_path, ref subrevision)) {
			return false;
		}
		int save_subrevision = hash.ContainsKey("SUB_REVISION") ? (int)hash["SUB_REVISION"] : 0;
		return save_subrevision == subrevision;
	}

	public static bool GetSubrevision(string _header_path, ref int _subrevision)
	{
		Hashtable header = CFileManager.LoadJson(_header_path, false);
		if (header == null || !(header["sub_revision"] is int)) {
			return false;
		}
		_subrevision = (int)header["sub_revision"];
		return true;
	}
}
