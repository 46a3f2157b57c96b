using System.Collections;

/**
 * プレイヤーアイテムのグループ別テーブル (player.item/<GROUP>.json)
 * { item_key : { player_item_type, item_key, inc_date, count, know } }
 * CWebApiUserData がサーバーから来た player.item をまとめて保存し、CAvatarManager が読む
 */
public static class CAvatarDataObject
{
	public static void AvatarDataSave(Hashtable _table, string _path)
	{
		CFileManager.SaveObject(_path, CJson.getString(_table));
	}

	//  無ければ null
	public static Hashtable AvatarDataLoad(string _path)
	{
		return CObjectLoad.LoadJson(_path, false);
	}

	//  アイテム1つの情報を最新にする
	public static void AvatarDataUpdate(Hashtable _item, string _type, string _key, string _date, int _count, int _know)
	{
		Hashtable data = new Hashtable();
		data["player_item_type"] = _type;
		data["item_key"] = _key;
		data["inc_date"] = _date;
		data["count"] = _count;
		data["know"] = _know;
		_item[_key] = data;
	}
}
