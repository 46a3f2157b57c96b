/*
 * Requests a fade to m_SceneName through the scene manager on the object named SceneObject, after
 * playing the enter sound.
 */
using UnityEngine;

public class CSceneChange : MonoBehaviour
{
	public string m_SceneName;
	public CSoundPlay m_Sound;

	public virtual void SceneChange()
	{
		// Each check returns without a transition when there is no SceneObject, a component is
		// missing, the scene is the same, the scene is not in UPDATE state, or CWebApi.CheckMove
		// returns true.
		GameObject sceneObject = GameObject.Find("SceneObject");

		if (sceneObject != null)
		{
			CSceneBase scenebase = sceneObject.GetComponent<CSceneBase>();

			if (scenebase == null)
			{
				Debug.LogError("noting SceneObject");
				return;
			}

			if (scenebase.m_csmanager == null)
			{
				Debug.LogError("noting SceneManager");
				return;
			}

			// 同じシーンなら何もしない
			if (m_SceneName == scenebase.m_csmanager.GetSceneName())
			{
				return;
			}

			// 処理 to Updateへの遷移待ち
			if (scenebase.GetState() != CSceneBase.eSCENE_STATE.UPDATE)
			{
				Debug.Log("Not Update " + scenebase.GetState());
				return;
			}

			// 処理待ち
			if (CWebApi.Instance.CheckMove())
			{
				return;
			}

			// SE
			if (m_Sound != null)
			{
				m_Sound.PlayEnter();
			}

			// 次のシーンへ
			scenebase.m_csmanager.NextSceneFadeAnime(m_SceneName, 0.17f, false, false, string.Empty);
		}
	}
}
