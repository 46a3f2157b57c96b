/*
 * Keeps the assigned UI root across scene loads, then destroys its own object.
 */
using UnityEngine;

public class CSceneUnderMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject m_UIRoot;

    private void Start()
    {
        DontDestroyOnLoad(m_UIRoot);

        // 自身を削除.
        Destroy(this.gameObject);
    }
}
