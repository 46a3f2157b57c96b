using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Webページ(unity:)・API結果から来るコマンド文字列の解析と、実行待ちコマンドの保持
/// 形式 : name(引数,引数,...)  引数は コマンド / {a,b,...} / null / 文字列(%エスケープのまま)
/// </summary>
public class CURLScheme
{
	// ラベルの無いコマンドは引数全体をこのキーで持つ
	public const string NO_LABEL = "NO_LABEL";

	public enum eCOMMAND_TYPE
	{
		no,
		sceneChange, mailCall, pushItemListCall, popUpCall, popUpCommand, executionAPI, playScenario, playADV,
		accessBrowser, accessStore, buyAddon, buyCheck, closetOpen, inputform, itemDetailCall, playCompoundAnimation,
		playMovie, playSerialAnimation, playVoice, shopDetailCall, stillSave, webScene,
	}

	public enum ePARAMETER_TYPE
	{
		p_title, p_tutorial, p_mypage, p_myroom, p_myroom_closet, p_quest, p_quest_capsule, p_vmail, p_vmail_box, p_help,
		p_event, p_shop, p_collection, p_shortage_currency, p_item_list, p_message_speed_setting, p_volume_setting,
		p_opening_movie, p_infomation, p_privacy_policy, p_capsule, p_capsule_rate, p_capsule_count, p_character_select,
		p_character_story, p_character_room, p_character_present, p_character_rendezvous, p_character_replay,
		p_character_love_detail,
	}

	public class CData
	{
		public eCOMMAND_TYPE m_command_type;
		public ePARAMETER_TYPE m_parameter_type;
		public Hashtable m_ht;
		public int m_id;
	}

	// 引数のラベル(並び順)。sceneChange・popUpCall は第1引数が種類(p_～)で、続く引数は種類ごと
	// ここに無いコマンドは NO_LABEL、"{"+コマンド名 は {～} の中身
	private static readonly Dictionary<string, string> m_labels = new Dictionary<string, string>
	{
		{ "p_capsule",					"CAPSULE_KEY" },
		{ "p_character_select",			"GAME_KEY" },
		{ "p_character_room",			"GAME_KEY,CHARACTER_KEY" },
		{ "p_character_story",			"GAME_KEY,CHARACTER_KEY" },
		{ "p_character_rendezvous",		"GAME_KEY,CHARACTER_KEY" },
		{ "p_character_present",		"GAME_KEY,CHARACTER_KEY" },
		{ "p_character_love_detail",	"GAME_KEY,CHARACTER_KEY" },
		{ "p_character_replay",			"GAME_KEY,CHARACTER_KEY" },
		{ "p_quest",					"GAME_KEY,CHARACTER_KEY,QUEST_KEY" },
		{ "p_event",					"GAME_KEY,CHARACTER_KEY,STORY_KEY" },
		{ "p_shop",						"CATEGORY_NAME" },
		{ "p_collection",				"CATEGORY_NAME" },
		{ "p_shortage_currency",		"SHORTAGE_CATEGEORY_KEY" },
		{ "p_quest_capsule",			"TITLE,GAME_KEY,CHARACTER_KEY,QUEST_KEY,CAPSULE_KEY" },
		{ "p_capsule_rate",				"CAPSULE_KEY" },
		{ "p_capsule_count",			"CAPSULE_KEY" },
		{ "mailCall",					"MAIL_ID" },
		{ "playADV",					"GAME_KEY,CHARACTER_KEY,SCENARIO_KEY,TARGET_KEY" },
		{ "accessBrowser",				"URL,COMMAND" },
		{ "buyAddon",					"ANDROID_ADDON_ID,JEWEL_SET_ID" },
		{ "buyCheck",					"SHOP_SET_ID,NAME,SHOP_TYPE,PRICE,COUNT" },
		{ "popUpCommand",				"BUTTON_TYPE,TITLE,TEXT,YES_COMMAND,NO_COMMAND" },
		{ "webScene",					"TYPE,TITLE,URL,TAB,STACK_DELETE" },
		{ "playCompoundAnimation",		"ANIMATION_KEY,COMMAND" },
		{ "{playCompoundAnimation",		"EFFECT_KEY,COUNT,ITEM_KEY" },
		{ "playSerialAnimation",		"COMMAND" },
		{ "{playSerialAnimation",		"ITEM_KEY,COUNT,EFFECT_KEY,ANIMATION_KEY" },
		{ "itemDetailCall",				"ITEM_KEY,TITLE" },
		{ "shopDetailCall",				"TITLE,ITEM_KEY,SET_ID" },
		{ "inputform",					"ACTION,NUM1,NUM2,TYPE,URL" },
		{ "playMovie",					"" },
		{ "closetOpen",					"" },
	};
	// 数値で持つラベル
	private static readonly string[] m_int_labels = { "STACK_DELETE", "MAIL_ID", "NUM1", "NUM2", "COUNT" };
	// コマンドで持つラベル
	private static readonly string[] m_command_labels = { "COMMAND", "YES_COMMAND", "NO_COMMAND" };

	private CData m_data = null;	// 実行待ちのコマンド
	private int m_count = 0;		// 解析したコマンドの通し番号

	private static CURLScheme instance;
	public static CURLScheme Instance { get { if (instance == null) instance = new CURLScheme(); return instance; } }

	// コマンド文字列を解析して実行待ちにする(nullでクリア)
	public void SetData( string _data )
	{
		m_data = GetData( _data );
	}

	// 解析済みのコマンドを実行待ちにする
	public void SetDataNo( CData _data )
	{
		m_data = _data;
	}

	// 実行待ちのコマンド(無ければnull)
	public CData GetData()
	{
		return m_data;
	}

	// コマンド文字列の解析(コマンドでなければnull)
	public CData GetData( string _data )
	{
		if( _data == null )
		{
			return null;
		}
		string text = _data.Trim();
		if( text.StartsWith("unity:") )
		{
			text = text.Substring(6);
		}
		int open = text.IndexOf('(');
		if( open <= 0 || !text.EndsWith(")") )
		{
			return null;
		}
		string name = text.Substring(0, open);
		if( name == "no" || !System.Enum.IsDefined(typeof(eCOMMAND_TYPE), name) )
		{
			return null;
		}

		CData data = new CData();
		data.m_command_type = (eCOMMAND_TYPE)System.Enum.Parse(typeof(eCOMMAND_TYPE), name);
		data.m_ht = new Hashtable();
		data.m_id = ++m_count;

		string inner = text.Substring(open + 1, text.Length - open - 2);
		List<string> args = Split(inner);
		string key = name;
		bool sub_type = (data.m_command_type == eCOMMAND_TYPE.sceneChange || data.m_command_type == eCOMMAND_TYPE.popUpCall);
		if( sub_type )
		{
			if( args.Count == 0 || !System.Enum.IsDefined(typeof(ePARAMETER_TYPE), "p_" + args[0]) )
			{
				return null;
			}
			key = "p_" + args[0];
			data.m_parameter_type = (ePARAMETER_TYPE)System.Enum.Parse(typeof(ePARAMETER_TYPE), key);
			args.RemoveAt(0);
		}

		string labels;
		if( !m_labels.TryGetValue(key, out labels) )
		{
			if( !sub_type )
			{
				data.m_ht[NO_LABEL] = inner;
				return data;
			}
			labels = string.Empty;
		}
		if( data.m_command_type == eCOMMAND_TYPE.sceneChange )
		{
			labels += ",STACK_DELETE";
		}

		string[] label = labels.Split(new char[]{ ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		int n = 0;
		ArrayList groups = null;
		string group_labels;
		foreach( string arg in args )
		{
			if( arg.StartsWith("{") && arg.EndsWith("}") && m_labels.TryGetValue("{" + name, out group_labels) )
			{
				// {～}はラベル付きのHashtableにして "ArrayList" に並べる
				string[] group_label = group_labels.Split(',');
				List<string> items = Split(arg.Substring(1, arg.Length - 2));
				Hashtable group = new Hashtable();
				for( int i = 0; i < items.Count && i < group_label.Length; i++ )
				{
					group[group_label[i]] = Value(items[i]);
				}
				if( groups == null )
				{
					groups = new ArrayList();
					data.m_ht["ArrayList"] = groups;
					if( group.ContainsKey("ANIMATION_KEY") ) data.m_ht["ANIMATION_KEY"] = group["ANIMATION_KEY"];	// 連続再生は先頭のアニメーション
				}
				groups.Add(group);
			}
			else if( n < label.Length )
			{
				string l = label[n++];
				string v = Value(arg);
				if( v == null )
				{
					data.m_ht[l] = null;
				}
				else if( System.Array.IndexOf(m_command_labels, l) >= 0 )
				{
					data.m_ht[l] = GetData(v);
				}
				else if( System.Array.IndexOf(m_int_labels, l) >= 0 )
				{
					int num = 0;
					int.TryParse(v, out num);
					data.m_ht[l] = num;
				}
				else
				{
					data.m_ht[l] = v;
				}
			}
		}
		return data;
	}

	// 外側の , で分ける( ()・{} の中は分けない)
	private static List<string> Split( string _text )
	{
		List<string> list = new List<string>();
		int depth = 0;
		int start = 0;
		for( int i = 0; i < _text.Length; i++ )
		{
			char c = _text[i];
			if( c == '(' || c == '{' )
			{
				depth++;
			}
			else if( c == ')' || c == '}' )
			{
				depth--;
			}
			else if( c == ',' && depth == 0 )
			{
				list.Add(_text.Substring(start, i - start).Trim());
				start = i + 1;
			}
		}
		if( _text.Trim().Length > 0 )
		{
			list.Add(_text.Substring(start).Trim());
		}
		return list;
	}

	// null はnull、"～" は中身
	private static string Value( string _arg )
	{
		if( _arg == "null" )
		{
			return null;
		}
		return _arg.Trim('"');
	}
}
