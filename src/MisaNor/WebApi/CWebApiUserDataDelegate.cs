/**
 * WebAPI 応答の受け取り先
 */
public interface CWebApiUserDataDelegate
{
	void Complete(int _error_code, CWebApi.CSendData _data, bool _download_flag);
}
