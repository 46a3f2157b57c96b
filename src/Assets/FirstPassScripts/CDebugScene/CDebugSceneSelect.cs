/*
 * A debug scene whose per-frame logic handles only the Escape key. In the scene-selection state,
 * Escape returns to title selection; in the title-selection state, Escape does nothing. _Start and
 * _OnGUI have empty bodies.
 */
using UnityEngine;

/// <summary>
/// 開発用指定シーン実行
/// </summary>
public class CDebugSceneSelect : CSceneBase
{
	/// <summary>
	/// デバッグ用更新状態
	/// </summary>
	private enum eDEBUG_UPDATE_STATE
	{
		SELECT_TITLE,
		SELECT_SCENE,
		INPUT_PID
	}
	
	private const int BUTTON_LIMIT = 9;
	
	[SerializeField]
	private string[] m_DebugSelectSceneNameList = new string[]{};  		// 直接呼ぶシーン名リスト
	[SerializeField]
	private string[] m_DebugSelectTitleNameList = new string[]{};  	// シーン名リスト（対称シーンのタイトル）

	[SerializeField]
	private CGlobalConfig.eSERVER_MODE[] m_DebugSelectServerModeList = new CGlobalConfig.eSERVER_MODE[]{};  //サーバーモードリスト
	
	private int m_Page;
	private eDEBUG_UPDATE_STATE m_update_state;
	
	private string m_game;
	private int m_pid;
	private int m_v1pid;
	
	/// <summary>
	/// CSceneBase override
	/// </summary>
	protected override void _Start()
	{
	}
	
	/// <summary>
	/// CSceneBase virtual
	/// </summary>
	protected override void _Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// INPUT_PID has no case here, so Escape leaves that state unchanged.
			switch(m_update_state)
			{
			case eDEBUG_UPDATE_STATE.SELECT_TITLE:  // ここから抜けれない
				
				break;
				
			case eDEBUG_UPDATE_STATE.SELECT_SCENE:
				m_update_state = eDEBUG_UPDATE_STATE.SELECT_TITLE;
				break;
			}
		}
	}
	
	protected override void _OnGUI() 
	{
		
	}
}
