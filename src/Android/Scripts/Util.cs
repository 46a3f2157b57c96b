/*
 * Two singleton managers built on a shared model-manager base. CLive2DManager_ADV applies
 * script-style commands to a named model: it parses a command string into key/value pairs, then
 * sets the model and motions, the fade, and a scale with a position derived from that scale.
 * CLive2DManager_CMN runs an interactive room character. It reads a header JSON for the model and
 * its fallback motion and sound, and reads per-category communication JSON, filtered by date,
 * weekday and time, into paired sound/motion lists. It then plays a random or level-chosen pair on
 * room entry, on taps and on icon taps.
 */
using UnityEngine;

using System;
using System.Collections;

/// <summary>
/// Live2Dの管理クラス
/// </summary>
public class CLive2DManager_ADV : CLive2DManager
{
    //======================================================
    // 変数
    //======================================================
    protected static CLive2DManager_ADV instance;

    //======================================================
    // 通常イベント
    //======================================================
    ///-----------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
    ///-----------------------------------------------------
    public CLive2DManager_ADV ()
    {
    }

    ///-----------------------------------------------------
    /// <summary>
    /// Start
    /// </summary>
    ///-----------------------------------------------------
    private void Start ()
    {
    }

    ///-----------------------------------------------------
    /// <summary>
    /// Update
    /// </summary>
    ///-----------------------------------------------------
    private void Update ()
    {
    }

    //======================================================
    // アクセス可能なプロパティ
    //======================================================
    public static CLive2DManager_ADV Instance
    {
        get
        {
            if (instance == null)
            {
                // Both managers give their GameObject the name CLive2DManager, and each class
                // keeps its own static instance.
                instance = new GameObject("CLive2DManager").AddComponent<CLive2DManager_ADV>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Live2Dコマンド
    /// </summary>
    /// <param name="_command">_command.</param>
    public void SetLive2DCommand (string _command)
    {
        Debug.Log("Live2DCommand : " + _command);

        Hashtable hash = new Hashtable();
        // Removes every LIVE2D occurrence and all parentheses, then splits on both commas and
        // equals signs, so the items alternate key and value. Example:
        // LIVE2D(name=a,action=wave,time=30) gives [name,a,action,wave,time,30], which makes three
        // entries. Spaces are kept as they are.
        string[] temp_command = _command.Replace("LIVE2D", string.Empty).Replace("(", string.Empty).Replace(")", string.Empty).Split(',', '=');

        // Stepping by two and stopping before the last item drops a trailing key that has no
        // value; a later duplicate key overwrites an earlier one.
        for (int count = 0; count < temp_command.Length - 1; count += 2)
        {
            hash[temp_command[count]] = temp_command[count + 1];
        }

        SetHashData(hash);
    }

    /// <summary>
    /// アクションコマンド
    /// </summary>
    /// <param name="_hash">_hash.</param>
    public void SetHashData(Hashtable _hash)
    {
        string temp = null;

        // 必須
        string name = null;
        string filename = null;
        string action = null;
        string mouth = null;
        string neutral = null;
        int time = 0;
        float alpha = 1.0f;
        float endAlpha = 1.0f;
        // -10000 is the value that SetScalePosition treats as no scale given. posY has no such
        // check and is used in arithmetic as it is.
        float scale = -10000f;
        int posY = -10000;

        if ((temp = HashTableCheck(_hash, "name")) != null) { name = temp; }
        if ((temp = HashTableCheck(_hash, "filename")) != null) { filename = temp; }
        if ((temp = HashTableCheck(_hash, "action")) != null) { action = temp; }
        if ((temp = HashTableCheck(_hash, "mouth")) != null) { mouth = temp; }
        if ((temp = HashTableCheck(_hash, "neutral")) != null) { neutral = temp; }
        // int.Parse and float.Parse throw on malformed numbers. The floats use the invariant
        // culture, so a period is the decimal separator; the ints use the current culture.
        if ((temp = HashTableCheck(_hash, "time")) != null) { time = int.Parse(temp); }
        if ((temp = HashTableCheck(_hash, "alpha")) != null) { alpha = float.Parse(temp, System.Globalization.CultureInfo.InvariantCulture); }
        if ((temp = HashTableCheck(_hash, "endAlpha")) != null) { endAlpha = float.Parse(temp, System.Globalization.CultureInfo.InvariantCulture); }
        if ((temp = HashTableCheck(_hash, "scale")) != null) { scale = float.Parse(temp, System.Globalization.CultureInfo.InvariantCulture); }
        if ((temp = HashTableCheck(_hash, "posY")) != null) { posY = int.Parse(temp); }

        // Runs in a fixed order: name, then model and motions, which also assigns m_live2d, then
        // fade and scale/position on that same m_live2d. X is fixed at -650 for start and end, and
        // SetScalePosition shifts that to 0.
        SetName(name);
        SetModelMotion(name, filename, action, mouth, neutral);
        SetAlpha(name, alpha, endAlpha, time);
        SetScalePosition(name, scale, scale, -650, -650, posY, posY);
    }

    /// <summary>
    /// 連想配列の存在チェック
    /// </summary>
    /// <returns>The table check.</returns>
    /// <param name="_hash">_hash.</param>
    /// <param name="key">Key.</param>
    private string HashTableCheck(Hashtable _hash, string key)
    {
        if (_hash.ContainsKey(key))
        {
            // The cast throws InvalidCastException for a non-string value. Values produced by
            // SetLive2DCommand are always strings.
            return (string)_hash[key];
        }
        return null;
    }

    /// <summary>
    /// モデル・モーション設定
    /// </summary>
    public void SetModelMotion(string _name, string _filename, string _action, string _mouth, string _neutral)
    {
        // m_live2d is replaced here, and the later calls in this class act on it. Null or empty
        // fields leave the current model or motion unchanged.
        m_live2d = GetLive2D(_name, _filename);
        if (m_live2d != null)
        {
            if (_filename != null && _filename != string.Empty)
            {
                m_live2d.SetModel(_filename);
            }
            if (_action != null && _action != string.Empty)
            {
                m_live2d.SetActionMotion(_action);
            }
            if (_mouth != null && _mouth != string.Empty)
            {
                m_live2d.SetMouthMotion(_mouth);
            }
            if (_neutral != null && _neutral != string.Empty)
            {
                m_live2d.SetNeutralMotion(_neutral);
            }
        }
        else
        {
            Debug.Log("CLive2D Not Found");
        }
    }

    /// <summary>
    /// 拡大縮小移動
    /// </summary>
    /// <param name="_scale">開始拡大率</param>
    /// <param name="_endscale">終了拡大率</param>
    /// <param name="_posX">開始X座標</param>
    /// <param name="_endX">終了X座標</param>
    /// <param name="_posY">開始Y座標</param>
    /// <param name="_endY">終了Y座標</param>
    public void SetScalePosition(string _name, float _scale, float _endscale, int _posX, int _endX, int _posY, int _endY)
    {
        if (m_live2d != null)
        {
            // Input X is offset by 650, so the -650 passed by SetHashData yields 0.
            int tempPosX = _posX+650;
            int tempEndX = _endX+650;
            // Y stays at -10000 unless a scale is given and the end scale equals 0.7, 1.2 or 1.5
            // exactly. Example: scale 1.2 with posY 100 gives -(100/2) - 225 = -275, using integer
            // division.
            int tempPosY = -10000;
            int tempEndY = -10000;
            if (_scale != -10000f)
            {
                // A missing end scale copies the start scale, so the scale does not animate.
                if (_endscale == -10000f) {
                    _endscale = _scale;
                }
                m_live2d.SetScale(_scale, _endscale);

                if (_endscale == 0.7f) {
                    tempPosY = _posY + 30;
                    tempEndY = _endY + 30;
                }
                else if (_endscale == 1.2f) {
                    tempPosY = -_posY/2 - 225;
                    tempEndY = -_endY/2 - 225;
                }
                else if (_endscale == 1.5f) {
                    tempPosY = _posY - 30;
                    tempEndY = _endY - 30;
                }                
            }
            
            // Values at or below -2500 count as unset. Start X falls back to 0, and end X and end
            // Y fall back to their start values. Start Y is not reset, so with no matching scale
            // both Y values reach SetPosition as -10000.
            if (tempPosX <= -2500) { tempPosX = 0; }
            if (tempEndX <= -2500) { tempEndX = tempPosX; }
            if (tempEndY <= -2500) { tempEndY = tempPosY; }
            
            m_live2d.SetPosition(tempPosX, tempEndX, tempPosY, tempEndY);
        }
    }

    /// <summary>
    /// フェイド
    /// </summary>
    /// <param name="_alpha">開始アルファ値</param>
    /// <param name="_endAlpha">終了アルファ値</param>
    /// <param name="_time">フェード時間</param>
    public void SetAlpha(string _name, float _alpha, float _endAlpha, int _time)
    {
        //フェードベース
        if (_alpha == -1f)
        {
            // -1 means no value given: a missing start alpha becomes fully opaque, and a missing
            // end alpha holds the start value, so no fade happens. SetHashData defaults both to 1,
            // so -1 only arrives when a command passes it explicitly.
            _alpha = 1f;
        }
        //エンドがない場合はストップ
        if (_endAlpha == -1f)
        {
            _endAlpha = _alpha;
        }
        
        if (m_live2d != null)
        {
            m_live2d.SetFade(_alpha, _endAlpha, _time);
        }
    }

    /// <summary>
    /// Live2Dコマンド
    /// </summary>
    /// <param name="_command">_command.</param>
    public void Delete(string _command)
    {
        string[] temp_command;
        string name = string.Empty;
        // Accepts either name=x or a bare x inside the parentheses, e.g. LIVE2D_DELETE(name=a)
        // gives [name,a]. Any other shape leaves the name empty, and the empty name is passed on
        // as it is.
        temp_command = _command.Replace("LIVE2D_DELETE", string.Empty).Replace("(", string.Empty).Replace(")", string.Empty).Split(',', '=');

        if (temp_command.Length == 2 && temp_command[0] == "name")
        {
            name = temp_command[1];
        }
        else if (temp_command.Length == 1)
        {
            name = temp_command[0];
        }        

        // Uses CheckLive2D rather than GetLive2D, and m_live2d takes its result even when that
        // result is null.
        m_live2d = CheckLive2D(name);
        if (m_live2d != null)
        {
            m_live2d.Delete();
            DeleteLive2D(name);
        }
    }

    /// <summary>
    /// 口パク停止
    /// </summary>
    /// <param name="_silent">If set to <c>true</c> silent.</param>
    public void SetMouthSilent(bool _silent)
    {
        if (m_live2d != null)
        {
            // Acts only on the model most recently assigned to m_live2d.
            m_live2d.SetMouthSilent(_silent);
        }
    }
}



#region CLive2DManager_CMN

/// <summary>
/// Live2Dの管理クラス
/// </summary>
public class CLive2DManager_CMN : CLive2DManager
{
    //======================================================
    // 変数
    //======================================================
    private float m_tap_disable_timer;
    private bool m_motion_playing;
    private int m_intimacy_level;

    //======================================================
    // 通常イベント
    //======================================================
    private static float TAP_DISABLE_COUNT = 1.0f;
    protected static CLive2DManager_CMN instance;

    ///-----------------------------------------------------
    /// <summary>
    /// プロパティ
    /// </summary>
    ///-----------------------------------------------------
    public static CLive2DManager_CMN Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("CLive2DManager").AddComponent<CLive2DManager_CMN>();
            }
            
            return instance;
        }
    }

    ///-----------------------------------------------------
    /// <summary>
    /// Start
    /// </summary>
    ///-----------------------------------------------------
    private void Start()
    {
        // Fills m_motion_list with empty lists. LoadJsonData and PlayMotion use these lists, so
        // they need Start to have run first.
        m_tap_disable_timer = 0f;

        //モーションリストを初期化する
        for(int i = 0; i < m_motion_list.Length; i++)
        {
            m_motion_list[i] = new ArrayList();
        }
    }

    ///-----------------------------------------------------
    /// <summary>
    /// Update
    /// </summary>
    ///-----------------------------------------------------
    private void Update()
    {
        if (m_tap_disable_timer > 0f)
        {
            // The timer may end slightly below zero; TapEvent only checks for a value at or below
            // zero.
            m_tap_disable_timer -= Time.deltaTime;
        }
    }

    public void SetModel(string _name, string _filename)
    {
        // Reparents under m_live2d_root and uses the name both to look up and to key the model.
        // The model is set to scale 0.7, position 0 and Y -100 with no movement, and full opacity
        // with zero fade time.
        SetParent(m_live2d_root.transform);
        m_name = _name;

        m_live2d = GetLive2D(_name, _name);
        m_live2d.SetModel(_filename);
        m_live2d.SetScale(0.7f);
        m_live2d.SetPosition(0, 0, -100 , -100);
        m_live2d.SetFade(1f, 1f , 0);

    }

    public void SetData(int _time, int _intimacy_level)
    {
    }

    public bool GetMotionPlaying()
    {
        m_motion_playing = m_live2d.GetMotionPlaying();
        return m_motion_playing;
    }

    //======================================================
    //イベント関連
    //======================================================
    /// <summary>
    /// 入室
    /// </summary>
    public void EnterRoom()
    {
        PlayMotion("IN_ROOM", -1);
    }

    /// <summary>
    /// タップイベント
    /// </summary>
    /// <param name="_tap"></param>
    public void TapEvent(Vector2 _tap)
    {
        // The casts truncate the float coordinates toward zero.
        TapEvent((int)_tap.x, (int)_tap.y);
    }

    /// <summary>
    /// タップイベント
    /// </summary>
    /// <param name="_tapX"></param>
    /// <param name="_tapY"></param>
    public void TapEvent(int _tapX, int _tapY)
    {
        // While the timer runs, taps do nothing. A tap during a motion stops all motions and the
        // voice and starts a one-second lockout. Otherwise the hit area picks a motion, and a tap
        // outside both areas (-1) plays nothing.
        if (m_tap_disable_timer <= 0f)
        {
            if (m_live2d.GetMotionPlaying() == true )
            {
                m_tap_disable_timer = TAP_DISABLE_COUNT;

                // モーションストップと再生停止
                m_live2d.MotionStop_All();
                CSoundManager.StopVOICE(string.Empty);
            }
            else
            {
                int hit_area = HitTest(_tapX, _tapY);

                switch (hit_area)
                {
                    //顔
                    case 0:
                        Debug.Log("HIT FACE");
                        PlayMotion("TOUCH_FACE", -1);
                        break;
                    //身体
                    case 1:
                        Debug.Log("HIT BODY");
                        PlayMotion("TOUCH_BODY", -1);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// モーション
    /// </summary>
    /// <param name="_icon_number"></param>
    public void TapIcon(int _icon_number, int _level)
    {
        // Icon numbers 1 to 5 form TALK_1 to TALK_5. Any other number matches no MOTION_TYPE
        // entry, so PlayMotion does nothing.
        PlayMotion("TALK_" + _icon_number, _level);
    }

    /// <summary>
    /// イベント判定
    /// </summary>
    /// <param name="_posX"></param>
    /// <param name="_posY"></param>
    /// <returns></returns>
    public int HitTest(int _posX, int _posY)
    {
        // Area 0 is tested first, so a point inside both areas counts as area 0.
        if (m_live2d.hitTest(m_live2d.HIT_AREA_NAME[0], _posX, _posY) == true)
        {
            return 0;
        }
        else if (m_live2d.hitTest(m_live2d.HIT_AREA_NAME[1], _posX, _posY) == true)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    public bool CheckMotionEnd()
    {
        if (m_live2d.GetMotionPlaying() == false )
        {
            return true;
        }

        return false;
    }


    //======================================================
    // 通常関数
    //======================================================
	private void StartVoiceMotion(string _voice, string _action, string _mouth, string _neutral)
	{
		if (_voice != null)
		{
            // The first use of a voice loads it from a file URL built on the local path; later
            // uses play the already loaded voice.
            if (CSoundManager.LoadCheckVOICE(_voice) == false )
            {
                string path = CFileManager.GetPath("sound/" + _voice + "/sound.mp3", false);
                path = "file://" + path;
                CSoundManager.LoadVOICE_Path_Play(_voice, path, true);
            }
            else
            {
                CSoundManager.PlayVOICE(_voice);
            }
		}
		
		if (_action != null)
		{
            m_live2d.SetActionMotion(_action);
		}
		
		if (_mouth != null)
		{
            m_live2d.SetMouthMotion(_mouth);
		}
		
        if (_neutral != null)
        {
            m_live2d.SetNeutralMotion(_neutral);
        }
    }

	private void StartMotion(string _action, string _mouth, string _neutral)
    {
        if (_action != null)
        {
            m_live2d.SetActionMotion(_action);
        }
        
        if (_mouth != null)
        {
            m_live2d.SetMouthMotion(_mouth);
        }
        
        if (_neutral != null)
        {
            m_live2d.SetNeutralMotion(_neutral);
        }
    }

    /// <summary>
    /// ルーム用のLive2Dのセットアップ
    /// </summary>
    /// <returns>The room live2d.</returns>
    public void LoadJsonData(string _chara, string _room, int _level)
    {
        // The model and fallback pair come from the first call, and the motion lists from the
        // second. Lists are appended to and never cleared here, so loading again adds entries
        // after the old ones.
        LoadRoomLive2DJson(_chara, _room);
        LoadRoomCommunicationJson(_chara, _level);
    }

    /// <summary>
    /// ルーム用のLive2Dを読み込むだけ
    /// </summary>
    /// <param name="_chara_key"></param>
    /// <param name="_room_chara_key"></param>
    private void LoadRoomLive2DJson(string _chara_key, string _room_chara_key)
    {
        string path = "room_live2d/" + CGlobalConfig.GameKey + "/" + _chara_key + "/" + _room_chara_key + "/header.json";
        Hashtable data = CFileManager.LoadJson(path, true);
        if (data == null)
        {
            Debug.Log("# Not Found : " + CFileManager.GetPath(path, false));
            return;
        }
        
        //モデル
        string model_key = (string)data["live2d_model_key"];
        SetModel(model_key, model_key);
        
        m_common_motion = (string)data["common_motion_key"];
        m_common_sound = (string)data["common_sound_key"];
        
        m_idol_list = (ArrayList)data["idol_motion_key"];
        m_live2d.SetNeutralMotion(m_idol_list);
    }


    /// <summary>
    /// Positions in this array are the category indices used by m_motion_list and PlayMotion(int).
    /// Indices 1 to 5, the TALK entries, are loaded per level.
    /// </summary>
    public string[] MOTION_TYPE = {
        "IN_ROOM",
        "TALK_1",
        "TALK_2",
        "TALK_3",
        "TALK_4",
        "TALK_5",
        "TOUCH_BODY",
        "TOUCH_FACE"
    };

    /// <summary>
    /// Fallback sound and motion that PlayMotion uses when a category has no entries.
    /// </summary>
    private string m_common_motion;
    private string m_common_sound;
    //先頭を音声

    ArrayList[] m_motion_list = new ArrayList[8];
    ArrayList m_idol_list;

    /// <summary>
    /// キャラクター用のJSONを読み込む
    /// </summary>
    /// <param name="_chara_key"></param>
    /// <param name="_level"></param>
    private void LoadRoomCommunicationJson(string _chara_key, int _level)
    {
        // TALK categories load every level folder from 1 to _level in order, so level 3 loads
        // folders 1, 2 and 3. The other categories load only the folder for _level itself, and a
        // level of 0 or below loads no TALK folder.
        for (int i = 0; i < MOTION_TYPE.Length; i++)
        {
            if (i >= 1 && i <= 5)
            {
                for (int j = 1; j <= _level; j++)
                {
                    _LoadRoomCommunicationJson(_chara_key, i, j);
                }
            }
            else
            {
                _LoadRoomCommunicationJson(_chara_key, i, _level);
            }
        }
    }


    private void _LoadRoomCommunicationJson(string _chara_key, int _category, int _level)
    {
        string path = "room_communication/" + CGlobalConfig.GameKey + "/" + _chara_key + "/" + MOTION_TYPE[_category] + "/" + _level + "/header.json";
        Hashtable data = CFileManager.LoadJson(path, true);
        if (data == null)
        {
            Debug.Log("# Not Found : " + CFileManager.GetPath(path, false));
            return;
        }

        ArrayList communications = (ArrayList)data["communications"];

        // An entry passes only if its date range, its weekday bitmask ANDed with the current week
        // value, and its time range all match now. Each passing entry adds two items, sound key
        // and then motion key, so item 2k is a sound and item 2k+1 is its motion.
        for (int i = 0; i < communications.Count; i++)
        {
            Hashtable communication = (Hashtable)communications[i];

            string begin_date = (string)communication["begin_date"];
            string end_date = (string)communication["end_date"];
            if (CTimeManager.Instance.CheckDate(begin_date, end_date) == false)
            {
                continue;
            }

            int week = (int)communication["week"];
            int current_week = CTimeManager.Instance.GetWeek();
            
            if ((week & current_week) == 0)
            {
                continue;
            }

            string begin_time = (string)communication["begin_time"];
            string end_time = (string)communication["end_time"];
            if (CTimeManager.Instance.CheckTime(begin_time, end_time) == false)
            {
                continue;
            }

            m_motion_list[_category].Add((string)communication["sound_key"]);
            m_motion_list[_category].Add((string)communication["motion_key"]);
            
        }

    }
    
    /// <summary>
    /// モーション一覧から再生
    /// </summary>
    /// <param name="_type"></param>
    public void PlayMotion(string _type, int _level = -1)
    {
        // An unknown type name matches no entry, so nothing plays.
        for (int i = 0; i < MOTION_TYPE.Length; i++)
        {
            if (MOTION_TYPE[i] == _type)
            {
                PlayMotion(i, _level);
                return;
            }
        }

    }
    

    /// <summary>
    /// モーション一覧から再生
    /// </summary>
    /// <param name="_type"></param>
    public void PlayMotion(int _type, int _level = -1)
    {
        // Starts from the common fallback pair, which is used when the category list is empty.
        string sound_key = m_common_sound;
        string motion_key = m_common_motion;

        if (m_motion_list[_type].Count > 0)
        {
            //リストから再生
            int index = 0;
            // With -1 a pair is chosen at random, but only when there are at least two pairs
            // (Count > 2); otherwise pair 0 is used. With a level, the pair is level-1, capped at
            // the last pair: level 3 with Count 4 gives min(2, 1) = 1, which is items 2 and 3. A
            // level of 0 or below makes the index negative, and ArrayList indexing then throws.
            if (_level == -1) {
                if (m_motion_list[_type].Count > 2) {
                    index = UnityEngine.Random.Range(0, m_motion_list[_type].Count / 2);
                }
            }
            else {
                index = Mathf.Min(_level - 1, m_motion_list[_type].Count / 2 - 1);
            }
            sound_key = (string)m_motion_list[_type][index * 2 + 0];
            motion_key = (string)m_motion_list[_type][index * 2 + 1];  
        }
        Debug.Log("# sound : " + sound_key + " / motion : " + motion_key + " (" + m_motion_list[_type].Count/2 + ")");

        // Only the action motion is set, so the mouth and neutral motions are left as they were.
        StartVoiceMotion(sound_key, motion_key, null, null);
    }


}

#endregion
