/*
 * Shows the characters of the current game key as a rotating carousel, where the player swipes to
 * bring one character into the center slot. _Start reads the game status and the game header data,
 * and it sets the phase to ERROR if either is missing, so nothing is ever built. On the first
 * UPDATE-capable frames, INIT loads each character's status, album badge count and textures. It
 * then builds the object array and the slot layout and picks the starting character. FADE_END
 * starts the fade-in. From then on, UPDATE plays queued swipes one at a time and swaps the bar,
 * name, buttons and badge halfway through the bar blink.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSceneBoyFriend : CSceneBase, CWebApiUserDataDelegate
{
    //-----------------------------------------------
    // 通信
    //-----------------------------------------------
    public static string TakeOverCharacterKey { get { return "KEY_KARE_ROOM_CHARACTER_KEY"; } }
    /// <summary>
    /// Filled by GetGameStatus from CObjectLoad.GameStatus. LoadCharacter uses active_character_key
    /// to choose the starting center character.
    /// </summary>
    public struct stGameStatus
    {
        public string type;               //ゲームの種類
        public string active_character_key;  //現在のカードキー
        public string game_key;           //ゲームキー
        public int status;                //開始状態
    }

    /// <summary>
    /// Filled from game_detail/&lt;game key&gt;/header.json. The order of characters defines the
    /// index shared by m_CurrentPos, m_Texture, m_CharacterStatus, m_CharacterAlbumBadge and
    /// m_MoveObjectArray.
    /// </summary>
    public struct stGameDeteail
    {
        public string   game_key;
        public string[] characters;           //キャラクタ
        public string   prologe_a_scenario_key;   //プロローグA
        public string   prologe_b_scenario_key;   //プロローグB
        public string   type;                     //タイプ
    }

    /// <summary>
    /// One entry per character, in characters order. A status of 0 makes ChangeStatus show the
    /// enter object instead of the select objects.
    /// </summary>
    private struct stCharacterStatus
    {
        public int love;
        public string type;
        public string character_key;
        public string game_key;
        public int status;
    }

    /// <summary>
    /// Only count is read afterwards; it is passed to m_AlbumBadge for the center character.
    /// </summary>
    private struct stCharacterAlbumBadge
    {
        public string type;
        public string character_key;
        public int count;
    }

    /// <summary>
    /// The four textures loaded per character by LoadTextures; OnDestroy destroys them.
    /// </summary>
    private struct stTexture
    {
        public Texture bar;
        public Texture bar_text;
        public Texture name;
        public Texture character;
    }

    [SerializeField] private GameObject m_PanelCharacter = null;

    /// <summary>
    /// One object per character, at the same index as m_GameDetail.characters. It holds the scene
    /// objects from m_Characters first, then instantiated prefabs.
    /// </summary>
    private GameObject[] m_MoveObjectArray = null;

    [SerializeField] private CBlinkBase m_BlinkPanel = null;

    [SerializeField] private CBlinkBase m_BlinkBar = null;
    private UITexture m_BlinkBarTexture;

    [SerializeField] private GameObject m_BarLabel = null;
    private CMove m_BarLabelMove;
    private UITexture m_BlinkBarLabelTexture;

    [SerializeField] private UITexture m_NameTexture = null;
                                  
    [SerializeField] private GameObject m_EnterObject = null;
    [SerializeField] private GameObject[] m_SelectObjectArray = null;

    /// <summary>
    /// Horizontal distance, in CInput.GetPos units, that a held press must travel before it counts
    /// as one swipe.
    /// </summary>
    [SerializeField] private float m_SlideLength = 250f;

    /// <summary>
    /// Slot 0 (the center) uses the Center offset, scale and depth. The other slots sit on a half
    /// circle of radius m_ArrengementRange shifted by m_ArrengementOffset.
    /// </summary>
    [SerializeField] private Vector3 m_ArrengementCenterOffset;
    [SerializeField] private Vector3 m_ArrengementCenterScale;
    [SerializeField] private Vector3 m_ArrengementOffset;
    [SerializeField] private Vector3 m_ArrengementScale;
    /// <summary>
    /// Lerp rates handed to CLarpMove and CLarpScale: Main for the object moving into slot 0 and
    /// Sub for the rest. SetTarget replaces both with 1 when called without effect.
    /// </summary>
    [SerializeField] private float m_MoveRate_Main = 0.1f;
    [SerializeField] private float m_MoveRate_Sub = 0.2f;
    [SerializeField] private int m_ArrengementCenterDepth = 13;
    [SerializeField] private int m_ArrengementDepth = 9;
    /// <summary>
    /// Per-slot step added to or subtracted from the x and y scale of the side slots in
    /// CreateLayout.
    /// </summary>
    [SerializeField] private float m_ArrengemenScaleAdd = 0.1f;
    [SerializeField] private float m_ArrengementRange = 250.0f;

    [SerializeField] private CBadge m_AlbumBadge = null;

    /// <summary>
    /// Frames to wait between two queued rotations. m_InputMax caps the queue, and swipes beyond it
    /// are dropped.
    /// </summary>
    [SerializeField] private int m_InputWaitFrame = 5;
    [SerializeField] private int m_InputMax = 3;

    [SerializeField] private GameObject[] m_Characters = null;

    private stGameDeteail m_GameDetail;
    private stGameStatus m_GameStatus;

    private stCharacterStatus[] m_CharacterStatus;

    private stCharacterAlbumBadge[] m_CharacterAlbumBadge;

    private eBoyFriendPhase m_Phase;

    private stTexture[] m_Texture;

    /// <summary>
    /// Slot tables built by CreateLayout and indexed by slot, not by character. SetTarget sends
    /// character (target + i) % n to slot i.
    /// </summary>
    private List<Vector3> m_MoveList = null;
    private List<Vector3> m_ScaleList = null;
    private List<int> m_DepthList = null;
    /// <summary>
    /// FIFO of pending rotations, filled by AroundLeft and AroundRight and drained by PhaseUpdate.
    /// </summary>
    private List<eMoveDirection> m_InputList = null;

    private int m_InputWaitTimer = 0;

    /// <summary>
    /// Index of the character in the center slot, kept within 0..n-1 by the wrap in the two Force
    /// methods.
    /// </summary>
    private int m_CurrentPos = 0;

    /// <summary>
    /// Start point of the current press, valid only while m_bPress is true.
    /// </summary>
    private Vector3 m_TouchPos;
    private bool m_bPress = false;

    /// <summary>
    /// SetTarget raises m_BlinkStart. The next UPDATE frame turns it into m_BlinkChange, which
    /// waits until the bar blink is past half before ChangeStatus swaps textures mid-blink.
    /// </summary>
    private bool m_BlinkStart = false;
    private bool m_BlinkChange = false;

    private enum eMoveDirection
    {
        Left,
        Right
    }

    protected override void _Start()
    {
        // m_BarLabel must carry UITexture and CMove, and m_BlinkBar must carry UITexture, or later
        // calls hit null.
        m_BlinkBarLabelTexture = m_BarLabel.GetComponent<UITexture>();
        m_BlinkBarTexture = m_BlinkBar.GetComponent<UITexture>();
        m_BarLabelMove = m_BarLabel.GetComponent<CMove>();
        m_InputList = new List<eMoveDirection>();

        // Trims the scene stack. The entry at depth 1 is removed if it is named "NewName", and the
        // check is then repeated for an entry equal to this scene's name, so up to two entries can
        // go.
        if( m_csmanager.GetOldSceneName( 1 ).Equals( "NewName" ) == true ) {
            m_csmanager.DeleteSceneStack( 1 );
        }

        if( m_csmanager.GetOldSceneName( 1 ).Equals( m_csmanager.GetSceneName() ) == true ) {
            m_csmanager.DeleteSceneStack( 1 );
        }

        // フッター設定
        CCommonManager.Instance.SetFooterButton(CCommonManager.eFOOTER_BUTTON.KARE);
        //ゲームステータスを取得
        //ゲーム詳細を取得

        string game_key = CGlobalConfig.GameKey;
        // On failure the phase stays ERROR, and _Update does no work for it, so the carousel is
        // never built.
        if( GetGameStatus( game_key, ref m_GameStatus ) == false )
        {
            m_Phase = eBoyFriendPhase.ERROR;
            return;
        }
        if( GetGameDeteail( game_key, ref m_GameDetail ) == false )
        {
            m_Phase = eBoyFriendPhase.ERROR;
            return;
        }

        // Loading is left to PhaseInit on the next _Update.
        m_Phase = eBoyFriendPhase.INIT;
    }

    protected override void _Update()
    {
        // API_WAIT and ERROR do no per-frame work. Input is also refused in those phases by
        // IsButtonEnable.
        switch (m_Phase)
        {
            case eBoyFriendPhase.API_WAIT:
                {
                    break;
                }

            case eBoyFriendPhase.INIT:
                {
                    PhaseInit();
                    break;
                }

            case eBoyFriendPhase.FADE_END:
                {
                    PhaseFadeEnd();
                    break;
                }

            case eBoyFriendPhase.UPDATE:
                {
                    PhaseUpdate();
                    break;
                }

            case eBoyFriendPhase.ERROR:
                {
                    break;
                }
        }
    }

    protected override void _delete()
    {
    }

    /// <summary>
    /// Destroys the textures loaded in LoadTextures. m_BlinkBarLabelTexture and m_NameTexture are
    /// UITexture components, so those calls remove the components themselves.
    /// </summary>
    private void OnDestroy()
    {
        if( m_Texture != null )
        {
            foreach( var tex in m_Texture )
            {
                Destroy( tex.bar );
                Destroy( tex.bar_text );
                Destroy( tex.character );
                Destroy( tex.name );
            }
        }

        if( m_BlinkBarLabelTexture != null )
        {
            Destroy( m_BlinkBarLabelTexture );
        }

        if( m_NameTexture != null )
        {
            Destroy( m_NameTexture );
        }
    }

    /// <summary>
    /// Sends ENTER_CHARACTER_ROOM for the center character and moves to API_WAIT, which stops
    /// swipes and per-frame work.
    /// </summary>
    private void PhaseEnterRoom()
    {
        Hashtable data = new Hashtable();
        data.Add( "game_key", CGlobalConfig.GameKey );
        data.Add( "character_key", m_GameDetail.characters[ m_CurrentPos ] );
        CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.ENTER_CHARACTER_ROOM, data );
        m_Phase = eBoyFriendPhase.API_WAIT;
    }

    /// <summary>
    /// The order matters. LoadTextures must run before CreateCharacter, which assigns the character
    /// textures. CreateCharacter must run before CreateLayout, which places its objects.
    /// SetCurrentCharacter needs the statuses, textures and slot lists already built.
    /// </summary>
    private void PhaseInit()
    {
        string game_key = CGlobalConfig.GameKey;
        int chara_num = m_GameDetail.characters.Length;
        LoadCharacter( game_key, chara_num );
        LoadAlubumBadge( chara_num );
        LoadTextures( chara_num );
        CreateCharacter( chara_num );
        CreateLayout( chara_num );
        SetCurrentCharacter( chara_num );

        m_Phase = eBoyFriendPhase.FADE_END;
    }

    /// <summary>
    /// Starts the fade-in once and then hands control to PhaseUpdate every frame.
    /// </summary>
    private void PhaseFadeEnd()
    {
        m_FadeAnimeObj.StartFadeInAnime( CGlobalConfig.FadeTime, m_csmanager.FadeHeaderType, m_csmanager.FadeFooterType, 0, 0 );
        m_Phase = eBoyFriendPhase.UPDATE;
    }

    private void PhaseUpdate()
    {
        // Paces queued swipes. With m_InputWaitFrame 5, one rotation runs, the next five frames
        // only count down, and the following queued rotation runs on the sixth frame.
        if( m_InputWaitTimer > 0 )
        {
            m_InputWaitTimer--;
        }
        else
        {
            if( m_InputList.Count > 0 )
            {
                var move = m_InputList[ 0 ];
                m_InputList.RemoveAt( 0 );
                m_InputWaitTimer = m_InputWaitFrame;
                switch( move )
                {
                    case eMoveDirection.Left:
                        {
                            AroundLeftFource();
                            break;
                        }

                    case eMoveDirection.Right:
                        {
                            AroundRightForce();
                            break;
                        }
                }
            }
        }

        // Delays the blink check by one frame after SetTarget, so the blink has started before
        // IsOverHalf is asked.
        if( m_BlinkStart == true )
        {
            m_BlinkChange = true;
            m_BlinkStart = false;
        }

        // The return skips touch handling on the frame the center character's details are swapped.
        if (m_BlinkChange == true && m_BlinkBar.IsOverHalf() == true)
        {
            ChangeStatus();
            m_BlinkChange = false;
            return;
        }

        // The code treats pressStarted as true for as long as the press is held. The first such
        // frame records the start point, later frames measure the drag, and the first false frame
        // ends the press.
        var touch = CInput.Instance.GetTouch();

        if ( m_bPress == false && touch.pressStarted == true)
        {
            m_TouchPos = CInput.Instance.GetPos();
            m_bPress = true;
        }

        if (m_bPress == true && touch.pressStarted == true)
        {
            // sub is start minus current. Example: start x 100, current x 400 gives sub.x -300,
            // and 300 > 250, so a drag to the right queues Left, which advances m_CurrentPos.
            var sub = m_TouchPos - CInput.Instance.GetPos() ;
            var length = Mathf.Abs(sub.x );
            if (length > m_SlideLength)
            {
                if (sub.x < 0)
                {
                    AroundLeft();
                }
                if( sub.x > 0)
                {
                    AroundRight();
                }
                // After a swipe the press is dropped. If the finger stays down, the next frame
                // records a new start, so a long drag can queue another step every m_SlideLength.
                m_bPress = false;
            }
        }

        if(m_bPress == true && !touch.pressStarted )
        {
            m_bPress = false;
        }
    }

    /// <summary>
    /// Queues a Left step only while the scene and the phase are both in UPDATE and the queue is
    /// below m_InputMax; otherwise the input is dropped.
    /// </summary>
    public void AroundLeft()
    {
        if (IsButtonEnable() == false)
        {
            return;
        }
        if(m_InputList.Count< m_InputMax)
        {
            m_InputList.Add( eMoveDirection.Left );
        }
    }

    /// <summary>
    /// Advances the center index with wrap-around. With 3 characters, index 2 becomes 0.
    /// </summary>
    public void AroundLeftFource()
    {
        m_CurrentPos++;
        if( m_CurrentPos >= m_MoveObjectArray.Length )
        {
            m_CurrentPos = 0;
        }

        SetTarget( m_CurrentPos );
        // SE
        CSoundManager.PlayCommonSE( CSoundManager.CommonSeOK );
    }

    /// <summary>
    /// Same gating as AroundLeft, for the opposite direction.
    /// </summary>
    public void AroundRight()
    {
        if (IsButtonEnable() == false)
        {
            return;
        }

        if (m_InputList.Count < m_InputMax)
        {
            m_InputList.Add(eMoveDirection.Right);
        }
    }

    /// <summary>
    /// Moves the center index back with wrap-around. With 3 characters, index 0 becomes 2.
    /// </summary>
    public void AroundRightForce()
    {
        m_CurrentPos--;
        if( m_CurrentPos < 0 )
        {
            m_CurrentPos = m_MoveObjectArray.Length - 1;
        }

        SetTarget( m_CurrentPos );
        // SE
        CSoundManager.PlayCommonSE( CSoundManager.CommonSeOK );
    }

    /// <summary>
    /// Requests the scenario keyed "prologescenario.B." plus the game key. This runs in any phase,
    /// and afterwards the scene sits in API_WAIT.
    /// </summary>
    public void PlayPrologeB()
    {
        // プロローグ再生
        Hashtable data = new Hashtable();
        string game_key = CGlobalConfig.GameKey;
        data.Add( CWebApiUserData.APIKEY_NAME_TARGET_KEY, "prologescenario.B."+ game_key );
        // シナリオ再生APIを呼ぶ
        CWebApiUserData.Instance.ApiCall( this, CWebApiUrl.eTYPE.PLAY_SCENARIO, data );
        m_Phase = eBoyFriendPhase.API_WAIT;
    }

    /// <summary>
    /// TakeOverCharacterKey returns the same literal as the second call, so both calls write one
    /// entry with the center character key.
    /// </summary>
    public void SetSceneDataCharacterKey()
    {
        // 更新中じゃなければ反応しない
        if( m_Phase != eBoyFriendPhase.UPDATE )
        {
            return;
        }

        var chara_key = m_GameDetail.characters[m_CurrentPos];
        m_csmanager.setSceneData( TakeOverCharacterKey, chara_key);
        m_csmanager.setSceneData( "KEY_KARE_ROOM_CHARACTER_KEY", chara_key );
    }

    /// <summary>
    /// Unlike SetSceneDataCharacterKey, this has no phase check. It also writes the type "story"
    /// for the next scene.
    /// </summary>
    public void SetSceneDataCharacterKeyAndType()
    {
        var chara_key = m_GameDetail.characters[ m_CurrentPos ];
        m_csmanager.setSceneData( "KEY_KARE_ROOM_CHARACTER_KEY", chara_key );
        m_csmanager.setSceneData( "KEY_KARE_ROOM_TYPE", "story" );
    }

    /// <summary>
    /// Moves character 0 into the center with the blink but leaves m_CurrentPos as it is, so
    /// ChangeStatus and later swipes still use the old index.
    /// </summary>
    public void Reflesh()
    {
        SetTarget( 0, true );
    }

    /// <summary>
    /// true shows only the enter object; false hides it and shows every select object.
    /// </summary>
    public void SetupButton( bool _first )
    {
        m_EnterObject.SetActive( _first );
        foreach( GameObject set in m_SelectObjectArray )
        {
            set.SetActive( !_first );
        }
    }

    /// <summary>
    /// The phase is not changed here. On success only PLAY_SCENARIO replies run the pending URL
    /// command, while on any error the pending command runs whatever the request type.
    /// </summary>
    public void Complete(int error_code, CWebApi.CSendData s, bool download_flag )
    {
        Hashtable map = null;
        Hashtable data = null;
        if (s.m_text != null)
        {
            map = CJsonmap.getData(s.m_text);
            if (map != null)
            {
                data = (Hashtable)map["result"];
            }
        }

        if( error_code == CWebApi.WEBAPI_NO_ERROR )
        {
            switch( s.m_type )
            {
                case CWebApiUrl.eTYPE.PLAY_SCENARIO:
                    {
                        if (CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no)
                        {
                            CWebApiCommand.Instance.CommandAction();
                        }
                    break;
                    }
            }
        }
        else
        {
            if (CWebApiCommand.Instance.CommandActionCheck() != CURLScheme.eCOMMAND_TYPE.no)
            {
                CWebApiCommand.Instance.CommandAction();
            }
        }
    }

    /// <summary>
    /// Returns false only when no status exists at all. Missing keys give null, or -1 for status,
    /// and status must be stored as a boxed int for the cast.
    /// </summary>
    private bool GetGameStatus( string _game_key, ref stGameStatus _data )
    {
        var data = CObjectLoad.GameStatus( _game_key );
        if( data == null )
        {
            Debug.LogWarning( "noting GameStatus" );
            return false;
        }

        _data.game_key = data.ContainsKey( "game_key" ) ? (string)data[ "game_key" ] : null;
        _data.active_character_key = data.ContainsKey( "active_character_key" ) ? (string)data[ "active_character_key" ] : null;
        _data.status = data.ContainsKey( "status" ) ? (int)data[ "status" ] : -1;

        return true;
    }
    /// <summary>
    /// Writes into m_GameDetail, which is the same field _Start passes as _data. Missing keys leave
    /// fields null.
    /// </summary>
    private bool GetGameDeteail( string _game_key, ref stGameDeteail _data )
    {
        string path = "game_detail/" + _game_key + "/header.json";
        var data = CFileManager.LoadJson( path, true );
        if( data == null )
        {
            Debug.LogWarning( "noting data " + path );
            return false;
        }

        m_GameDetail.game_key = data.ContainsKey( "game_key" ) ? (string)data[ "game_key" ] : null;
        var characters = data.ContainsKey( "characters" ) ? (ArrayList)data[ "characters" ] : null;
        if( characters != null )
        {
            List<string> chara_key = new List<string>();
            // A character entry without character_key still adds null, so indices stay aligned
            // with the file order.
            foreach( Hashtable chara in characters )
            {
                var name = chara.ContainsKey( "character_key" ) ? (string)chara[ "character_key" ] : null;
                chara_key.Add( name );
            }

            m_GameDetail.characters = chara_key.ToArray();
        }
        m_GameDetail.prologe_a_scenario_key = data.ContainsKey( "prologe_a_scenario_key" ) ? (string)data[ "prologe_a_scenario_key" ] : null;
        m_GameDetail.prologe_b_scenario_key = data.ContainsKey( "prologe_b_scenario_key" ) ? (string)data[ "prologe_b_scenario_key" ] : null;
        m_GameDetail.type = data.ContainsKey( "type" ) ? (string)data[ "type" ] : null;

        return true;
    }

    /// <summary>
    /// Looks up the status by the character key at _chara_id. Missing fields default to 0 or null,
    /// and status 0 later selects the first-visit buttons.
    /// </summary>
    private void GetCharacterStatus( string _game_key, int _chara_id, ref stCharacterStatus _data )
    {
        var chara_id = _chara_id;
        var data = CObjectLoad.CharacterStatus( m_GameDetail.characters[ chara_id ], _game_key );
        _data.love = data.Contains( "love" ) ? (int)data[ "love" ] : 0;
        _data.type = data.Contains( "type" ) ? (string)data[ "type" ] : null;
        _data.character_key = data.Contains( "character_key" ) ? (string)data[ "character_key" ] : null;
        _data.game_key = data.Contains( "game_key" ) ? (string)data[ "game_key" ] : null;
        _data.status = data.Contains( "status" ) ? (int)data[ "status" ] : 0;
    }

    /// <summary>
    /// If the album header is missing, _data keeps its defaults, so count is 0 and the badge shows
    /// 0.
    /// </summary>
    private void GetCharacterAlbumBadge( int _chara_id, ref stCharacterAlbumBadge _data )
    {
        var chara_id = _chara_id;
        var data = CObjectLoad.LoadJson( "character.album/" + m_GameDetail.characters[ chara_id ] + "/header.json", true );
        if( data != null )
        {
            _data.type = data.Contains( "type" ) ? (string)data[ "type" ] : null;
            _data.character_key = data.Contains( "character_key" ) ? (string)data[ "character_key" ] : null;
            _data.count = data.Contains( "count" ) ? (int)data[ "count" ] : 0 ;
        }
    }

    /// <summary>
    /// Statuses are built in characters order. m_CurrentPos becomes the index of
    /// active_character_key, or keeps its earlier value (0 at start) when nothing matches.
    /// </summary>
    private void LoadCharacter( string _game_key,int _chara_num )
    {
        List<stCharacterStatus> status = new List<stCharacterStatus>();
        for( int i = 0; i < _chara_num; i++ )
        {
            stCharacterStatus uiStatus = new stCharacterStatus();
            GetCharacterStatus( _game_key, i, ref uiStatus );
            status.Add( uiStatus );
        }

        int index = 0;
        foreach( var chara in m_GameDetail.characters )
        {
            if( chara == m_GameStatus.active_character_key )
            {
                m_CurrentPos = index;
                break;
            }
            index++;
        }

        m_CharacterStatus = status.ToArray();
    }

    private void LoadAlubumBadge( int _chara_num )
    {
        List<stCharacterAlbumBadge> status = new List<stCharacterAlbumBadge>();
        for( int i = 0; i < _chara_num; i++ )
        {
            stCharacterAlbumBadge uiStatus = new stCharacterAlbumBadge();
            GetCharacterAlbumBadge( i, ref uiStatus );
            status.Add( uiStatus );
        }

        m_CharacterAlbumBadge = status.ToArray();
    }

    /// <summary>
    /// For each character, loads four textures from character/&lt;game key&gt;/&lt;character
    /// key&gt;/. Each goes through LoadTexture, which needs a .json file beside the image.
    /// </summary>
    private void LoadTextures( int _chara_num )
    {
        m_Texture = new stTexture[ _chara_num ];
        for( int i = 0; i < _chara_num; i++ )
        {
            var chara_key = m_GameDetail.characters[ i ];
            var game_key = CGlobalConfig.GameKey;
            string path = "character/" + game_key + "/" + chara_key + "/";

            m_Texture[ i ] = new stTexture();
            LoadTexture( ref m_Texture[ i ].character, path + "select_image" );
            LoadTexture( ref m_Texture[ i ].name, path + "select_name" );
            LoadTexture( ref m_Texture[ i ].bar, path + "select_belt_bg" );
            LoadTexture( ref m_Texture[ i ].bar_text, path + "select_belt_text" );
        }
    }

    /// <summary>
    /// Takes the first min(n, m_Characters.Length) objects from the scene and instantiates the
    /// rest. For example, 5 characters with 3 scene objects gives 2 clones of Prefab/Charactor.
    /// </summary>
    private void CreateCharacter( int _chara_num )
    {
        m_MoveObjectArray = new GameObject[ _chara_num ];
        for( int i = 0; i < _chara_num && i < m_Characters.Length; i++ )
        {
            m_MoveObjectArray[ i ] = m_Characters[ i ];
        }
        for( int i = m_Characters.Length; i < _chara_num; i++ )
        {
            GameObject obj = Instantiate( Resources.Load( "Prefab/Charactor" ) ) as GameObject;
            m_MoveObjectArray[ i ] = obj;
        }

        // キャラクターの設定
        for( int i = 0; i < _chara_num; i++ )
        {
            GameObject obj = m_MoveObjectArray[ i ];
            if( obj != null )
            {
                // Objects start at zero scale under the panel until SetTarget gives them their
                // slot scale.
                obj.transform.parent = m_PanelCharacter.transform;
                obj.transform.localScale = new Vector3( 0, 0, 0 );
                SetTexture( obj.GetComponent<UITexture>(), m_Texture[ i ].character );
            }
        }
    }

    /// <summary>
    /// Builds n slots: slot 0 is the center, and slots 1..n-1 are spread every 180/n degrees on a
    /// half circle.
    /// </summary>
    private void CreateLayout( int _chara_num )
    {
        m_MoveList = new List<Vector3>();
        m_ScaleList = new List<Vector3>();
        m_DepthList = new List<int>();


        // 1位置の角度を求める
        var angle = 180.0f / _chara_num;

        int depth = m_ArrengementDepth;
        // サイドの数
        var side = _chara_num - 1;
        // リストの初期化
        m_MoveList.Clear();
        m_ScaleList.Clear();
        m_DepthList.Clear();

        var totalScale = m_ArrengementScale;
        // メインの初期化
        m_MoveList.Add( m_ArrengementCenterOffset );
        m_ScaleList.Add( m_ArrengementCenterScale );
        m_DepthList.Add( m_ArrengementCenterDepth );
        // あとは交互の登録
        for( int i = 0; i < side; i++ )
        {
            var obj = m_MoveObjectArray[ i ];
            // Example with n = 4: the angle step is 45, so slots 1..3 sit at 45, 90 and 135
            // degrees, which Rotate maps to (-0.71, 0.71), (0, 1) and (0.71, 0.71) before range,
            // offset and camera conversion.
            float value = angle * ( i + 1);
            
            // 移動する角度に合わせて移動値を変更
            Vector3 vec = Rotate(-Vector2.right, value);
            // 移動範囲を作る
            vec *= m_ArrengementRange;
            // 移動範囲のオフセット分を足す
            vec += m_ArrengementOffset;
            vec = CCameraOffset.Convert( vec, true );
            /// 適用する
            obj.transform.localPosition = vec;

            // サイドか
            var sideflg = ( i > side / 2 ) ? true : false;
            if( i != 0 )
            {
                // Left(ひとつずつ前面になる。つまり1が右なので一個小さい値10が0で一番奥になる)
                depth += ( sideflg ) ? 1 : -1;
                totalScale.x += ( sideflg) ? m_ArrengemenScaleAdd : -m_ArrengemenScaleAdd;
                totalScale.y += ( sideflg ) ? m_ArrengemenScaleAdd : -m_ArrengemenScaleAdd;
            }
            // 移動場所の登録
            m_MoveList.Add( vec );
            m_ScaleList.Add( totalScale );
            m_DepthList.Add( depth );
        }

    }

    private void SetCurrentCharacter( int _chara_num )
    {
        // A character key handed over by the previous scene overrides m_CurrentPos. It is matched
        // against the loaded status character_key and cleared, so it applies once.
        var take_over_chara_key = (string)m_csmanager.getNextSceneData( TakeOverCharacterKey);

        if (take_over_chara_key != null )
        {
            for( int i = 0; i < _chara_num; i++ )
            {
                if( m_CharacterStatus[ i ].character_key == take_over_chara_key )
                {
                    m_CurrentPos = i;
                    break;
                }
            }
            // シーン遷移からの情報を削除する
            m_csmanager.clearSceneData( TakeOverCharacterKey );
        }

        // Shows the center details and snaps the objects into place with rate 1 and no blink.
        ChangeStatus();
        SetTarget( m_CurrentPos, false );
    }

    /// <summary>
    /// Rotates _src by -_angle degrees using the 2D rotation matrix. For example, (-1, 0) at 90
    /// degrees becomes (0, 1).
    /// </summary>
    private Vector2 Rotate(Vector2 _src, float _angle)
    {
        Vector2 ans = new Vector2();
        float rad = -_angle * Mathf.Deg2Rad;
        ans.x = (_src.x * Mathf.Cos(rad)) - (_src.y * Mathf.Sin(rad));
        ans.y = (_src.x * Mathf.Sin(rad)) + (_src.y * Mathf.Cos(rad));

        return ans;
    }

    /// <summary>
    /// Both the base scene state and this scene's phase must be UPDATE. This rejects swipes during
    /// loading, fade and API waits.
    /// </summary>
    private bool IsButtonEnable()
    {
        if (GetState() != eSCENE_STATE.UPDATE)
        {
            Debug.Log("SceneBase not update "+GetState());
            return false;
        }

        if (m_Phase != eBoyFriendPhase.UPDATE)
        {
            Debug.Log("not end loading "+m_Phase);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Refreshes the bar, label, name, buttons and badge from the entry at m_CurrentPos, then
    /// restarts the bar label movement.
    /// </summary>
    private void ChangeStatus()
    {

        SetTexture( m_BlinkBarTexture, m_Texture[ m_CurrentPos ].bar );
        SetTexture( m_BlinkBarLabelTexture, m_Texture[ m_CurrentPos ].bar_text );
        SetTexture( m_NameTexture, m_Texture[ m_CurrentPos ].name );
        var status = m_CharacterStatus[ m_CurrentPos ].status;
        var first = ( status == 0 /*初回開始の場合*/ ) ? true : false;
        SetupButton( first );

        var badge = m_AlbumBadge;
        if( badge != null )
        {
            badge.SetBadge( m_CharacterAlbumBadge[ m_CurrentPos ].count );
        }

        m_BarLabelMove.Reset();
    }

    /// <summary>
    /// Keeps the widget's width and height, so assigning a texture of another size does not resize
    /// it.
    /// </summary>
    private void SetTexture( UITexture _uitexture, Texture _texture )
    {
        if( _uitexture == null )
        {
            Debug.LogError( "noting UITexture " + _texture.name );
            return;
        }

        // 値を一時的に退避させる
        int width = _uitexture.width;
        int height = _uitexture.height;
        // テクスチャーの設定
        _uitexture.mainTexture = _texture;
        // 先に取得していた値にしてぶれないようにする
        _uitexture.width = width;
        _uitexture.height = height;
    }

    //テクスチャーにjson で指定した領域だけ張り付ける
    private void LoadUITexture( UITexture _texture, string _path )
    {
        if( _texture == null )
        {
            Debug.LogWarning( "noting texture" );
            return;
        }

        Texture texture = null;
        var uv = LoadTexture( ref texture, _path );

        _texture.mainTexture = texture;
        // Yはキャンバスエディターと逆にしてるので反転させる
        float x = uv.width / _texture.mainTexture.width;
        float y = uv.height / _texture.mainTexture.height;

        float offsetY = 1 - y;
        y = 1 - offsetY;

        _texture.uvRect = new Rect( uv.x, offsetY, x, y );
    }

    /// <summary>
    /// Reads &lt;path&gt;.json for the integer UV_X, UV_Y, UV_W and UV_H values and for image_type,
    /// then loads &lt;path&gt;.&lt;image_type&gt;. Without the json file it returns an empty Rect
    /// and leaves _texture unchanged.
    /// </summary>
    private Rect LoadTexture( ref Texture _texture, string _path )
    {
        var json = CFileManager.LoadJson( _path + ".json", true );
        if( json == null )
        {
            Debug.LogWarning( "noting data" );
            return new Rect();
        }

        Rect uv = new Rect();
        uv.x = (int)json[ "UV_X" ];
        uv.y = (int)json[ "UV_Y" ];
        uv.width = (int)json[ "UV_W" ];
        uv.height = (int)json[ "UV_H" ];

        var extension = '.' + (string)json[ "image_type" ];

        _texture = CFileManager.LoadTexture( _path + extension, true );
        if( _texture == null )
        {
            Debug.LogWarning( "noting texture" );
        }

        return uv;
    }

    private void SetTarget( int _target_index, bool _effect = true )
    {
        // あとは交互の登録
        for (int i = 0; i < m_MoveObjectArray.Length; i++)
        {
            // Example with n = 4 and target 2: characters 2, 3, 0 and 1 go to slots 0, 1, 2 and 3.
            var pos = (_target_index + i) % m_MoveObjectArray.Length;
            var obj = m_MoveObjectArray[pos];
            var move = obj.GetComponent<CLarpMove>();
            var scale = obj.GetComponent<CLarpScale>();
            var texture = obj.GetComponent<UITexture>();

            float rate = ( i == 0 ) ? m_MoveRate_Main : m_MoveRate_Sub;
            if( _effect == false )
            {
                rate = 1;
            }

            // Move, scale and texture components are each optional; a missing one skips only that
            // part. Depth is applied at once, not lerped.
            if( move )
            {

                move.SetLarpRate( rate );
                move.SetTarget( m_MoveList[ i ] );
                move.StartRun();
            }
            if( scale )
            {
                Vector3 scaleVec = m_ScaleList[ i ];
                scale.SetLarpRate( rate );
                scale.SetTarget( scaleVec );
                scale.StartRun();
            }
            if( texture )
            {
                texture.depth = m_DepthList[ i ];
            }
        }

        // With the effect, both blinks start, and PhaseUpdate later swaps the displayed details
        // once the bar blink is past half.
        if( _effect == true )
        {
            m_BlinkPanel.StartBar();
            m_BlinkBar.StartBar();
            m_BlinkStart = true;
        }
    }

    private enum eBoyFriendPhase
    {
        API_WAIT,
        FADE_END,
        INIT,
        UPDATE,
        ERROR,
    }
}
