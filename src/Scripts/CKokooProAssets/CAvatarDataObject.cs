using System.Collections;

// SKELETON (wip): signatures only, filled by issue 8.
public static class CAvatarDataObject
{
	private static System.Exception Todo() { return new System.NotImplementedException("CAvatarDataObject (issue 8)"); }
	public static void AvatarDataSave(Hashtable _table, string _path) { throw Todo(); }
	public static Hashtable AvatarDataLoad(string _path) { throw Todo(); }
	public static void AvatarDataUpdate(Hashtable _item, string _type, string _key, string _date, int _count, int _know) { throw Todo(); }
}
