/*
 * Maps each web API request kind to its server path and builds request URLs from it. The eTYPE
 * enum and the API_ADDRESS array are parallel, so an enum value's integer is the array index of
 * its path. GetURLApi turns a kind into the configured API base plus that path, and GetType
 * searches the array in reverse to turn a path back into a kind. Base addresses are read from
 * CGlobalConfig on every access.
 */
using UnityEngine;

/// <summary>
/// WEBAPI URL
/// </summary>
public class CWebApiUrl {
	/// <summary>
	/// Values are positional: adding, removing or reordering a member needs the same change at the
	/// same position in API_ADDRESS, or every later kind resolves to the wrong path.
	/// </summary>
	public enum eTYPE
	{
		/// <summary>
		/// NO pairs with the first API_ADDRESS entry and is what GetType returns when no path
		/// matches.
		/// </summary>
		NO = 0,
		
		REGIST,
		CHECK_REVISION,
		INIT_PLAYER,
		SET_PLAYER_NAME,
		SELECT_START_AVATOR,
		INIT_GAME,
		INIT_LOAD_FINISH,
		BUY_SHOP_SET,
		PLAY_SCENARIO,
		FINISH_SCENARIO,
		SET_SCENARIO_PASS,
		ENTER_CHARACTER_ROOM,
		PRESENT_ITEM,
		EQUIP_AVATOR_ITEM,
		GET_AVATOR_IMAGE,
		SET_ALBUM_STILL_FLAG,
		SET_ALBUM_VOICE_FLAG,
		USE_ITEM,
		SALE_ITEM,
		BUY_CAPSULE,
		/// <summary>
		/// Pairing is by position only, so this kind is sent to methods/buy_set_jewel rather than a
		/// path spelled like its name.
		/// </summary>
		SEND_RECEIPT_JEWEL,
		GET_PRODUCTID_LIST,
		CREATE_TAKEOVER_KEY,
		CANCEL_TAKEOVER,
		EXECUTE_TAKEOVER,
		SEND_VMAIL,
		DELETE_VMAIL,
		OPEN_VMAIL,
		GET_LOVE_DETAIL_INFO,
		GET_ALL_PLAYER_DATA,
		GET_QUEST_STATUS,
		FAVORITES_ADD,
		FAVORITES_CANCEL,
		FRIEND_REQUEST_REGISTER,
		FRIEND_REQUEST_CANCEL,
		FRIEND_REQUEST_AGREE,
		FRIEND_REQUESTDENY,
		FOOTPRINT,
		FRIEND_DEL,
		PLAYERINFO_SET,
		LOGIN_BONUS,
		FORCING_ADV,
		GET_PLAYER_BATCH_STATUS,
		DELETE_AVATAR_BATCH,
		RESTORE_ALL_DATA,
		COIN_ADD,
		JEWEL_ADD,
		ITEM_ADD,
		EVENT_POINT_ADD,
		ACCEPTANCE_GET,
		ACCEPTANCE_DEL,
		GET_ITEM_LIST,
		REFRESH_ITEM_LIST,
		EQUIP_AVATAR,
		INFORMATION_LIST,
		
		REREGIST,
		
		//※この中に定義
	};
	//=============================================================================
	/**
	 * WebAP移行アドレス
	 */
	//-----------------------------------------------------------------------------
	static public string[] API_ADDRESS	=
		{
		"dummy_792549067",
		
		"regist",
		"methods/check_revision",
		"methods/init_player",
		"methods/set_player_name",
		"methods/select_start_avator",
		"methods/init_game",
		"methods/init_load_finish",
		"methods/buy_shop_set",
		"methods/play_scenario",
		"methods/finish_scenario",
		"methods/set_scenario_pass",
		"methods/enter_character_room",
		"methods/present_item",
		"methods/equip_avator_item",
		"methods/get_avator_image",
		"methods/set_album_still_flag",
		"methods/set_album_voice_flag",
		"methods/use_item",
		"methods/sale_item",
		"methods/buy_capsule",
		"methods/buy_set_jewel",
		"methods/get_productid_list",
		"methods/create_takeover_key",
		"methods/cancel_takeover",
		"methods/execute_takeover",
		"methods/send_vmail",
		"methods/delete_vmail",
		"methods/open_vmail",
		"methods/get_love_detail_info",
		"methods/get_all_player_data",
		"methods/get_quest_status",
		"methods/favorites_add",
		"methods/favorites_cancel",
		"methods/request_register",
		"methods/request_cancel",
		"methods/request_agree",
		"methods/request_deny",
		"methods/footprint",
		"methods/friend_del",
		"methods/playerinfo_set",
		"methods/login_info",
		"methods/forcing_adv",
		"methods/get_player_batch_status",
		"methods/delete_avatar_batch",
		"methods/restore_all_data",
		"methods/coin_add",
		"methods/jewel_add",
		"methods/item_add",
		"methods/event_point_add",
		"methods/acceptance_get",
		"methods/acceptance_del",
		"methods/get_item_list",
		"methods/refresh_item_list",
		"methods/equip_avatar",
		"methods/information_list",
		
		
		
		"reregist",
		
		//※ここを編集
	};

	static public string url_web
	{
		get { return CGlobalConfig.UrlWeb; }
	}
	static public string url_api
	{
		get { return CGlobalConfig.UrlApi; }
	}

	//---------------------------------------------
	// PreDev切り替え
	//---------------------------------------------
	static public void setAppName_web(string appname)
	{
	}
	static public void setAppName_api(string appname)
	{
	}
	//-----------------------------------------------------------------------------
	/**
	 * URL取得
	 */
	//-----------------------------------------------------------------------------
	public string GetURLApi(eTYPE _type)
	{
		// The path is appended directly to url_api with no separator added, so for INIT_GAME the
		// result is url_api followed by methods/init_game; a value outside the array's range
		// throws IndexOutOfRangeException.
		return url_api + API_ADDRESS[(int)_type];
	}
	//-----------------------------------------------------------------------------
	/**
	 * タイプ取得
	 */
	//-----------------------------------------------------------------------------
	public eTYPE GetType(string _url)
	{
		// Linear search for an exact match, so it expects a relative path such as
		// methods/init_game, not a full URL with the base prepended.
		for( int i=0; i<API_ADDRESS.Length; i++ )
		{
			if( API_ADDRESS[i] == _url )
			{
				return (eTYPE)i;
			}
		}
		
		// Unmatched input, including null, falls back to NO.
		return eTYPE.NO;
	}
}
