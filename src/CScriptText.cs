//------------------------------------------------------------------------------
//	テキスト格納する
//------------------------------------------------------------------------------
using UnityEngine;
using System.Collections;

public class CScriptText {
	/// <summary>
	/// AddText and PrepareSetMessage index the wait and effect arrays by character position.
	/// Converted text must therefore fit in 128 characters, and a message given to
	/// PrepareSetMessage in 124.
	/// </summary>
	const int m_WaitSize = 128;
	/// <summary>
	/// An empty string marks a free command slot; AddCommand writes to slot 0 when none is free.
	/// </summary>
	const int m_CommandSize = 128;
	static string m_Text;					//テキスト
	static string[] m_CommandList;			//コマンドリスト
	static int[] m_CommandPosition;			//コマンド位置情報
	static float[] m_WaitList;				//ウェイト情報リスト
	static float m_WaitStart;				//ウェイト加算エリア
	static bool m_isText;					//テキストタグ
	static bool m_End;
	static Hashtable m_TempHash;
	static UILabelExt.Effect mEffect;
	static UILabelExt.Effect[] m_EffectList;
	
	static ArrayList m_taglist;
	
	private CScriptText() {
		m_Text = string.Empty;
		m_isText = false;
		m_WaitList = new float[m_WaitSize];
		m_EffectList = new UILabelExt.Effect[m_WaitSize];
		WaitInit();
		
		m_taglist = new ArrayList();
	}

	public enum ResultCode{
		None,
		Wait,
		SpeedChange,
		Command,
	} 

	static void WaitInit(){
		if( m_WaitList == null || m_WaitList.Length == 0 ){
			m_WaitList = new float[m_WaitSize];
		}
		for( int i = 0 ; i < m_WaitSize ; i++ ){
			// The large value marks unused slots as never reached, so PrepareGetMessageCount stops
			// at the end of the real text.
			m_WaitList[i] = 1000000.0f;
		}
		if( m_EffectList == null || m_EffectList.Length == 0 ){
			m_EffectList = new UILabelExt.Effect[m_WaitSize];
		}
		for( int i = 0 ; i < m_WaitSize ; i++ ){
			m_EffectList[i] = UILabelExt.Effect.None;
		}
		mEffect = UILabelExt.Effect.None;
		
		m_WaitStart = 0.0f;
		
		if( m_CommandList == null || m_CommandList.Length == 0 ){
			m_CommandList = new string[m_CommandSize];
			m_CommandPosition = new int[m_CommandSize];
		}
		for( int i = 0 ; i < m_CommandSize ; i++ ){
			m_CommandList[i] = string.Empty;
			m_CommandPosition[i] =0;
		}

		m_taglist = new ArrayList();
	}
	
	/// <summary>
	/// Gives each new character the running time and the current effect, then advances the time by
	/// GetMesSpdBase()/60. After '、' or '。' it also adds GetMesSpdConv()*0.125. With a base of 3,
	/// "あ。い" gets times 0, 0.05 and 0.1 + 0.125 × conv.
	/// </summary>
	static void AddText( string _add ){
		int add = _add.Length;
		for( int i = 0 ; i < add ; i++ ){
			m_WaitList[ m_Text.Length + i ] = m_WaitStart;
			m_EffectList[ m_Text.Length + i ] = mEffect;
			m_WaitStart += COption.GetMesSpdBase() / 60.0f;
			if( _add[i] == '、' || _add[i] == '。' ){
				m_WaitStart +=COption.GetMesSpdConv() * 0.125f; 
			}
		}
		m_Text += _add;
	}
	
	/// <summary>
	/// The command's position is the current text length, which is the index of the next character
	/// added.
	/// </summary>
	static void AddCommand( string _command ) {
		int pos=0;
		for( int i = 0 ; i < m_CommandSize ; i++ ){
			if( m_CommandList[i] == string.Empty ){
				pos = i;
				break;
			}
		}
		m_CommandList[pos] = _command;
		m_CommandPosition[pos] = m_Text.Length;
	}
	
	/// <summary>
	/// Handles a closing tag, whose name lies between "&lt;/" and "&gt;". A ruby close sets the
	/// length of the latest ruby tag. Shake and speed closes queue a tag such as "/speedval", b and
	/// shadow turn the effect off, and other names are skipped.
	/// </summary>
	static string endtag( string _text ) {
		int end = _text.IndexOf( ">" );
		string name = _text.Substring(2,end-2);
		switch(name){
		case "ruby":
			UpdateTag( "ruby" );
			_text = _text.Substring(end+1);
			break;
		case "shakewindow":
		case "shakedisplay":
		case "shakebackground":
		case "speedval":
		case "speedper":
			AddTag( _text.Substring(1,end-1) );
			_text = _text.Substring(end+1);
			break;
		case "shadow":
		case "b":
			mEffect = UILabelExt.Effect.None;	
			_text = _text.Substring(end+1);
			break;
		default:
			_text = _text.Substring(end+1);
			break;
		}
		return( _text );
	}
	
	static void AddTag( string _tag ){
		CScriptParserStruct.sTextTag tag = new CScriptParserStruct.sTextTag();
		tag.m_text = _tag;
		tag.m_wait = m_WaitStart;
		tag.m_pos = m_Text.Length;
		tag.m_len = 0;
		
		m_taglist.Add( tag );
	}
	
	/// <summary>
	/// Searches from the newest tag backwards and sets the first match's length to the number of
	/// characters added since it opened. The tag is then stored back at the same index.
	/// </summary>
	static void UpdateTag( string _tag ){
		for( int i = m_taglist.Count-1 ; i >= 0 ; i-- ){
			CScriptParserStruct.sTextTag tag = (CScriptParserStruct.sTextTag)m_taglist[i];
			if( tag.m_text.StartsWith( _tag ) ){
				tag.m_len = m_Text.Length - tag.m_pos;
				m_taglist[i] = tag;
				break;
			}
		}
	}
	
	/// <summary>
	/// Splits the tag at '=' and then at a space. "&lt;wait=500&gt;" gives name "wait" and value
	/// "500". "&lt;img id=71&gt;" first gives "img id" and "71", then the space split leaves name
	/// "img" and value "id".
	/// </summary>
	static string tag( string _text ) {
		int end = _text.IndexOf( ">" );
		string name = _text.Substring(1,end-1);
		string num="0";

		int eqindex = name.IndexOf("=");		// xml2に記述されている<img id=71>と<img id = 71>の両方を考慮して検索する
		if( eqindex >= 0 ){
			num = name.Substring(eqindex+1).Trim();
			name = name.Substring(0,eqindex).Trim();
		}
		int spaceindex = name.IndexOf(" ");
		if( spaceindex >= 0 ){
			num = name.Substring(spaceindex+1);
			name = name.Substring(0,spaceindex);
		}
		
		switch(name){
		case "img":
			AddTag( _text.Substring(1,end-1) );
			AddText( "　" );
			_text = _text.Substring(end+1);
			break;
		case "firstname":
			AddText( CProfile.GetFirstName() );
			_text = _text.Substring(end+1);
			break;
		case "familyname":
			AddText( CProfile.GetFamilyName() );
			_text = _text.Substring(end+1);
			break;
		case "ruby":
			end = _text.IndexOf( ">" );
			string ruby = _text.Substring(1,end-1);
			Debug.Log("t:"+ruby);
			AddTag( ruby );
			_text = _text.Substring(end+1);
			break;
		case "command":
			end = _text.IndexOf( "</command>" );
			// Nine characters skip "<command>" and ten skip "</command>". Everything between them
			// is queued as one tag.
			string command = _text.Substring(9,end-9);
			Debug.Log("t:"+command);
			AddTag( "command ="+command );
			_text = _text.Substring(end+10);
			break;
		case "br":
			AddText( "\n" );
			_text = _text.Substring(end+1);
			break;
		case "silent":
			_text = _text.Substring(end+1);
			break;
		case "text":
			m_isText = true;
			_text = _text.Substring(6);
			break;
		case "emb_str":
			_text = _text.Substring(end+1);
			break;
		case "emb_num":
			if( m_TempHash != null ){
				Debug.Log( num );
				if( m_TempHash.ContainsKey( num ) ){
					AddText( ((int)m_TempHash[num]).ToString() );
				}
			}
			_text = _text.Substring(end+1);
			break;
		case "num name":
			if( m_TempHash != null ){
				Debug.Log( num );
				if( m_TempHash.ContainsKey( num ) ){
					AddText( ((int)m_TempHash[num]).ToString() );
				}
			}
			_text = _text.Substring(end+1);
			break;
		case "wait":
			Debug.Log("wait");
			// The value is in milliseconds scaled by GetMesSpdConv(), so "<wait=500>" with a
			// factor of 2 delays every later character by 1.0.
			m_WaitStart +=  ( float.Parse(num, System.Globalization.CultureInfo.InvariantCulture)/1000.0f ) * COption.GetMesSpdConv(); 
			_text = _text.Substring(end+1);
			break;
		case "b":
			mEffect = UILabelExt.Effect.Outline;
			_text = _text.Substring(end+1);
			break;
		case "shadow":
			mEffect = UILabelExt.Effect.Shadow;	
			_text = _text.Substring(end+1);
			break;
		case "speedval":
		case "speedper":
		case "shakewindow":
		case "shakedisplay":
		case "shakebackground":
			AddTag( _text.Substring(1,end-1) );
			_text = _text.Substring(end+1);
			break;

		case "border color":
		default:
			AddTag( _text.Substring(1,end-1) );
			_text = _text.Substring(end+1);
			break;
		}
		return( _text );
	}
	
	/// <summary>
	/// Consumes one step of input: a single character or one whole tag. Text mode is checked first,
	/// so tags inside &lt;text&gt; are copied literally. "&lt;/" is checked before '&lt;' so
	/// closing tags are not parsed as opening ones.
	/// </summary>
	static string aaa( string _text ){
		if( m_isText ){
			if( _text.StartsWith( "</text>" ) ){
				_text = _text.Substring(7);
				m_isText = false;
			} else {
				AddText( _text.Substring(0,1) );
				_text = _text.Substring(1);
			}
		}else if( _text.StartsWith( "</" ) ){
			_text = endtag(_text);
		}else if( _text[0] == '<' ){
			_text = tag( _text );
		}else{
			AddText( _text.Substring(0,1) );
			_text = _text.Substring(1);
		}
		return( _text );
	}
	
	/// <summary>
	/// Resets all state, then feeds the input through aaa until nothing is left and returns the
	/// visible text. Waits, effects and tags stay in the static fields for the Prepare and GetTag
	/// calls that follow.
	/// </summary>
	public static string ConvertFullText( string _text, Hashtable _temphash = null ) {
		m_TempHash = _temphash;
		WaitInit();
		m_Text = string.Empty;
		m_isText = false;
		while( _text.Length != 0 ) {
			_text = aaa( _text );
		}
		return( m_Text );
	}
	
	public static UILabelExt.Effect[] GetEffectList(){
		return( m_EffectList );
	}
	public static UILabelExt.Effect[] GetNoneEffectList(){
		UILabelExt.Effect[] neffectlist = new UILabelExt.Effect[m_WaitSize];
		for( int i = 0 ; i < m_WaitSize ; i++ ){
			neffectlist[i] = UILabelExt.Effect.None;
		}
		return( neffectlist );
	}
	
	/// <summary>
	/// Makes room for one character inserted at idx. Commands at or after idx move one place on.
	/// Each wait from the end down to idx+1 takes its predecessor's time plus GetMesSpdBase(), and
	/// the last entry is dropped.
	/// </summary>
	public static void MessageShift( int idx ){
		for( int i = 0 ; i < m_CommandSize ; i++ ){
			if( m_CommandList[i] != string.Empty ){
				if( m_CommandPosition[i] >= idx ){
					m_CommandPosition[i]++;
				}
			}
		}
		for( int i = m_WaitSize - 1 ; i > idx ; i-- ){
			m_WaitList[i] = m_WaitList[i-1] + COption.GetMesSpdBase();
		}
	}

	//原作はフォントテーブルを持っていて、かつ文字列を一文字ずつチェックして改行するコードになっていたが
	//不要箇所を簡略化して、最低限の機能を残してある。
	static bool check_small( int _c ){
		if( _c >= 0 && _c < 0x81 || _c >= 0xFF61 && _c < 0xFFA0
		   || _c >= 0xF8F0 && _c < 0xF8F4 )
		{
			return true;
		}
		return( false );
	}
	
	public static int GetMessageWidth( string _s )
	{
		int sum = 0;
		for( int i=0; i<_s.Length; i++ )
		{
			int c = _s[i];
			int width = 2;
			if( check_small(c) )
			{
				width = 1;
			}
			sum += width;
		}
		return( sum );
	}
	
	public static string PrepareSetMessage( string _s, bool effectshift=false ){
		if( m_WaitList == null ){
			WaitInit();
		}
		for( int i = 0 ; i < 4 ; i++ ){
			m_WaitList[ _s.Length + i ] = m_WaitStart;
			m_WaitStart += COption.GetMesSpdBase() / 60.0f;
		}
		
		string ret=string.Empty;
		int width=0;
		int effectshiftcount=0;
		for( int i = 0 ; i < _s.Length ; i++ )
		{
			int c = (int)_s[i];
			//スマフォ用にサイズをいびつにしてあったり、文字キレ対策でワケがわからない数値になってるが。
			int addsize = 82;
			if( check_small(c) )
			{
				addsize = 41;
			}
			if( _s[i] != '\n' ){
				// Breaks before any character that would pass 1394. Seventeen wide characters at
				// 82 fill 1394 exactly, so the 18th starts a new line; narrow characters at 41
				// allow 34. A '\n' in the input resets the width.
				if( width + addsize >  1394 ) {
					width = 0;
					ret += "\n";
					if( effectshift == true ){
						// Shifts the effects one place right from the break so they stay aligned
						// with the inserted line feeds. effectshiftcount accounts for breaks
						// already added.
						for( int l = m_EffectList.Length-1 ; l >= i+effectshiftcount ; l-- ){
							m_EffectList[l] = m_EffectList[l-1];
						}
						effectshiftcount++;
					}
				}
				width += addsize;
			}else{
				width = 0;
			}
			ret += (char)(c);
		}
		
		return( ret );
	}
	public static int PrepareGetTagCount( int _pos, int _meslen, int _taglen, float _count ){
		// Spreads the message's display time evenly over the tag. Waits of 0 and 1.0 with a tag
		// length of 4 give 0.25 per step, so a count of 0.6 returns 2; the result is capped at the
		// tag length.
		float per = ( m_WaitList[_pos+_meslen] - m_WaitList[_pos] ) / _taglen;
		int ret = (int)(_count/per);
		if( ret > _taglen ) ret = _taglen;
		return(ret);
	}
	/// <summary>
	/// Returns the index of the first character not yet due. With waits 0, 0.05, 0.1 and a count of
	/// 0.07 it returns 2, and it never exceeds the text length.
	/// </summary>
	public static int PrepareGetMessageCount( string _text,  float _count ){
		int ret = _text.Length;
		for( int i = 0 ; i < m_WaitSize ; i++ ){
			if( m_WaitList[i] >= _count ){
				ret = i;
				break;
			}
		}
		if( ret > _text.Length ) ret = _text.Length;
		return(ret);
	}
	/// <summary>
	/// Hands out queued tags in the order they were added, one per call, and only once the count
	/// reaches the front tag's time.
	/// </summary>
	public static bool GetTag( float _count, ref CScriptParserStruct.sTextTag _tag ){
		if( m_taglist.Count == 0 ) return( false );
		CScriptParserStruct.sTextTag tag = (CScriptParserStruct.sTextTag)m_taglist[0];
		if( tag.m_wait <= _count ){
			m_taglist.RemoveAt(0);
			_tag = tag;
			return( true );
		}
		return( false );
	}
}
