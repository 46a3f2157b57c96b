using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * アバター (着せ替えアイテム) 管理
 * 所持: player.item/AVATAR.json (CWebApiUserData が保存)、装備: player.equip_item/<カテゴリ>/header.json、
 * アイテム情報: item/<key>/header.json (ダウンロード)、新着バッジ: player.item/badge_flag.json
 */
public class CAvatarManager
{
	private static CAvatarManager instance;
	public static CAvatarManager Instance { get { if (instance == null) instance = new CAvatarManager(); return instance; } }

	//  カテゴリ (player_item_type)。並びは CButtonCloset.eAVATER_CATEGORY と同じ
	public string[] AVATAR_TYPE_NAME = { "HAIR", "FACE", "TOPS", "ONEP", "BOTTOMS", "SHOES", "ACCE1", "ACCE2", "ACCE3", "ROOM", "ORNA" };
	public int m_max_closet;

	private const string ITEM_JSON = "player.item/AVATAR.json";
	private const string BADGE_FILE = "player.item/badge_flag.json";
	private const string EQUIP_TYPE = "player.equip_item";

	private List<CAvatar>[] m_TypeAvatars;
	private string[] m_EquipKey;
	private bool m_bUpdateBadge = false;   //  サーバーから新しいバッジ状態が来た

	private CAvatarManager()
	{
		m_TypeAvatars = new List<CAvatar>[AVATAR_TYPE_NAME.Length];
		for (int i = 0; i < m_TypeAvatars.Length; i++)
		{
			m_TypeAvatars[i] = new List<CAvatar>();
		}
		m_EquipKey = new string[AVATAR_TYPE_NAME.Length];
	}

	//  引き継ぎで別のプレイヤーになったとき、前のプレイヤーのアバター情報を消す
	public void DeleteAvatarJson()
	{
		DeleteObject(ITEM_JSON);
		DeleteObject(BADGE_FILE);
		for (int i = 0; i < AVATAR_TYPE_NAME.Length; i++)
		{
			DeleteObject(CObjectLoad.GetPath(EQUIP_TYPE, i.ToString()));
			m_TypeAvatars[i].Clear();
			m_EquipKey[i] = null;
		}
		CWebApiUserData.Instance.ClearItemDataTable();
	}

	//  所持しているのにアイテム情報 (item/<key>/header.json) が無いキー。空なら揃っている
	public string[] CheckLoadAvatarJson()
	{
		List<string> list = new List<string>();
		foreach (Hashtable item in GetHaveItems())
		{
			string key = (string)item["item_key"];
			if (CFileManager.Exists("item/" + key + "/header.json") == false)
			{
				list.Add(key);
			}
		}
		return list.ToArray();
	}

	//  所持アバターをカテゴリ別に読む (新着は know)
	public void LoadItemJson()
	{
		foreach (List<CAvatar> list in m_TypeAvatars)
		{
			list.Clear();
		}
		foreach (Hashtable item in GetHaveItems())
		{
			int category = System.Array.IndexOf(AVATAR_TYPE_NAME, (string)item["player_item_type"]);
			string key = (string)item["item_key"];
			m_TypeAvatars[category].Add(new CAvatar(key, key == m_EquipKey[category], (int)item["know"] != 0, (int)item["count"]));
		}
	}

	//  カテゴリごとの装備を読む (item_key が空なら装備なし)
	public void LoadEquipAvatarJson()
	{
		for (int i = 0; i < AVATAR_TYPE_NAME.Length; i++)
		{
			Hashtable data = CObjectLoad.LoadJson(CObjectLoad.GetPath(EQUIP_TYPE, i.ToString()), false);
			string key = data != null ? data["item_key"] as string : null;
			m_EquipKey[i] = string.IsNullOrEmpty(key) ? null : key;

			foreach (CAvatar avatar in m_TypeAvatars[i])
			{
				avatar.SetEquip(avatar.m_key_name == m_EquipKey[i]);
			}
		}
	}

	//  保存した新着フラグを反映する。サーバーからバッジ状態が来ていたらそちらを保存し直す
	public void LoadBadgeFlagFile()
	{
		Hashtable file = CObjectLoad.LoadJson(BADGE_FILE, false);
		if (m_bUpdateBadge || file == null)
		{
			SaveBadgeFlagFile();
			m_bUpdateBadge = false;
			return;
		}
		foreach (List<CAvatar> list in m_TypeAvatars)
		{
			foreach (CAvatar avatar in list)
			{
				if (file.ContainsKey(avatar.m_key_name))
				{
					avatar.SetNew((int)file[avatar.m_key_name] != 0);
				}
			}
		}
	}

	//  新着フラグを保存する (サーバーのバッジ削除が済んでから)
	public void SaveBadgeFlagFile()
	{
		Hashtable file = new Hashtable();
		foreach (List<CAvatar> list in m_TypeAvatars)
		{
			foreach (CAvatar avatar in list)
			{
				file[avatar.m_key_name] = avatar.m_new_get ? 1 : 0;
			}
		}
		CFileManager.SaveObject(BADGE_FILE, CJson.getString(file));
	}

	public void SetUpdateBadgeFlg(bool _flag)
	{
		m_bUpdateBadge = _flag;
	}

	//  クローゼットの大きさ (ウォレットの closet_size)
	public void SetMaxClosetValue(int _value)
	{
		m_max_closet = _value;
	}

	//  装備中のキー、無ければ null
	public string GetEquipAvatarKey(int _category)
	{
		return m_EquipKey[_category];
	}

	//  装備中のアバター、無ければ null
	public CAvatar GetEquipInfo(int _category)
	{
		foreach (CAvatar avatar in m_TypeAvatars[_category])
		{
			if (avatar.m_equip)
			{
				return avatar;
			}
		}
		return null;
	}

	public CAvatar[] GetTypeAvatars(int _category)
	{
		return m_TypeAvatars[_category].ToArray();
	}

	//  所持数
	public int GetHaveAvatarCount()
	{
		int count = 0;
		foreach (List<CAvatar> list in m_TypeAvatars)
		{
			foreach (CAvatar avatar in list)
			{
				count += avatar.m_count;
			}
		}
		return count;
	}

	//  新着かどうか。一度表示したら既読になる
	public bool GetNewFlag(string _key)
	{
		foreach (List<CAvatar> list in m_TypeAvatars)
		{
			foreach (CAvatar avatar in list)
			{
				if (avatar.m_key_name == _key)
				{
					bool flag = avatar.m_new_get;
					avatar.SetNew(false);
					return flag;
				}
			}
		}
		return false;
	}

	//  所持しているアバター (player.item/AVATAR.json の数が 1 以上のもの)、入手順
	private List<Hashtable> GetHaveItems()
	{
		List<Hashtable> list = new List<Hashtable>();
		Hashtable table = CAvatarDataObject.AvatarDataLoad(ITEM_JSON);
		if (table != null)
		{
			foreach (DictionaryEntry pair in table)
			{
				Hashtable item = (Hashtable)pair.Value;
				if ((int)item["count"] > 0 && System.Array.IndexOf(AVATAR_TYPE_NAME, item["player_item_type"] as string) >= 0)
				{
					list.Add(item);
				}
			}
		}
		list.Sort((a, b) => {
			int diff = string.CompareOrdinal(a["inc_date"] as string, b["inc_date"] as string);
			return diff != 0 ? diff : string.CompareOrdinal((string)a["item_key"], (string)b["item_key"]);
		});
		return list;
	}

	private static void DeleteObject(string _path)
	{
		CFileManager.DeleteExe(CFileManager.GetPath(_path, CFileManager.TYPE_PATH.TYPE_OBJECT));
	}
}
