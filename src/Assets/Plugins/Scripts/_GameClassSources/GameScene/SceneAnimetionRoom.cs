/*
 * Plays an animation from data handed over by the previous scene. On the first _Update, PhaseInit
 * reads the "KEY_ANIMETION_DATA" entry, or builds a table from the editor-set m_DebugAnimation,
 * and calls m_Animation.Setup. The fade-in then starts and the phase moves to UPDATE. Each later
 * frame waits for both the animation and CMovieManager to finish. EndAnimetion then either runs
 * the "COMMAND" stored in the same handover data through CWebApiCommand or goes back a scene.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections;

//-----------------------------------------------------------
//MYルーム（シーン）
//-----------------------------------------------------------
public class CSceneAnimetionRoom: CSceneBase
{
	enum ePHASE
	{
		INIT,
		UPDATE,
	}

	[SerializeField]
	private CAnimation m_Animation;
	
	//エディタ用
	[SerializeField]
	private string m_DebugAnimation = null;


	private ePHASE m_Phase = ePHASE.INIT;
	public CSceneAnimetionRoom() {}

	
	//-----------------------------------
	//初期化
	protected override void _Start()
	{
		Debug.LogF("CSceneAnimetionRoom:Start");
		m_Phase = ePHASE.INIT;
	}
	
	//-----------------------------------
	//更新
	protected override void _Update()
	{
		switch( m_Phase )
		{
		// Runs once. The fade-in starts and the phase switches to UPDATE even when PhaseInit
		// returned early after calling BackScene.
		case ePHASE.INIT:
			{
				PhaseInit();
				m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime,
						                     	m_csmanager.FadeHeaderType,
				                      			m_csmanager.FadeFooterType,
				                     			 0f,0f);
				
				m_Phase = ePHASE.UPDATE;
				Debug.LogF("CSceneAnimetionRoom:_Update(ePHASE.INIT)");
			}
			break;
		case ePHASE.UPDATE:
			{
				PhaseUpdate();
			}	
			break;
		}
	}

	private void PhaseInit()
	{
		// 管理画面 -> WebView
		CURLScheme.CData nextdata = (CURLScheme.CData)m_csmanager.getNextSceneData("KEY_ANIMETION_DATA");
	
		// 処理
		Hashtable data = null;
		// Without handover data, a non-null m_DebugAnimation builds a table shaped like real data:
		// ANIMATION_KEY plus an ArrayList holding one entry with EFFECT_KEY. Otherwise the scene
		// goes back after 0.2 without calling Setup.
		if( nextdata == null || nextdata.m_ht == null)
		{
			if( m_DebugAnimation != null )
			{
				Debug.LogWarning("use Debug Animation");
				Hashtable debug_data1 = new Hashtable();
				debug_data1.Add("EFFECT_KEY",m_DebugAnimation);
				ArrayList debug_arr1 = new ArrayList();
				debug_arr1.Add(debug_data1);


				data = new Hashtable();
				data.Add("ANIMATION_KEY",m_DebugAnimation);
				data.Add("ArrayList",debug_arr1);
			}
			else
			{
				Debug.LogWarning("noting animation data");
				m_csmanager.BackScene(0.2f);
				return;
			}
		}
		else
		{
			data = nextdata.m_ht;
		}
		
		string key = "ANIMATION_KEY";
		// If ANIMATION_KEY is absent, Setup is not called.
		if( data.ContainsKey(key) )
		{
			string animation_key = (string)data[key];
			
			
			// 繰り返しは１つのアニメーションにつき１つ
			ArrayList data_arr = (ArrayList)data["ArrayList"];
			
			string effect_key =null;
			string item_key =null;
			int count = 0;
			
			
			if( data_arr == null )
			{
				m_csmanager.BackScene(0.2f);
				Debug.LogWarning("Animation Data noting");
				return;
			}
			else
			{
				// Each element must be a Hashtable. Every entry overwrites effect_key, item_key
				// and count, so Setup gets the last entry's values. A missing or non-numeric COUNT
				// makes TryParse set count to 0, and an empty list leaves both keys null and count
				// 0.
				foreach( Hashtable _ht in data_arr )
				{
					effect_key = _ht.ContainsKey("EFFECT_KEY")? (string)_ht["EFFECT_KEY"]: null;
					item_key = _ht.ContainsKey("ITEM_KEY")? (string)_ht["ITEM_KEY"]: null;
					
					string count_str = _ht.ContainsKey("COUNT")? (string)_ht["COUNT"]: null;
					Debug.Log("[" + count_str + "]");
					int.TryParse( count_str , out count);
					
				}
			}
			
			m_Animation.Setup(animation_key,count,item_key,effect_key);
		}
		
	}

	//-----------------------------------
	private void PhaseUpdate()
	{
		// The phase is not changed here, so this check repeats on each later frame in UPDATE.
		if( m_Animation.IsEnd() && CMovieManager.IsFinished() )
		{
			EndAnimetion();
		}
	}


	//-----------------------------------
	private void EndAnimetion()
	{
		Debug.LogF("CSceneAnimetionRoom:EndAnimetion");
		// Re-reads the handover entry instead of using PhaseInit's table. When the debug fallback
		// was used this is null, so the scene goes back.
		CURLScheme.CData nextdata = (CURLScheme.CData)m_csmanager.getNextSceneData("KEY_ANIMETION_DATA");
		if( nextdata == null || nextdata.m_ht == null)
		{
			Debug.Log("# data : null");
			m_csmanager.BackScene(0.2f);
			return;
		}

			
	
		// A present, non-null COMMAND is cast to CURLScheme.CData and run. A missing or null one
		// goes back after 0.2.
		if( nextdata.m_ht.ContainsKey("COMMAND") )
		{
			if( nextdata.m_ht["COMMAND"] == null )
			{
				Debug.Log("# Command : null");
				m_csmanager.BackScene(0.2f);
			}
			else
			{
				CWebApiCommand.Instance.SetCommand((CURLScheme.CData)nextdata.m_ht["COMMAND"]);
				CWebApiCommand.Instance.CommandAction();
			}
			
		}
		else
		{
			Debug.Log("# Command : not found");
			m_csmanager.BackScene(0.2f);
		}	
	}
	

}
