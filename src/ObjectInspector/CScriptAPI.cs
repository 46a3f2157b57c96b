/*
 * Batches and sends the game's web API requests and collects the commands the server sends back.
 * Vmail and album-flag requests wait in m_ApiList and nothing goes out until Finish appends a
 * FINISH_SCENARIO request and sends the head. Each successful Complete callback then removes the
 * head and sends the next request, so the queue is sent strictly one at a time. Scenario-pass
 * requests skip the queue, go out at once and are counted in m_PassCount. Commands found in
 * replies pile up in two lists that the Get*CommandList methods drain.
 */
using UnityEngine;
using System.Collections;

public class CScriptAPI : MonoBehaviour ,CWebApiUserDataDelegate{
  /// <summary>
  /// Pending requests in send order; index 0 is always the one in flight while m_api_call_on is
  /// true.
  /// </summary>
  private ArrayList m_ApiList ;
  /// <summary>
  /// One request: its parameter table and the endpoint type passed to ApiCall.
  /// </summary>
  private class API{
    public Hashtable hash;
    public CWebApiUrl.eTYPE type;
    
    public API( ){
      hash = new Hashtable();
    }
  }
  
  /// <summary>
  /// Set by any successful FINISH_SCENARIO reply and never cleared after Awake.
  /// </summary>
  private bool m_isFinish ;
  /// <summary>
  /// Scenario-pass requests still awaiting a reply; only a successful SET_SCENARIO_PASS reply
  /// lowers it.
  /// </summary>
  private int m_PassCount ;
  
  private ArrayList m_PassCommand;
  private ArrayList m_FinishCommand;
  
  /// <summary>
  /// Set from outside; a pass reply with result_code 1 clears it to empty.
  /// </summary>
  private string m_JumpLabel;
  
  /// <summary>
  /// True while the queued chain started by SendAll is running; Complete uses it to tell queued
  /// replies apart.
  /// </summary>
  private bool	m_api_call_on;

  void	Awake( ){
  	m_api_call_on = false;
    m_ApiList = new ArrayList();
    m_isFinish = false;
    m_PassCount = 0;
        m_PassCommand = new ArrayList();
        m_FinishCommand = new ArrayList();
    m_JumpLabel = string.Empty;
  }

  public string GetJumpLabel(){
    return m_JumpLabel;
  }
  
  public void SetJumpLabel( string _eventlabel ){
    m_JumpLabel = _eventlabel;
  }
  
  public void AddSendVmail( string _mailkey ){
    API api = new API();
    api.hash.Add( "game_key", CGlobalConfig.GameKey );
    api.hash.Add( "vmail_key", _mailkey );
    api.type = CWebApiUrl.eTYPE.SEND_VMAIL;
    m_ApiList.Add( api );
  }
  
  public void AddAlbumVoiceFlag(string _characterkey,string _albumkey ){
    API api = new API();
    api.hash.Add( "game_key", CGlobalConfig.GameKey );
    api.hash.Add( "character_key", _characterkey );
    api.hash.Add( "album_voice_key", _albumkey );
    api.type = CWebApiUrl.eTYPE.SET_ALBUM_VOICE_FLAG;
    m_ApiList.Add( api );
  }
  
  public void AddAlbumStillFlag(string _characterkey,string _albumkey ){
    API api = new API();
    api.hash.Add( "game_key", CGlobalConfig.GameKey );
    api.hash.Add( "character_key", _characterkey );
    api.hash.Add( "album_still_key", _albumkey );
    api.type = CWebApiUrl.eTYPE.SET_ALBUM_STILL_FLAG;
    m_ApiList.Add( api );
  }
  
  private void SendAll(){
    // Finish appends a request just before this call, so index 0 exists; the rest of the queue is
    // sent from Complete.
    API api = (API)m_ApiList[0];
    CWebApiUserData.Instance.ApiCall( this,api.type,api.hash );
    m_api_call_on = true;
  }
  
  private void AddFinish( string _target_key ){
    API api = new API();
    api.hash.Add( CWebApiUserData.APIKEY_NAME_TARGET_KEY, _target_key );
    api.type = CWebApiUrl.eTYPE.FINISH_SCENARIO;
    m_ApiList.Add( api );
  }
  
  public void Finish( string _target_key ){
    AddFinish( _target_key );
    SendAll();
  }
  
  public bool isFinish(){
    return m_isFinish;
  }
  
  public bool isPassSend(){
    return m_PassCount == 0;
  }

  /// <summary>
  /// Returns null when empty, otherwise a copy; the list is replaced afterwards, so each command is
  /// handed out only once.
  /// </summary>
  public string[] GetPassCommandList(){
    string[] result = null;
    if( m_PassCommand.Count == 0 ){
      return result;
    }
    result = new string[m_PassCommand.Count];
    for( int i=0; i<m_PassCommand.Count; i++ ){
      result[i] = (string)m_PassCommand[i];
    }
    m_PassCommand = new ArrayList();
    return result;
  }
  
	public string[] GetFinishCommandList(){
    string[] result = null;
    if( m_FinishCommand.Count == 0 ){
      return result;
    }
    result = new string[m_FinishCommand.Count];
    for( int i=0; i<m_FinishCommand.Count; i++ ){
      result[i] = (string)m_FinishCommand[i];
    }
    m_FinishCommand = new ArrayList();
    return result;
  }
	
	public void SendErrorReport(int _errorcode,string _message){
	}
	
	/// <summary>
	/// For example, scenario "S1" with pass "A" gives "PSS_S1_A".
	/// </summary>
	private string CreatePassKey( string _scenariokey,string _pass_key ){
    string result = "PSS_"+_scenariokey+"_"+_pass_key;
    return result;
	}
    
    public void SendCHECK_NUM(string _scenariokey, string _pass_key,string _pass_type , string _values) {
        m_PassCount++;
        Debug.Log("value = "+_values);

        API api = new API();
        api.hash.Add("game_key", CGlobalConfig.GameKey);
        api.hash.Add("scenario_key", _scenariokey);
        api.hash.Add("pass_key", CreatePassKey(_scenariokey, _pass_key));
                Debug.Log("key = "+CreatePassKey(_scenariokey, _pass_key));
        api.hash.Add("pass_type", _pass_type);
        api.hash.Add("values", _values);
        api.type = CWebApiUrl.eTYPE.SET_SCENARIO_PASS;
        CWebApiUserData.Instance.ApiCall(this, api.type, api.hash);
    }


    public void SendScenarioPass(string _scenariokey, string _pass_key, string _pass_type, string _values) {
        m_PassCount++;
        API api = new API();
        api.hash.Add("game_key", CGlobalConfig.GameKey);
        api.hash.Add("scenario_key", _scenariokey);
        api.hash.Add("pass_key", CreatePassKey(_scenariokey, _pass_key));
        api.hash.Add("pass_type", _pass_type);
        api.hash.Add("values", _values);
        api.type = CWebApiUrl.eTYPE.SET_SCENARIO_PASS;
        CWebApiUserData.Instance.ApiCall(this, api.type, api.hash);
    }
    
    /// <summary>
    /// Same as SendScenarioPass except pass_type is always "PICK".
    /// </summary>
    public void SendScenarioPassSelect(string _scenariokey, string _select_pass_key, string _values) {
    API api = new API();
    api.hash.Add("game_key", CGlobalConfig.GameKey);
    api.hash.Add("scenario_key", _scenariokey);
    api.hash.Add("pass_key", CreatePassKey(_scenariokey, _select_pass_key));
    api.hash.Add("pass_type", "PICK");
    api.hash.Add("values", _values);
    api.type = CWebApiUrl.eTYPE.SET_SCENARIO_PASS;
    m_PassCount++;
    CWebApiUserData.Instance.ApiCall(this, api.type, api.hash);
    }
  
  /// <summary>
  /// Callback for every request sent with this object as delegate, queued or not.
  /// </summary>
  public void Complete(int	error_code,CWebApi.CSendData	s,bool	download_flag) {
    Hashtable result = null;
    Hashtable r = null;
    Debug.Log(s.m_text + error_code);
    //--------------------------------------------------
    // 正常、エラー終了時の処理
    if (error_code == 0) {
      switch (s.m_type) {
      case CWebApiUrl.eTYPE.FINISH_SCENARIO:
        m_isFinish = true;
        if( s.m_text != null ){
          result = CJsonmap.getData(s.m_text);
          if( result != null ){
            r  = (Hashtable)result["result"];
            string command = (string)r["command"];
            if( command != null && command != "null" ){
              Debug.Log("Finish:"+command);
              // Every colon is removed from the command before it is stored.
              m_FinishCommand.Add( command.Replace(":",string.Empty));
            }
          }
        }
        break;
        
      case CWebApiUrl.eTYPE.SEND_VMAIL:
        Debug.Log(s.m_text);
        break;
        
      case CWebApiUrl.eTYPE.SET_SCENARIO_PASS:
        m_PassCount--;
        Debug.Log(s.m_text);
		    if( s.m_text != null ){
		      result = CJsonmap.getData(s.m_text);
		      if( result != null ){
		        r = (Hashtable)result["result"];
            string command = (string)r["command"];
            if( command != null && command != "null" ){
              if (command.Contains("webScene")) {
                  // Replace changes every occurrence, so "webScene_x" becomes
                  // "command:webScene_x".
                  command = command.Replace("webScene", "command:webScene");
              }
              m_PassCommand.Add( command );
            }
            if( r["result_code"] != null ){
                int result_code = (int)r["result_code"];
                Debug.LogF(r);
                if( result_code == 1 ){
                  m_JumpLabel = string.Empty;
                }
            }
          }
        }
        break;
      }
      
      // Pass replies are excluded because pass requests were never put in m_ApiList. With the
      // queue [VMAIL, FINISH], the VMAIL reply removes it and sends FINISH, and the FINISH reply
      // empties the list and clears the flag.
      if( m_api_call_on == true && s.m_type != CWebApiUrl.eTYPE.SET_SCENARIO_PASS ){
      	m_ApiList.RemoveAt(0);
        if( m_ApiList.Count == 0 ){
        	m_api_call_on = false;
        }else{
          API api = (API)m_ApiList[0];
          CWebApiUserData.Instance.ApiCall( this,api.type,api.hash );
          m_api_call_on = true;
        }
      }

      // After any successful reply, a pending URL-scheme command, if one is reported, is carried
      // out.
      if( CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no ){
      	Debug.Log("Command_Action");
      	Debug.Log(m_api_call_on);
      	CWebApiCommand.Instance.CommandAction();
      }
      
    } else {
      // On a nonzero error code, neither the queue nor the counters change; only the error report
      // below is made.
      Debug.Log("api_error:"+s.m_text);

      switch (s.m_type) {
      case CWebApiUrl.eTYPE.SET_SCENARIO_PASS:			CDebugInfo.APIError("scenario_pass");	break;
      case CWebApiUrl.eTYPE.SET_ALBUM_STILL_FLAG:	CDebugInfo.APIError("album_still");		break;
      case CWebApiUrl.eTYPE.SET_ALBUM_VOICE_FLAG:	CDebugInfo.APIError("album_voice");		break;
      case CWebApiUrl.eTYPE.FINISH_SCENARIO:
        break;
      case CWebApiUrl.eTYPE.SEND_VMAIL:
        CDebugInfo.APIError("vmail");
        break;
      }
    }
  }
  
  private void Log( object _s ){
  }
  
}
