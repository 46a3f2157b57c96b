/**
 * シナリオ用ラベル
 * メッセージウィンドウ(CMessageWindow)が文字送りに使う
 */
public class UILabelExt : UILabel
{
}
