/*
 * Holds one avatar item: its key, its equipped and new flags, and its count, plus display and
 * parameter data read from the item's header JSON. The constructor forwards to Set, which stores
 * the flags and then calls LoadAvatarJson to fill the other properties. The setters change only
 * the flags and the count, and DrawDebugLabel draws a one-line summary with IMGUI.
 */
using UnityEngine;
using System.Collections;

public class CAvatar
{
	public CAvatar(string _key_name, bool _equip, bool _new_get, int _count = 1)
	{
		Set(_key_name, _equip, _new_get, _count);
	}

	// 変数定義.
	[HideInInspector] public string	m_key_name		{ get; private set; }
	[HideInInspector] public bool	m_equip			{ get; private set; }
	[HideInInspector] public bool	m_new_get		{ get; private set; }
	[HideInInspector] public int	m_count			{ get; private set; }
	[HideInInspector] public string	m_name			{ get; private set; }
	[HideInInspector] public string	m_type_text		{ get; private set; }
	[HideInInspector] public int	m_sale_price	{ get; private set; }
	[HideInInspector] public string m_detail_text	{ get; private set; }
	
	// アバターjson情報.
	[HideInInspector] public int	m_avatar_type	{ get; private set; }	// アバターの種類.
	[HideInInspector] public int	m_equip_slots	{ get; private set; }	// 装備スロット.
	[HideInInspector] public int[]	m_param			{ get; private set; }	// パラメータ.

	private void Start()
	{
	}
	
	private void Update()
	{
	}

	//指定したアバター情報を設定.
	public void Set(string _key_name, bool _equip, bool _new_get, int _count = 1)
	{
		m_key_name = _key_name;
		m_equip = _equip;
		m_new_get = _new_get;
		m_count = _count;

		// By this point the flags and count are already stored, so a failed load changes only the
		// JSON-derived properties, which keep their earlier values (defaults on first
		// construction).
		if(!LoadAvatarJson(m_key_name)) {
			return;
		}
	}

	// 情報取得.
	public bool LoadAvatarJson(string _key_name)
	{
		string path = "item/" + _key_name + "/header.json";
		Hashtable data = CFileManager.LoadJson(path, true);
		if(data==null) {
			Debug.Log("### LoadJsonError : " + _key_name + " ###");
			return false;
		}

		// 情報.
		if(data.ContainsKey("type"))				{ if((string)data["type"] != "item.header") Debug.Log("# not item.header : " + _key_name); 	}
		
		// Each key is optional, and an absent key leaves its property unchanged, so reusing an
		// instance through Set can keep values from an earlier item.
		if(data.ContainsKey("title"))				{ m_name				= (string)data	["title"];			}
		if(data.ContainsKey("type_text"))			{ m_type_text			= (string)data	["type_text"];		}
		if(data.ContainsKey("sale_price"))			{ m_sale_price			= (int)data		["sale_price"];		}
		if(data.ContainsKey("detail_text"))			{ m_detail_text			= (string)data	["detail_text"];	}
		
		// アバター固有情報.
		if(data.ContainsKey("avator_type"))			{ m_avatar_type			= (int)data["avator_type"];			}
		// equip_slots arrives as a hexadecimal string, so "1A" becomes 26; a string that isn't
		// valid hex makes Convert.ToInt32 throw FormatException.
		if(data.ContainsKey("equip_slots"))			{ m_equip_slots			= System.Convert.ToInt32((string)data	["equip_slots"], 16);	}
		
		// 情報別.
		if(data.ContainsKey("avator_values"))		{
			// Each element is converted through its string form, so numeric JSON values and
			// numeric strings both parse; m_param is left as it was when the key is absent.
			ArrayList sec = (ArrayList)data["avator_values"];
			m_param = new int[sec.Count];
			for(int j = 0; j < sec.Count; j++) {
				m_param[j] = int.Parse(sec[j].ToString());
			}
		}
		
		return true;
	}

	// 所持数設定.
	public void SetCount(int _count)
	{
		m_count = _count;
	}

	// 装着.
	public void SetEquip(bool _equip)
	{
		m_equip = _equip;
	}

	// New表示.
	public void SetNew(bool _new)
	{
		m_new_get = _new;
	}

	// デバッグ出力.
	public void DrawDebugLabel(int _x, int _y)
	{
		Rect debug_area = new Rect(_x, _y, 800, 100);
		string message = string.Empty;
		// Builds a line such as "[E] key : (2) name : (￥500) type", with E when equipped and -
		// otherwise.
		message += "["+(m_equip ? "E" : "-")+"] " + m_key_name + " : ";
		message += "("+m_count+") "+m_name + " : ";
		message += "(￥" + m_sale_price + ") " + m_type_text + "\n";
		
		GUI.Label( debug_area, message);
	}
}
