using UnityEngine;

// SKELETON (wip): signatures only, filled by issue 8.
public class CAvatarManager
{
	private static CAvatarManager instance;
	public static CAvatarManager Instance { get { if (instance == null) instance = new CAvatarManager(); return instance; } }
	private static System.Exception Todo() { return new System.NotImplementedException("CAvatarManager (issue 8)"); }

	public string[] AVATAR_TYPE_NAME = new string[0];
	public int m_max_closet;

	public void DeleteAvatarJson() { throw Todo(); }
	public string[] CheckLoadAvatarJson() { throw Todo(); }
	public void LoadItemJson() { throw Todo(); }
	public void LoadEquipAvatarJson() { throw Todo(); }
	public void LoadBadgeFlagFile() { throw Todo(); }
	public void SaveBadgeFlagFile() { throw Todo(); }
	public void SetUpdateBadgeFlg(bool _flag) { throw Todo(); }
	public void SetMaxClosetValue(int _value) { throw Todo(); }
	public string GetEquipAvatarKey(int _category) { throw Todo(); }
	public CAvatar GetEquipInfo(int _category) { throw Todo(); }
	public CAvatar[] GetTypeAvatars(int _category) { throw Todo(); }
	public int GetHaveAvatarCount() { throw Todo(); }
	public bool GetNewFlag(string _key) { throw Todo(); }
}
