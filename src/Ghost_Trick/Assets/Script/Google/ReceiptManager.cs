using System.Collections;

namespace ReceiptSyori
{
	/// <summary>
	/// 未消費レシートの保存
	/// サーバーへの送信と消費が終わるまでセーブデータに残し、中断しても再起動後に処理できるようにする
	/// </summary>
	public class ReceiptManager
	{
		const string FILE_PATH = "receipt/receiptdata.json";

		private static ReceiptManager instance;
		public static ReceiptManager Instance
		{
			get {
				if( instance == null ) {
					instance = new ReceiptManager();
				}
				return instance;
			}
		}

		private Hashtable m_data = new Hashtable();			// 種類 → レシートのリスト(古い順)

		/// <summary>
		/// セーブデータから読み込む
		/// </summary>
		public void initData()
		{
			m_data = CFileManager.LoadJson( FILE_PATH, false );
			if( m_data == null ) {
				m_data = new Hashtable();
			}
		}

		/// <summary>
		/// 保存しているレシート数
		/// </summary>
		public int getFactor()
		{
			int count = 0;
			foreach( ArrayList list in m_data.Values ) {
				count += list.Count;
			}
			return count;
		}

		/// <summary>
		/// _key のレシートの _index 番目(1から)、なければnull
		/// </summary>
		public string getData( int _index, string _key )
		{
			ArrayList list = (ArrayList)m_data[_key];
			if( list == null || _index < 1 || _index > list.Count ) {
				return null;
			}
			return (string)list[_index - 1];
		}

		/// <summary>
		/// レシートを追加(同じレシートは一つだけ)
		/// </summary>
		public void add( string _receipt, string _key )
		{
			ArrayList list = (ArrayList)m_data[_key];
			if( list == null ) {
				list = new ArrayList();
				m_data[_key] = list;
			}
			if( !list.Contains( _receipt ) ) {
				list.Add( _receipt );
				CFileManager.Save( FILE_PATH, m_data );
			}
		}

		/// <summary>
		/// _key の一番古いレシートを削除(消費が終わったもの)
		/// </summary>
		public void delete( string _key )
		{
			ArrayList list = (ArrayList)m_data[_key];
			if( list != null && list.Count > 0 ) {
				list.RemoveAt( 0 );
				CFileManager.Save( FILE_PATH, m_data );
			}
		}
	}
}
