/*
 * Before the base transition runs, m_SceneName is replaced with the first pair whose game_key
 * equals CGlobalConfig.GameKey. Without a match, the current name is kept.
 */
using UnityEngine;

public class CSceneChangeEx : CSceneChange
{
	[System.Serializable]
	public struct stPairScene
	{
		public string game_key;
		public string scene_name;
	}
	[SerializeField]
	private stPairScene[] m_PairScene;

	public override void SceneChange()
	{
		string key = CGlobalConfig.GameKey;

		if(m_PairScene != null)
		{
			foreach(stPairScene scene in m_PairScene)
			{
				if(key == scene.game_key)
				{
					m_SceneName = scene.scene_name;
					break;
				}
			}
		}

		base.SceneChange();
	}
}
