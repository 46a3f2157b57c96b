using System.Collections;
using UnityEngine;

// SKELETON (wip): signatures only, filled by issue 6.
public class CAdventureSaveLoadManager
{
	public struct stSaveDataFormat
	{
		public string character_key, scenario_key, target_key, disp_name, command_text, command_ng, command_quake,
			command_window_view, command_fadein, command_fadeout;
		public int index, sub_revision;
		public ArrayList command_bg, command_bgm, command_chara, command_live2d, command_image, command_still,
			command_number, command_album, command_vmail, history_name, history_text;
		public void alloc() { throw Todo(); }
	}

	private static System.Exception Todo() { return new System.NotImplementedException("CAdventureSaveLoadManager (issue 6)"); }

	public static void save(ref stSaveDataFormat _data, string _path) { throw Todo(); }
	public static Hashtable load(string _path, bool _flag) { throw Todo(); }
	public static void deleteSaveData(string _path) { throw Todo(); }
	public static void DeleteAllSaveData() { throw Todo(); }
	public static bool checkSavedata() { throw Todo(); }
	public static bool checkSavedata(string _character_key, string _scenario_key) { throw Todo(); }
	public static bool IsRevisionCheck(string _header_path, string _target) { throw Todo(); }
	public static bool GetSubrevision(string _header_path, ref int _subrevision) { throw Todo(); }
}
