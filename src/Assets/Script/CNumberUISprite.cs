/*
 * Draws each character by setting the child's UISprite name to m_SpriteName followed by the
 * character. Commas, plus and minus signs use the configured suffixes m_Comma, m_Puls and m_Minus
 * instead of the raw symbol, so the atlas needs one sprite per digit and per symbol under that
 * prefix.
 */
using UnityEngine;

//  数字をUISprite割り当てで使う
//  UISpriteのUSE_NAMEは"数字_X"のサフィックスを含めて付ける
public class CNumberUISprite : CNumber {

    const char COMMA = ',';
    const char PLUS = '+';
    const char MINUS = '-';

    [SerializeField]
    string m_SpriteName = string.Empty;

    [SerializeField]
    string m_Comma = string.Empty;          //  カンマの文字列指定

    [SerializeField]
    string m_Puls = string.Empty;           //  プラスの文字列指定

    [SerializeField]
    string m_Minus = string.Empty;          //  マイナスの文字列指定
    

    //  数字と「,」キモ+-記号を入れていくよ
    protected override void SetData(Transform _t, char _value)
    {
        string value = _value.ToString();

        //  カンマはあらかじめ記号を入れておく
        switch (_value)
        {
            case COMMA:
                value = m_Comma;
                break;
            case PLUS:
                value = m_Puls;
                break;
            case MINUS:
                value = m_Minus;
                break;
        }
        _t.GetComponent<UISprite>().spriteName = m_SpriteName + value;
    }
}
