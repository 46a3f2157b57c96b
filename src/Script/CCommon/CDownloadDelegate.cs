/**
 * ダウンロードの進行・完了の受け取り先
 */
public interface CDownloadDelegate
{
	void Advance(float _ans);
	void Complete(CDownloadPack _pack);
	void finish(int _code);
}
