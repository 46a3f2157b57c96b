/*
 * Stores named int and string values as JSON hashtables, one file per group of keys, through
 * CFileManager and CJson. SearchFileNo maps a key to its group index, and GetFileName turns that
 * index into a relative file name. The group index also picks the storage location: groups 0 and 1
 * use TYPE_PIDDATA, the rest TYPE_SAVEDATA. Every group except "savedata" has the label stored
 * under "lastsave" appended to its file name, so loads first read that label and saves write it
 * back after each value. A save reads the existing file, replaces one key and rewrites the whole
 * file.
 */
using UnityEngine; 
using System.Collections;


public class CSaveLoadManager : MonoBehaviour {

    /// <summary>
    /// Equal to int.MaxValue. LoadInt returns it when the file or key is missing, so callers
    /// compare against GetErrorCode(), and a stored int with this value cannot be told apart from a
    /// miss.
    /// </summary>
    static int ERROR_CODE = 0x7fffffff;

    static string foldername_ = "satemp";
    static string file_extension = ".tmp";
    /// <summary>
    /// Order matters: index i here names the file for key group keyname_[i], and indexes 0 and 1
    /// select the pid storage location.
    /// </summary>
    static string[] filename_ = { "savedata", "piddata", "api", "api_revision", "api_resource_new", "playerdata" ,"option","infomation","config"};

    static string[] keyname_savedata = { "lastsave" };
    static string[] keyname_pid = { "pid" };
    static string[] keyname_api = { "restore", "takeover_key", "update_count", "chain_count", "refresh_count", "info_hour","info_day","info_uni","uuid","mainrevision","mainrevision_tmp","buyaddon" ,"mainrevision_web"};
    static string[] keyname_api_revision = { "api_revision" };
    static string[] keyname_api_resource_new = { "api_resource_new" };
    static string[] keyname_playerdata = { "kane","kane2" };
    static string[] keyname_option = { "hand" };

    static string[] keyname_infomation = { "text_info",  "graphic_info" };

    static string[] keyname_config = { "se_volume", "voice_volume", "bgm_volume", "vibration" , "text_speed" };

    /// <summary>
    /// Must stay parallel to filename_, because a key's group index is its position in this array.
    /// Keys should be unique across groups, since SearchFileNo returns the first match.
    /// </summary>
    static string[][] keyname_ = {
        keyname_savedata,    // lastsave
        keyname_pid,         // pid
        keyname_api,         // api
        keyname_api_revision, // api_revision
        keyname_api_resource_new, //api_resource_new
        keyname_playerdata,   //playerdata
        keyname_option,       //option
        keyname_infomation,   //infomation
        keyname_config        //config
    };

    void Start() {
    }

    void Update() {
    }

    public static int GetErrorCode() {
        return ERROR_CODE;
    }

    /// <summary>
    /// Linear search over every group; e.g. "uuid" is found in keyname_api and returns 2. Returns
    /// -1 for an unknown key.
    /// </summary>
    static int SearchFileNo(string _key) {
        for (int i = 0; i < keyname_.Length; i++) {
            for (int j = 0; j < keyname_[i].Length; j++) {
                string name = keyname_[i][j];
                if (name.CompareTo(_key) == 0) {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// _filename_no must be a valid index into filename_. E.g. group 2 with label "A" gives
    /// "fsatemp/fapi.tmpA", while group 0 ignores the label and gives "fsatemp/fsavedata.tmp".
    /// </summary>
    public static string GetFileName(int _filename_no, string _lastsave) {

        string filename = filename_[_filename_no];
        string file_name = string.Empty;
        file_name = "f" + foldername_ + "/" + "f" + filename + file_extension;
        if (_filename_no != 0) {
            file_name += _lastsave;
        }
        return file_name;
    }

    /// <summary>
    /// Resolves the key to its file, loads the hashtable and unboxes the value as int, so the
    /// stored value must be an int. Returns ERROR_CODE on a missing file or key. _hashOffFlg is
    /// passed both to the label lookup and to LoadJson.
    /// </summary>
    public static int LoadInt(string _key, bool _hashOffFlg = false) {

        int filename_no = SearchFileNo(_key);
        string last_save = string.Empty;

        // The "lastsave" key lives in the unlabelled savedata file, so reading it must not first
        // look up a label, which would call back into this path.
        if (keyname_savedata[0].CompareTo(_key) == 0) {
            //lastsaveなら
            last_save = null;
        } else {
            last_save = GetLastLoadLabel(_hashOffFlg);
        }

        string file_name = GetFileName(filename_no, last_save);
        CFileManager.TYPE_PATH path = CFileManager.TYPE_PATH.TYPE_SAVEDATA;

        //piddata,pidならpidTypeに変更
        if (filename_no <= 1) {
            path = CFileManager.TYPE_PATH.TYPE_PIDDATA;
        }

        Hashtable hash = CFileManager.LoadJson(file_name, path, false, false, _hashOffFlg);

        if (hash == null)
            return ERROR_CODE;

        if (hash.ContainsKey(_key)) {
            return (int)hash[_key];
        } else {
            return ERROR_CODE;
        }
    }

    /// <summary>
    /// Resolves the file the same way as LoadInt but returns the value as a string. Returns null
    /// when the file or key is missing, or when the stored value is not a string, because "as"
    /// yields null.
    /// </summary>
    public static string LoadString(string _key, bool _hashOffFlg = false) {
        int filename_no = SearchFileNo(_key);

        string last_save = string.Empty;
        if (keyname_savedata[0].CompareTo(_key) == 0) {
            //lastsaveなら
            last_save = null;
        } else {
            // Unlike LoadInt, the label lookup here always passes false rather than _hashOffFlg.
            last_save = GetLastLoadLabel(false);
        }

        
        string file_name = GetFileName(filename_no, last_save);
        CFileManager.TYPE_PATH path = CFileManager.TYPE_PATH.TYPE_SAVEDATA;
        //piddata,pidならpidTypeに変更
        if (filename_no <= 1) {
            path = CFileManager.TYPE_PATH.TYPE_PIDDATA;
        }
        Hashtable hash = CFileManager.LoadJson(file_name, path, false, false, _hashOffFlg);

        if (hash == null) {
            //piddataみつからん
            return null;
        }
        if (hash.ContainsKey(_key)) {
            return hash[_key] as string;
        }

        Debug.Log(" AL_SaveLoadManager load_string( string key ) null ");
        return null;
    }





    /// <summary>
    /// Returns "A" whatever label is stored, so every save writes files suffixed "A"; the
    /// LoadString call still reads the savedata file.
    /// </summary>
    static string GetLastSaveLabel() {

        string savelabel = LoadString(keyname_savedata[0]);
        savelabel = "A";
        return savelabel;


    }

    /// <summary>
    /// Reads the current label from the savedata file. It is null when that file or key is missing,
    /// and GetFileName then appends nothing, because concatenating null adds no characters.
    /// </summary>
    static string GetLastLoadLabel(bool _hashOffFlg = false) {

        string lastlabel = LoadString(keyname_savedata[0], _hashOffFlg);
        return lastlabel;
    }

    /// <summary>
    /// Writes the value, then, for any key but "lastsave", records the label just used so later
    /// loads build the same file name. That second call has key "lastsave", so it does not write
    /// the label again. E.g. Save("kane", 100) writes "fsatemp/fplayerdata.tmpA" and then stores
    /// "A" under "lastsave".
    /// </summary>
    public static bool Save(string _key, int _v) {

        string last_save = GetLastSaveLabel();
        int filename_no = SearchFileNo(_key);

        //データをセーブ 
        if (SaveFile(filename_no, _key, _v.ToString(), "int", last_save) == true) {

            if (keyname_savedata[0].CompareTo(_key) != 0) {
                return Save(keyname_savedata[0], last_save);
            }
            return true;

        }

        return false;
    }


    /// <summary>
    /// String counterpart of the int overload, with the same follow-up write of the label.
    /// </summary>
    public static bool Save(string _key, string _text) {

        int filename_no = SearchFileNo(_key);
        string last_save = GetLastSaveLabel();

        if (SaveFile(filename_no, _key, _text, "string", last_save) == true) {
            if (keyname_savedata[0].CompareTo(_key) != 0) {
                return Save(keyname_savedata[0], last_save);
            }

            return true;
        }

        return false;
    }


    /// <summary>
    /// Returns false only for an unknown key; otherwise it loads, updates and rewrites the file and
    /// returns true. _v picks how _text is stored: "int" parses it with int.Parse, which throws on
    /// non-numeric text, and any other value stores it as is.
    /// </summary>
    static bool SaveFile(int _filename_no, string _key, string _text, string _v, string _lastsave) {
        if (_filename_no < 0) {
            Debug.Log("AL_SaveLoadManager : ======================================================");
            Debug.Log("AL_SaveLoadManager savefile not filename_no " + _filename_no);
            Debug.Log("AL_SaveLoadManager : ");
            Debug.Log("AL_SaveLoadManager : ");
            Debug.Log("AL_SaveLoadManager :                                                   savefile key miss dayo (^^)/ !!");
            Debug.Log("AL_SaveLoadManager : ");
            Debug.Log("AL_SaveLoadManager : ");
            Debug.Log("AL_SaveLoadManager : ======================================================");
            return false;
        }


        string file_name = GetFileName(_filename_no, _lastsave);

        //一度ロード。hashが発見されたら
        //値入れ替え
        //ファイル保存


        CFileManager.TYPE_PATH path = CFileManager.TYPE_PATH.TYPE_SAVEDATA;
        if (_filename_no <= 1) {
            //pidでもよみよしよう
            path = CFileManager.TYPE_PATH.TYPE_PIDDATA;
        }
        
        // Values of other keys in the same file survive because the whole hashtable is loaded,
        // changed and written back.
        Hashtable hash = CFileManager.LoadJson(file_name, path, false, false, false);

        if (_v.CompareTo("int") == 0) {
            //int書くで～
            int v_int = int.Parse(_text);

            // With no file yet, every key of the group starts at 0. E.g. saving "kane"=100 to a
            // new playerdata file yields {kane:100, kane2:0}.
            if (hash == null) {
                //cashが見つからなければ追加でいいよね  keyが足りないんじゃないのかなー
                hash = new Hashtable();
                string[] names = keyname_[_filename_no];
                for (int i = 0; i < names.Length; i++) {
                    hash.Add(names[i], 0);
                }
                if (hash.ContainsKey(_key)) {
                    hash[_key] = v_int;
                }

            } else {
                //cash発見
                if (hash.ContainsKey(_key)) {
                    //ちゃんとkeyが見つかっているなら
                } else {
                    //もしkeyがなきゃわすれたんだし追加しよーじょ
                    hash.Add(_key, _text);
                }

                // A key missing from an existing file is first added with the raw text and then
                // overwritten here with the parsed int.
                if (hash.ContainsKey(_key)) {
                    hash[_key] = v_int;
                }
            }
        } else {
            //string書くよー

            if (hash == null) {
                //cashが見つからなければ追加でいいよね  keyが足りないんじゃないのかなー
                hash = new Hashtable();
                string[] names = keyname_[_filename_no];
                for (int i = 0; i < names.Length; i++) {
                    hash.Add(names[i], 0);
                }
                if (hash.ContainsKey(_key)) {
                    hash[_key] = _text;
                }

            } else {
                //cash発見
                if (hash.ContainsKey(_key)) {
                    //ちゃんとkeyが見つかっているなら
                } else {
                    //もしkeyがなきゃわすれたんだし追加しよーじょ
                    hash.Add(_key, _text);
                }

                if (hash.ContainsKey(_key)) {
                    //valueを上書きしていこう
                    hash[_key] = _text;
                }
            }
        }

        // Serialises the hashtable and replaces the file contents with it.
        string json = CJson.getString(hash);

        CFileManager.Save(file_name, json, path, false);

        return true;
    }

    /// <summary>
    /// Builds the file name and location exactly as LoadString does and returns CFileManager's path
    /// for them without reading the file.
    /// </summary>
    public static string GetPath(string _key, bool _hashOffFlg = false) {
        int filename_no = SearchFileNo(_key);
        string last_save = string.Empty;
        if (keyname_savedata[0].CompareTo(_key) == 0) {
            //lastsaveなら
            last_save = null;
        } else {
            last_save = GetLastLoadLabel(false);
        }


        string file_name = GetFileName(filename_no, last_save);
        CFileManager.TYPE_PATH path = CFileManager.TYPE_PATH.TYPE_SAVEDATA;
        //piddata,pidならpidTypeに変更
        if (filename_no <= 1) {
            path = CFileManager.TYPE_PATH.TYPE_PIDDATA;
        }
        return CFileManager.GetPath(file_name, path, _hashOffFlg);
    }
}
