/**
 * デバッグ表示用ラベル
 */
public class UILabelDebug : UILabel
{
}
