using UnityEngine;

/**
 * アドベンチャー (シナリオ再生) シーン
 * playADV / レジュームで渡されたキーでシナリオのスクリプトを CScriptParser に再生させ、終わったら元のシーンに戻る
 */
public class CSceneAdventure : CSceneBase
{
	public static bool prologue;	//序章 (終了時に PASS も送る)
	public static bool mainStory;	//キャラクターのストーリー (中断ボタンあり)

	private const string PROLOGUE_KEY = "prologescenario";
	private const string SCRIPT_NAME = "script";

	private CScriptParser m_Parser;
	private bool m_LoadFlg;		//起動時のレジュームから

	protected override void _Start()
	{
		string game_key = (string)m_csmanager.getNextSceneData("GAME_KEY") ?? CGlobalConfig.GameKey;
		string character_key = (string)m_csmanager.getNextSceneData("CHARACTER_KEY");
		string scenario_key = (string)m_csmanager.getNextSceneData("SCENARIO_KEY");
		string target_key = (string)m_csmanager.getNextSceneData("TARGET_KEY");
		object load = m_csmanager.getNextSceneData("LoadFlg");
		m_LoadFlg = load != null && (bool)load;
		m_csmanager.clearSceneData("LoadFlg");
		//ショップ等から戻ってきた
		m_csmanager.clearSceneData("TAB_DISP_OFF");

		prologue = target_key != null && target_key.StartsWith(PROLOGUE_KEY);
		mainStory = !prologue && !string.IsNullOrEmpty(character_key);

		CLive2DManager_ADV.Instance.Init();
		CTimeManager.Instance.SetEnterAdvTime();

		//スクリプト : scenario/<game_key>/<scenario_key>/script.txt (header.json と同じ場所)
		m_Parser = GetComponent<CScriptParser>();
		m_Parser.SetCharacterKey(character_key);
		m_Parser.LoadScript(game_key + "/" + scenario_key + "/" + SCRIPT_NAME, target_key, scenario_key);
		m_Parser.SaveSubRevision();
	}

	protected override void _Update()
	{
		if (m_Parser.GetEnable())
		{
			return;
		}
		//再生終了 : 来たシーンに戻る (起動時のレジュームならタイトルへ)
		if (m_LoadFlg)
		{
			m_csmanager.NextSceneFadeAnime("Title", 0.17f, false, true);
		}
		else
		{
			m_csmanager.BackScene(0.17f);
		}
	}
}
