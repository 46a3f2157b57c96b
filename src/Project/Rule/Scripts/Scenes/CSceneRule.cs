/*
 * Rule and agreement scene that shows the agreement page in a web view and, on first use,
 * registers the device with the server before normal command handling. The flow is: FADE_WAIT
 * waits for load and the fade delay, then REGIST_START_CHECK waits for a command from the page. If
 * no saved pid exists, REGIST and INIT_GAME API calls are chained through Complete, with API_WAIT
 * idling in between. The path ends in URL_COMMAND_ACTION, which unlocks the web view and runs the
 * base CommandAction. Complete is the CWebApiUserDataDelegate callback that moves the state
 * forward.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// デフォルトシーン制御
/// 
/// </summary>
public class CSceneRule : CSceneBase, CWebApiUserDataDelegate
{
	/// <summary>
	/// Page passed to MakeURL together with the registration post data.
	/// </summary>
	[SerializeField]
    private string	AgreementURL = string.Empty;

	// インフォメーション画面の表示範囲
	private const float VIEW_SIZE_LEFT   = 0.0f;		// 左端
	/// <summary>
	/// All four view bounds are zero; the left and right edges come from DisplayMarginSide in
	/// InitWebView instead.
	/// </summary>
	private const float VIEW_SIZE_RIGHT  = 0.0f;		// 右端
	private const float VIEW_SIZE_TOP    = 0.0f;		// 上端
	private const float VIEW_SIZE_BUTTOM = 0.0f;		// 下端
	
	private string	m_Url		= null;

	private int		m_fade_wait_count;

	/// <summary>
	/// シーンの更新ステート
	/// </summary>
	private enum eSCENERULU_UPDATE_STATE{
		/// <summary>
		/// UUID_WAIT and API_WAIT do nothing in _Update; only external callbacks move the state out
		/// of them.
		/// </summary>
		UUID_WAIT,
		FADE_WAIT,
		REGIST_START_CHECK,
		INIT_GAME_START,
		API_WAIT,
		URL_COMMAND_ACTION,
	}

	private eSCENERULU_UPDATE_STATE m_UpdateState;

	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void _Start() {
		// The state is set before InitWebView, so FadeWait is the first thing _Update runs.
		m_UpdateState = eSCENERULU_UPDATE_STATE.FADE_WAIT;

		//2 Initの前処理
		InitWebView();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void _Update(){
		switch( m_UpdateState ) {
		case eSCENERULU_UPDATE_STATE.UUID_WAIT:
			break;

		case eSCENERULU_UPDATE_STATE.FADE_WAIT:
			FadeWait();
			break;

		case eSCENERULU_UPDATE_STATE.REGIST_START_CHECK:
			RegistStartCheck();
			break;

		case eSCENERULU_UPDATE_STATE.INIT_GAME_START:
			// InitGameによるuid更新を受けた
			InitGame();
			// InitGame is called once, and the state moves straight to API_WAIT so the call is not
			// repeated next frame.
			m_UpdateState = eSCENERULU_UPDATE_STATE.API_WAIT;
			break;

		case eSCENERULU_UPDATE_STATE.API_WAIT:
			break;

		case eSCENERULU_UPDATE_STATE.URL_COMMAND_ACTION:
			CommandAction();

			break;
		}
	}

	/// <summary>
	/// 破棄メソッド
	/// </summary>
	protected override void _delete() {

	}

	// WebViewの初期化
	private void InitWebView() {

		// API通信用にデータを作る
		CWebApiPostData api_post_data	= new CWebApiPostData();
		// The same registration hashtable feeds both the URL and the web view's data.
		Hashtable data_hash				= api_post_data.GetPostDataHashRegist();

		// WebViewのアドレスを作る
        m_Url = CWebViewMakeURL.Instance.MakeURL(AgreementURL, data_hash);

		// WebViewを作る
		CWebView.Instance.Create( m_Url , CGlobalConfig.DisplayMarginSide, VIEW_SIZE_TOP, CGlobalConfig.DisplayMarginSide, VIEW_SIZE_BUTTOM, true, data_hash );
	}

	/// <summary>
	/// フェード処理
	/// </summary>
	private void FadeWait() {
		// WebViewができたら
		if( CWebView.Instance.CheckOnLoad() ) {
			// 1 秒ちょっと待って
			var wait_time = (float)m_fade_wait_count / CGlobalConfig.FrameRate;

			// After WebViewSceneFadeWaitTime seconds from load, e.g. 40 frames at 30 fps is 1.33
			// s; the fade here has no header or footer type.
			if( CGlobalConfig.WebViewSceneFadeWaitTime < wait_time ) {
				// Fade開始（画面をパッと明るくする）
				m_UpdateState = eSCENERULU_UPDATE_STATE.REGIST_START_CHECK;

				m_FadeAnimeObj.StartFadeInAnime( CGlobalConfig.FadeTime );
			}
			else {
				m_fade_wait_count += 1;
			}
		}
	}

	/// <summary>
	/// スタートチェック処理
	/// </summary>
	private void RegistStartCheck() {
	
		// NativeからのコマンドActionが来るまで待つ
		if( CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no ) {
		
			// uuidの登録が必要かチェック
			var pid = CSaveLoadManager.LoadInt( "pid" );
			// A pid equal to the save manager's error code, or zero, means registration has not
			// happened, so REGIST is sent.
			if( pid == CSaveLoadManager.GetErrorCode() || pid == 0 )
			{
				// Uuid認証
				Regist();
				m_UpdateState = eSCENERULU_UPDATE_STATE.API_WAIT;
				// The wait animation stays up across both API calls and is ended only when
				// INIT_GAME completes.
				CWaitAnime.waitStart();
			}
			else {
				// A device that is already registered skips the API calls.
				m_UpdateState = eSCENERULU_UPDATE_STATE.URL_COMMAND_ACTION;
				CWaitAnime.waitEnd();

            
				// Webviewロック解除
				CWebView.Instance.IsCommandLock = false;
			}
		}
	}

	/// <summary>
	/// UUID認証処理
	/// </summary>
	private void Regist() {
	
			// The result comes back through Complete with type REGIST.
			CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.REGIST );
	}

	/// <summary>
	/// ゲームデータ初期化
	/// </summary>
	private void InitGame() {
			CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.INIT_GAME );
	}

	/// <summary>
	/// 処理完了delegate
	/// </summary>
	/// <param name="_error_code">処理のエラーコード</param>
	/// <param name="_send_data">送信データ</param>
	public void Complete( int _error_code, CWebApi.CSendData _send_data, bool _download_flag ) {
		// 1 基本データ読み込み
		Hashtable obj_data = null;

		// The JSON text is parsed only when the response has text.
		if( _send_data.m_text != null ) {
			obj_data = CJsonmap.getData( _send_data.m_text );
		}

		//２、エラーの確認
		if( _error_code == 0 ) {
			switch( _send_data.m_type ) {
			case CWebApiUrl.eTYPE.REGIST:		// Uuidの認証
				// REGIST success leads to INIT_GAME on the next _Update, through INIT_GAME_START.
				m_UpdateState = eSCENERULU_UPDATE_STATE.INIT_GAME_START;
				break;

			case CWebApiUrl.eTYPE.INIT_GAME:		// ゲームデータの初期化
				m_UpdateState = eSCENERULU_UPDATE_STATE.URL_COMMAND_ACTION;
				CWaitAnime.waitEnd();

				// Webviewロック解除
				CWebView.Instance.IsCommandLock = false;
				break;
			}
		}
	}

	/// <summary>
	/// UUIDが取得できたら呼んでもらうメソッド（SceneManager側で呼ぶ）
	/// </summary>
	/// <param name="uuid"></param>
	private void OnUUIDReceived( string uuid ) {
		// UUIDを保存
		CSaveLoadManager.Save( "uuid", uuid );

		// StartAPIを呼ぶ
		Regist();
	}

	/// <summary>
	/// 初回起動時は起動チェックした後にUUIDが取得できる
	/// （InitGame通信が必要）
	/// </summary>
	/// <param name="uuid"></param>
	private void OnUUIDReceived_Init( string uuid ) {
		// UUIDを保存
		CSaveLoadManager.Save( "uuid", uuid );

		// m_fade_wait_count is not reset here, so the count carries over from any earlier wait.
		m_UpdateState = eSCENERULU_UPDATE_STATE.FADE_WAIT;

		// WebViewの初期化を呼ぶ
		InitWebView();
	}
}
