/*
 * Loads JSON objects for the player, characters, scenarios, quests, games and acquisitions, and
 * returns them as Hashtables. Each public method forms a header.json path with GetPath and hands
 * it to LoadJson with a flag that is passed on to CFileManager.LoadByteApp. A null result means
 * the file couldn't be read. LoadJson decodes the bytes as UTF-8 and parses the text with
 * CJsonmap.
 */
using UnityEngine;
using System.Collections;

public class CObjectLoad 
{
	// プレイヤー氏名.
	static public Hashtable PlayerName()
	{
		// 取得.
		string _path = string.Empty;
		_path = GetPath("player.name", null);
		Hashtable data = LoadJson(_path, false);
		if(data == null) return null;
		
		// コード変換.
		string _second_name_code = (string)data["second_name"];
		string _first_name_code = (string)data["first_name"];
		
		data["second_name"] = System.Text.RegularExpressions.Regex.Unescape(_second_name_code);
		data["first_name"] = System.Text.RegularExpressions.Regex.Unescape(_first_name_code);
		return data;
	}

	// プレイヤーアイテム.
	static public Hashtable PlayerItem(string _item_key)
	{
		string _path = string.Empty;
		_path = GetPath("player.item", _item_key);
		return LoadJson(_path, false);
	}

	// プレイヤーアイテムタイプ別.
	static public Hashtable PlayerItemTypeJson(string _group_name)
	{
		// This one reads <group>.json directly under player.item instead of a header.json.
		string _path = "player.item/"+ _group_name + ".json";
		return LoadJson(_path, false);
	}
	
	// プレイヤーウォレット.
	static public Hashtable PlayerWallet(string _item_key)
	{
		string _path = string.Empty;
		_path = GetPath("player.wallet", null);
		return LoadJson(_path, false);
	}
	
	// プレイヤー装備スロット情報.
	static public Hashtable PlayerEquipItem(int _no)
	{
		string _path = string.Empty;
		// The slot number becomes a directory name, so slot 3 reads
		// player.equip_item/3/header.json.
		_path = GetPath("player.equip_item", ""+_no);
		return LoadJson(_path, true);
	}

	// キャラクターアルバムスチル.
	static public Hashtable CharacterAlbumStill(string _game_key, string _character_key, string _album_still_key)
	{
		string _path = string.Empty;
		_path = GetPath("character.album_still", _game_key +"/"+ _character_key +"/"+ _album_still_key);
		return LoadJson(_path, true);
	}
	
	// キャラクターアルバムボイス.
	static public Hashtable CharacterAlbumVoice(string _game_key, string _character_key, string _album_voice_key)
	{
		string _path = string.Empty;
		_path = GetPath("character.album_voice", _game_key +"/"+ _character_key +"/"+ _album_voice_key);
		return LoadJson(_path, true);
	}

	// キャラクター自室.
	static public Hashtable CharacterRoom(string _game_key, string _character_key, string _room_background_key, string _room_live2d_key)
	{
		string _path = string.Empty;
		_path = GetPath("character.room", _game_key +"/"+ _character_key +"/"+ _room_background_key +"/"+ _room_live2d_key);
		return LoadJson(_path, true);
	}
	
	// シナリオ状態.
	static public Hashtable ScenarioStatus(string _scenario_key)
	{
		string _path = string.Empty;
		_path = GetPath("scenario.status", _scenario_key);
		return LoadJson(_path, true);
	}
	
	// シナリオ実績.
	static public Hashtable ScenarioPass(string _scenario_key, string _pass_key)
	{
		string _path = string.Empty;
		_path = GetPath("scenario.pass", _scenario_key +"/"+ _pass_key);
		return LoadJson(_path, true);
	}
	
	// プレイヤー.
	static public Hashtable PlayerVmail()
	{
		string _path = string.Empty;
		_path = GetPath("player.vmail", null);
		return LoadJson(_path, true);
	}
	
	// キャラクターステータス.
	static public Hashtable CharacterStatus(string _character_key, string _game_key)
	{
		string _path = string.Empty;
		// The game key comes before the character key in the path, the reverse of the parameter
		// order.
		_path = GetPath("character.status", _game_key+"/"+_character_key);
		return LoadJson(_path, false);
	}

	// キャラクターバナー.
	static public Hashtable CharacterBanner(string _character_key, string _game_key, string _banner_key)
	{
		string _path = string.Empty;
		_path = GetPath("character.banner", _game_key+"/"+_character_key+"/"+_banner_key);
		return LoadJson(_path, true);
	}
	
	// アイテム取得.
	static public Hashtable AcquisitionItem(string _item_key)
	{
		string _path = string.Empty;
		_path = GetPath("acquisition.item", _item_key);
		return LoadJson(_path, true);
	}
	
	// ウォレット取得.
	private Hashtable AcquisitionWallet()
	{
		string _path = string.Empty;
		_path = GetPath("acquisition.wallet", null);
		return LoadJson(_path);
	}
	
	// ゲームステータス.
	static public Hashtable GameStatus(string _game_key)
	{
		string _path = string.Empty;
		_path = GetPath("game.status", _game_key);
		return LoadJson(_path, false);
	}
	
	// クエストステータス.
	static public Hashtable QuestStatus(string _game_key, string _character_key, string _quest_key)
	{
		string _path = string.Empty;
		_path = GetPath("quest.status", _game_key +"/"+ _character_key +"/"+ _quest_key);
		return LoadJson(_path, true);
	}

	/// <summary>
	/// A null name gives &lt;type&gt;/header.json; any other name adds a segment, so
	/// GetPath("scenario.pass", "s1/p2") gives scenario.pass/s1/p2/header.json, and an empty name
	/// gives &lt;type&gt;//header.json.
	/// </summary>
	static public string GetPath(string _type, string _name)
	{
		string _path = "";
		if(_name == null) {
			_path = _type + "/header.json";
		}
		else {
			_path = _type + "/" + _name + "/header.json";
		}
		return _path;
	}
	
	/// <summary>
	/// Reads through CFileManager with the object path type; _error_return is forwarded unchanged,
	/// and a null byte result ends the load with null.
	/// </summary>
	static public Hashtable LoadJson(string _path, bool _error_return = true)
	{
		// 取得.
		byte[] _loaded_file_data = CFileManager.LoadByteApp(_path, CFileManager.TYPE_PATH.TYPE_OBJECT, _error_return);
		if(_loaded_file_data == null) {
			return null;
		}
		string _file_data_string = System.Text.Encoding.UTF8.GetString(_loaded_file_data);
		if(_file_data_string == null) {
			return null;
		}

		Hashtable data = CJsonmap.getData(_file_data_string);
		return data;
	}
}
