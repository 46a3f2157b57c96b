/*
 * Lays out the text of an integer across the children of a transform, one character per child,
 * starting with the last character. It can add thousands commas, fill the value with 9s when there
 * are too few children, and centre the active children using sizes that subclasses report. Drawing
 * a character and measuring a child are left to the overridable SetData and GetSize.
 */
using UnityEngine;

public class CNumber : MonoBehaviour {

    [SerializeField]
    float m_SpriteInterval = 0.0f;  //  数字の間隔

    [SerializeField]
    bool m_bCentering = false;      //  サイズに基づいて配置を調整

    [SerializeField]
    bool m_bUseComma = false;       //  カンマを使うか？

    //  画像設定
    public void SetParam(Transform _t, int _value)
    {
        string value = _value.ToString();

        //  カンマを付けるか？
        if (m_bUseComma)
        {
            // Steps k from the end and inserts a comma before every third digit counted from the
            // right. 1234567 gets commas at k=4 and k=1 and becomes "1,234,567". For negatives end
            // is 1, so the minus sign is never split off: -1234 becomes "-1,234".
            int i = 0;
            int end = (_value < 0) ? 1 : 0;
            for (int k = value.Length; k > end; k--)
            {
                if (i != 0 && (i % 3) == 0)
                {
                    value = value.Insert(k, ",");
                }
                i++;
            }
        }

        //  格納エリアオーバーしている
        if ( value.Length > _t.childCount )
        {
            //  数値部分を「9」に置き換え
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("[0-9]");
            value = reg.Replace(value, "9");
        }

        //  後ろから順番に
        string rev = string.Empty;
        // Reversing means the first child gets the last character, which is the ones digit.
        for (int k = value.Length - 1; k >= 0; k--)
        {
            rev += value[k];
        }
        int last = rev.Length - 1;

        int index = 0;
        foreach (Transform t in _t)
        {
            // Children past the end of the string are hidden.
            if (index > last)
            {
                t.gameObject.SetActive(false);
                continue;
            }

            t.gameObject.SetActive(true);
            SetData(t, rev[index]);

            index++;
        }

        // Each active child is placed at x = -f·j + (f0/2)·(length−1), where f is that child's
        // width plus the interval and f0 is the first active child's f. For three children with f
        // = 20 this gives x = 20, 0, −20, centring the number on 0 with the ones digit on the
        // right.
        if (m_bCentering)
        {
            int j = 0;
            int length = value.Length;
            float base_length = 0.0f;
            foreach (Transform t in _t)
            {
                if (!t.gameObject.activeSelf)
                {
                    continue;
                }

                float f = m_SpriteInterval;
                Vector2 v = GetSize(t);
                f += v.x;
                if (base_length == 0.0f)
                {
                    base_length = f / 2;
                }

                float pos_x = -f * j + base_length * (length - 1);
                t.localPosition = new Vector3(pos_x, 0.0f, 0.0f);
                j++;
            }
        }
    }

    //  数字と「,」キモ+-記号を入れていくよ
    protected virtual void SetData(Transform _t, char _value)
    {
    }

    //  サイズを返す
    protected virtual Vector2 GetSize( Transform _t )
    {
        return Vector2.zero;
    }

    public virtual void SetAlpha( float _alpha )
    {
    }
}
