/*
 * Plays the opening movie and then leaves for Title or Loading. _Start turns off the black label,
 * keeps the screen awake, registers this scene as the download delegate and queues a fade-in.
 * _Update fades in, counts down a few frames and starts the full-screen movie. OnApplicationPause
 * treats the app coming back from pause as the end of the movie. NextScene restores the black
 * label and sleep, then goes to Loading if temporary downloads remain, otherwise to Title.
 * finish() saves the refresh and update counts and clears the download state once the download
 * manager reports completion.
 */
using UnityEngine;

public class CSceneOPMovie : CSceneBase , CDownloadDelegate
{
	private const int WAIT_FLAME = 10;

	private enum ROUTINE_NO
	{
		MOVIE_START_WAIT,	
		MOVIE_FINISH_WAIT,
		MOVIE_FINISH,
		FADE_START,
	};

	//表示するムービーのテクスチャ
	[SerializeField]
	private UITexture m_movieTexture;
	//動画の音源
	[SerializeField]
	private string m_Sound_path;
	
	//動画のムービーデータのパス
	[SerializeField]
	private string m_Movie_path;

	private int m_WaitFlame;
	private ROUTINE_NO m_Routine;


	private void Awake()
	{
	}

	protected override void _Start()
	{
		//ブラックラベルオフ
		CBlackLabel.Instance.DispOff();

		m_WaitFlame = WAIT_FLAME;

		// DLマネージャへ登録
		CDownloadManager.Instance.setDownloadDelegate = this;

		// スリープスタート
		CScreen.SetNeverSleep();

		m_Routine = ROUTINE_NO.FADE_START;
	}
	
	protected override void _Update()
	{
		switch(m_Routine)
		{
		case ROUTINE_NO.FADE_START:
			m_FadeAnimeObj.StartFadeInAnime(CGlobalConfig.FadeTime);
			m_Routine = ROUTINE_NO.MOVIE_START_WAIT;
			break;

		case ROUTINE_NO.MOVIE_START_WAIT:
			// The counter starts at 10 and is decremented before the test, so the movie starts on
			// the 11th update in this state.
			m_WaitFlame--;
			if(m_WaitFlame < 0)
			{
				m_WaitFlame = WAIT_FLAME;
				// Nothing in _Update leaves MOVIE_FINISH_WAIT; only OnApplicationPause moves on
				// from it.
				Handheld.PlayFullScreenMovie ("OP.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
				m_Routine = ROUTINE_NO.MOVIE_FINISH_WAIT;
			}
			break;
			
		case ROUTINE_NO.MOVIE_FINISH_WAIT:
			break;
			
		case ROUTINE_NO.MOVIE_FINISH:
			NextScene();
			break;
		}
	}

	//ダウンロード進行
	public void Advance( float ans ){
		Debug.Log("Advance = " + ans);
	}
	
	//ダウンロード完了
	public void Complete(CDownloadPack w){}

	public void finish(int code){
		// All cleanup is skipped unless the download manager reports that it is complete.
		if( CDownloadManager.Instance.isComplete() ){
			//リフレッシュ回数の保存
			if(m_csmanager.getNextSceneData("REFRESH_COUNT") != null){
				// The value is cast to int and saved, then cleared from the scene data so it is
				// not saved again.
				CSaveLoadManager.Save("refresh_count",(int)m_csmanager.getNextSceneData("REFRESH_COUNT"));
				m_csmanager.clearSceneData("REFRESH_COUNT");
			}
			//アップデート回数の保存
			if(m_csmanager.getNextSceneData("UPDATE_COUNT") != null){
				CSaveLoadManager.Save("update_count",(int)m_csmanager.getNextSceneData("UPDATE_COUNT"));
				m_csmanager.clearSceneData("UPDATE_COUNT");
			}
			//インクリメンタルフラグを折る。
			CDownloadManager.Instance.Slow_DLFlg = false;
			//マイファイル以外の一時ファイル削除
			CDownloadManager.Instance.DeleteTmpList();
			//マイファイルの変更を破棄
			CDownloadManager.Instance.clear();
			CWaitAnime.waitEnd();
		}
    }
	
	private void NextScene()
	{
		//ブラックラベルオン
		CBlackLabel.Instance.DispOn();

		// スリープ終了
		CScreen.EndNeverSleep();

		//ダウンロード残りチェック
		if(CDownloadManager.Instance.DownloadTmpCheck())
		{
			// Tells the Loading scene that downloads were left unfinished.
			m_csmanager.setSceneData("NotDownLoadComplete",(object)true);
			m_csmanager.NextSceneFadeAnime("Loading");
		}
		else
		{
			m_csmanager.NextSceneFadeAnime("Title");
		}
	}

	//バックグラウンドから戻ったらムービー終了とみなす
	void OnApplicationPause(bool pauseStatus)
	{
		// Reacts only to resuming (pauseStatus false) and only while waiting for the movie, so a
		// pause during the start countdown is ignored.
		if(!pauseStatus)
		{
			if(m_Routine == ROUTINE_NO.MOVIE_FINISH_WAIT)
			{
				m_Routine = ROUTINE_NO.MOVIE_FINISH;
			}
		}
	}
}
