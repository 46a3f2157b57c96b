/*
 * Resolves the asset folder paths set in the inspector. When _isLocal is off, each getter returns
 * its raw path; otherwise the base path is put in front.
 */
using UnityEngine;

public class CScriptDirectory : MonoBehaviour {
  [SerializeField]
  private string _basePath;
  [SerializeField]
  private string _imagePath;
  [SerializeField]
  private string _scenarioPath;
  [SerializeField]
  private string _scenarioScriptPath;
  [SerializeField]
  private string _charaPath;
  [SerializeField]
  private bool _isLocal;

  public bool isLocal {
    get { return _isLocal; }
  }

  private string basePath {
    // The literal text "Application.dataPath" in the stored value is replaced with Unity's runtime
    // data folder.
    get { return _basePath.Replace("Application.dataPath", Application.dataPath); }
  }

  public string GetImagePath() {
    if (!isLocal) return _imagePath;
    return basePath + _imagePath;
  }
  
  public string GetScenarioPath() {
    if (!isLocal) return _scenarioPath;
    return basePath + _scenarioPath;
  }
  
  public string GetScenarioScriptPath() {
    if (!isLocal) return _scenarioScriptPath;
    return basePath + _scenarioScriptPath;
  }
  
  public string GetCharaPath() {
    if (!isLocal) return _charaPath;
    return basePath + _charaPath;
  }
}
