// SKELETON (wip): signatures only, filled by issue 7.
namespace ReceiptSyori
{
	public class ReceiptManager
	{
		private static ReceiptManager instance;
		public static ReceiptManager Instance { get { if (instance == null) instance = new ReceiptManager(); return instance; } }
		private static System.Exception Todo() { return new System.NotImplementedException("ReceiptManager (issue 7)"); }
		public void initData() { }
		public int getFactor() { throw Todo(); }
		public string getData(int _index, string _key) { throw Todo(); }
		public void add(string _receipt, string _key) { throw Todo(); }
		public void delete(string _key) { throw Todo(); }
	}
}
