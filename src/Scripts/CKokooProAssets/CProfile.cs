using System.Collections;

/**
 * プレイヤーの名前 (player.name/header.json)
 */
public static class CProfile
{
	// 名
	public static string GetFirstName()
	{
		return GetName("first_name");
	}

	// 姓
	public static string GetFamilyName()
	{
		return GetName("second_name");
	}

	private static string GetName(string _key)
	{
		Hashtable data = CObjectLoad.PlayerName();
		if (data == null || data[_key] == null)
		{
			return string.Empty;
		}
		return data[_key].ToString();
	}
}
