using System.Collections.Generic;
using UnityEngine;

// SKELETON (wip): signatures only, filled by issue 7.
public class GoogleIABEventListener : MonoBehaviour
{
	public enum IAB_SPSTATE { OK, READY, RETRY, INIT_START, INIT_SUCCESS, SETUP_FAIL, UNSUPPORTED, IABH_INIT_ERROR, IAB_NO_INITIALIZE }
	public enum Status_Type { PURCHASE_OK, PURCHASE_FAILED, RESTORE_OK, RESTORE_FAILED, CONSUME_OK, CONSUME_FAILED }

	private static GoogleIABEventListener instance;
	public static GoogleIABEventListener Instance
	{
		get { if (instance == null) instance = new GameObject("GoogleIABEventListener").AddComponent<GoogleIABEventListener>(); return instance; }
	}

	public IAB_SPSTATE m_iabsupport = IAB_SPSTATE.IAB_NO_INITIALIZE;
	public Status_Type StatusType;
	public string m_game_api_receiptdata;
	public string m_error;
	public List<string> m_restorelist = new List<string>();
	public List<GooglePurchase> m_purchases = new List<GooglePurchase>();

	// 前回の結果を忘れる (次の結果を待つ)
	public void StateReset()
	{
		StatusType = (Status_Type)(-1);
		m_game_api_receiptdata = string.Empty;
		m_error = string.Empty;
		m_restorelist = new List<string>();
		m_purchases = new List<GooglePurchase>();
	}
}
