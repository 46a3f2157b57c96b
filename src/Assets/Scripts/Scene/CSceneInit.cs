/*
 * Boots the app and hands off to the first real scene. Start is a coroutine that additively loads
 * six helper scenes one at a time in a fixed order, waiting for each before the next. The
 * SceneManager scene comes first, because the CSceneManager it holds is needed to register this
 * scene and the fade object from the FadeAnime scene. Start then applies the saved options, turns
 * on the black label, initialises add-ons, requests the common sounds and calls ChangeUpdateState.
 * _Update waits for those sounds, then picks the next scene from the saved data: adventure resume,
 * rules or opening movie.
 */
using System.Collections;
using UnityEngine;

public class CSceneInit : CSceneBase
{
	private enum UPDATE_STATE
	{
		SOUND_LOADWAIT = 0,
		NEXT_SCENE = 1,
	}

	/// <summary>
	/// Its default value is 0, which is SOUND_LOADWAIT, so _Update waits for sounds even before
	/// Start assigns this field.
	/// </summary>
	private UPDATE_STATE m_update_state;

	[SerializeField]
	private UITexture m_LogoTexture;


	private void Awake()
	{
	}

	private IEnumerator Start()
	{
		// The yield of one frame gives the additive load time to take effect before isLoadingLevel
		// is polled; the same pattern follows every load below.
		Application.LoadLevelAdditive("SceneManager");
		yield return null;
		while(Application.isLoadingLevel) yield return 0;
		
		// This object must exist once the SceneManager scene has loaded; if Find returns null,
		// GetComponent throws and Start stops here.
		var manager = GameObject.Find("SceneManagerObject");
		m_csmanager = manager.GetComponent<CSceneManager>();
		m_csmanager.SetNowScene(this);

		Application.LoadLevelAdditive("FadeAnime");
		yield return null;
		while (Application.isLoadingLevel) yield return 0;
		
		// Must run after the FadeAnime scene has finished loading, or FadeObject is not found.
		m_csmanager.SetFadeAnime(GameObject.Find("FadeObject").GetComponent<CFadeAnime>());
		
		Application.LoadLevelAdditive("SoundManager");
		yield return null;
		while(Application.isLoadingLevel) yield return 0;
		
		Application.LoadLevelAdditive("MovieManager");
		yield return null;
		while(Application.isLoadingLevel) yield return 0;
		
		Application.LoadLevelAdditive("CommonMenu");
		yield return null;
		while(Application.isLoadingLevel) yield return 0;
		
		Application.LoadLevelAdditive("GlobalConfig");
		yield return null;
		while(Application.isLoadingLevel) yield return 0;

		// プレイ時間計測[ParTyTrack - パテトラック]
		CPartyTrack.Start ();

		// 旧リソースの削除
		COldResourceDelete.CheckFirstBoot();

		//環境設定読み込み 音周りの初期化
		COption.LoadSetting();

		// The stored option values are divided by 100, so a saved BGM volume of 80 is passed as
		// 0.8f.
		CSoundManager.SetVolumeBGM( COption.GetBGMVol() / 100.0f);
		CSoundManager.SetVolumeSE( COption.GetSEVol() / 100.0f);
		CSoundManager.SetVolumeVOICE( COption.GetVoiceVol() / 100.0f);
		
		//ブラックラベル初期化
		CBlackLabel.Instance.DispOn();
		
		//アドオン取得
		CAddOn.Instance.Init();
		
		//効果音・BGMロード
		m_update_state = UPDATE_STATE.SOUND_LOADWAIT;
		// These only request loading; _Update checks completion with the matching LoadCheck calls.
		CSoundManager.LoadCommonSE(CSoundManager.CommonSeOK);
		CSoundManager.LoadCommonSE(CSoundManager.CommonSeCancel);
		CSoundManager.LoadCommonBGM(CSoundManager.CommonBgmMain);

		//ローカルのリソースリビジョンデータを読む込む
		CDownloadList.ResourceRevisionDataLoad();

		//バックアップ除外フラグを立てる
		CFileManager.SetNoBackupFlag();

		//更新ステートを登録する
		ChangeUpdateState();
	}
	
	protected override void _Update()
	{
		switch(m_update_state)
		{
		case UPDATE_STATE.SOUND_LOADWAIT:
			// All three sounds must report loaded. Until then the state stays SOUND_LOADWAIT and
			// is checked again on the next update.
			if (CSoundManager.LoadCheckCommonSE(CSoundManager.CommonSeOK) &&
			    CSoundManager.LoadCheckCommonSE(CSoundManager.CommonSeCancel) &&
			    CSoundManager.LoadCheckCommonBGM(CSoundManager.CommonBgmMain)
			    )
			{
				m_update_state = UPDATE_STATE.NEXT_SCENE;
			}
			break;
		case UPDATE_STATE.NEXT_SCENE:
			Debug.Log(gameObject.name + "Update");
			// With no manager the state stays NEXT_SCENE and the check repeats on each update.
			if(m_csmanager != null)
			{
				//データがなかったら規約
				//あったらOPMovieに飛ぶ
				int pid = CSaveLoadManager.LoadInt("pid", false);
				// Saved adventure backup data is checked first, so it wins over the player id
				// check below and is handed to ResumeConfirm through the scene data.
				System.Collections.Hashtable ht = CAdventureSaveLoadManager.load("BACKUP", false);
				//アドベンチャー中断データ
				if(ht != null){
					m_csmanager.setSceneData("ADV_RESUME_DATA",ht);
					m_csmanager.NextSceneFadeAnime("ResumeConfirm");
				} else if(pid == CSaveLoadManager.GetErrorCode() || pid == 0){
					m_csmanager.NextSceneFadeAnime("Rule");
				} else {
					m_csmanager.NextSceneFadeAnime("OPMovie");
				}
			}
			break;
		}
	}
}
