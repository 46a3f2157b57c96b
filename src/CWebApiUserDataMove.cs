/*
 * Passes the completion of a player-data web request on to up to three listeners: a room delegate,
 * a wallet delegate and the delegate carried on the request's own send data. Before notifying
 * them, it checks whether the resource_list folder holds any files and gives that flag to each
 * listener. The room and wallet delegates are single slots, and their setters replace them.
 */
using UnityEngine;


/// <summary>
/// WebAPI プレイヤー情報用の移動クラス
/// </summary>
public class CWebApiUserDataMove : MonoBehaviour
{
	CWebApiUserDataDelegate	m_delegate_room;
	CWebApiUserDataDelegate	m_delegate_wallet;
	void Start()
	{

	}
	void Update()
	{

	}
	public void CallDelegateComplete(int _error_code, CWebApi.CSendData _send_data)
	{
		//--------------------
		// Delegateがあったら処理
		//--------------------
		bool resource_exist = false;
		// A null or empty file list leaves resource_exist false.
		string[] data = CFileManager.GetFiles(CFileManager.GetPath("resource_list",false));
		//素材がない場合にInitGameだけはResListをdlする
		if(data!=null && data.Length >0) resource_exist = true;
		//v1.41
		CWaitAnime.waitEnd();

		//旧部屋
		if(m_delegate_room != null)
		{
			// Listeners run in a fixed order: room, then wallet, then the request's own delegate.
			// Each one receives the same error code, send data and resource flag, and the wait
			// animation has already ended before any of them runs.
			m_delegate_room.Complete(_error_code ,_send_data, resource_exist);
		}
		//財布
		if(m_delegate_wallet != null)
		{
			m_delegate_wallet.Complete(_error_code, _send_data, resource_exist);
		}
		//受け取ったデータ側
		if(_send_data.m_delegate!=null)
		{
			// _send_data must not be null, because its delegate field is read here.
			_send_data.m_delegate.Complete(_error_code, _send_data, resource_exist);
		}
	}
	// =========================================================================
	/**
	 * @brief 旧部屋
	 *
	 */
	// =========================================================================
	public void SetDelegateRoom(CWebApiUserDataDelegate _delegate)
	{
		// Overwrites any earlier room delegate; passing null stops room notifications.
		m_delegate_room = _delegate;
	}
	// =========================================================================
	/**
	 * @brief レタッチ用
	 *
	 */
	// =========================================================================
	public CWebApiUserDataDelegate GetDelegateRoom()
	{
		return m_delegate_room;
	}
	// =========================================================================
	/**
	 * @brief♂財布
	 *
	 */
	// =========================================================================
	public void SetDelegateWallet(CWebApiUserDataDelegate _delegate)
	{
		// Overwrites any earlier wallet delegate; passing null stops wallet notifications.
		m_delegate_wallet = _delegate;
	}
	// =========================================================================
	/**
	 * @brief レタッチ用
	 *
	 */
	// =========================================================================
	public CWebApiUserDataDelegate GetDelegateWallet()
	{
		return m_delegate_wallet;
	}
}
