using System.Collections;
using UnityEngine;

// SKELETON (wip): signatures only, filled by issue 5.
public class CURLScheme
{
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

	private static CURLScheme instance;
	public static CURLScheme Instance { get { if (instance == null) instance = new CURLScheme(); return instance; } }

	private static System.Exception Todo() { return new System.NotImplementedException("CURLScheme (issue 5)"); }

	public void SetData(string _data) { throw Todo(); }
	public void SetDataNo(CData _data) { throw Todo(); }
	public CData GetData() { throw Todo(); }
	public CData GetData(string _data) { throw Todo(); }
}
