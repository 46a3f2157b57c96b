using UnityEngine;
using System.Collections;

/// <summary>
/// Item sync scene that runs two API calls and then goes to MyPage. REFRESH_ITEM_LIST returns
/// objects whose "player.item" keys are sent with GET_ITEM_LIST. That response's "resource" rows
/// are checked against stored revisions, and any that need a download are saved to a temporary
/// resource list before the scene change.
/// </summary>
public class CSceneGetItemList : CSceneBase, CWebApiUserDataDelegate 
{
//初期化
	private void Awake()
	{
		// The common UI is switched on for as long as this scene exists and off when it is
		// destroyed.
		CCommonManager.Instance.SetActive(true);
	}

	private void
	OnDestroy()
	{
		CCommonManager.Instance.SetActive(false);
	}

//アイテム
	private void DownloadItemList( ArrayList _list )
	{
		Debug.Log("DownloadItemList");
		bool download_flag = false;
		foreach(Hashtable row in _list)
		{
			string type = (string)row["type"];
			if(type == "resource")
			{
				string resoucetype = (string)row["resource_type"];
				string key = (string)row["resource_key"];
				string url = (string)row["url"];
				int mode = (int)row["mode"];
				long size = (int)row["resource_size"];
				int rev = (int)row["sub_revision"];
				// A row is queued when the revision check returns any state other than NOSTATE.
				if(CDownloadList.ResourceRevisionCheck(key,rev,resoucetype)!=CDownloadList.eRVER_DATA_STATE.NOSTATE)
				{
					//ダウンロード必要ファイル
					CDownloadList.ResourceTempDataAdd(key,mode,rev,type,url,resoucetype,size);
					download_flag = true;
				}
			}
		}
		if(download_flag)
		{
			// The list file is written and the in-memory list cleared only when at least one row
			// was queued.
			CDownloadList.ResourceTempDataSave("resource_list/","getitemlist.tmp");
			CDownloadList.ResourceTempDataClear();
		}
	}

	private void SendGetItemList( ArrayList _list )
	{
		Hashtable param = new Hashtable();
		int count = 0;
		foreach(Hashtable row in _list)
		{
			string type = (string)row["type"];
			if(type == "player.item")
			{
				string item_key = (string)row["item_key"];
				// Item keys are stored under integer keys 0, 1, 2 and so on, in the order they
				// appear in the response.
				param.Add(count++,item_key);
			}
		}
		Hashtable send_param = new Hashtable();
		send_param.Add("item_key",param);
		CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.GET_ITEM_LIST, send_param );
	}

//通信
	protected override void
	_Start()
	{
		CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.REFRESH_ITEM_LIST, null );
	}

	public void
	Complete( int error_code, CWebApi.CSendData s , bool download_flag)
	{
		Hashtable root = null;
		if( error_code == 0 )
		{
			switch( s.m_type )
			{
				case CWebApiUrl.eTYPE.GET_ITEM_LIST:
				{
					root = CJsonmap.getData( s.m_text ) ;
					DownloadItemList((ArrayList)root["objects"]);
					// The scene change runs right after the resource list is saved, without
					// waiting for any download.
					m_csmanager.NextScene( "MyPage", false , string.Empty );
				}break;
				case CWebApiUrl.eTYPE.REFRESH_ITEM_LIST:
				{
					root = CJsonmap.getData( s.m_text ) ;
					SendGetItemList((ArrayList)root["objects"]);
				}break;

			}
		}
	}

}
