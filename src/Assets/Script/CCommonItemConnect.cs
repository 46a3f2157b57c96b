/*
 * Returns the CNumber on the object at the item enum's index in m_ItemList, or logs and returns
 * null when that index is past the end.
 */
using UnityEngine;

//  get split number image number.
public class CCommonItemConnect : MonoBehaviour {

    [SerializeField]
    GameObject[] m_ItemList = null;

    //  get item
    public CNumber GetItem(CCommonItem.eITEM _item)
    {
        int item = (int)_item;

        if (m_ItemList.Length <= item)
        {
            Debug.LogWarning("index over");
            return null;
        }

        return m_ItemList[(int)_item].GetComponent<CNumber>();
    }
}
