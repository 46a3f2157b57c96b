using System.Collections;
using Xunit;

public class JsonTests
{
	[Fact]
	public void CJsonmapReadsWhatCJsonWrites()
	{
		Hashtable inner = new Hashtable { { "count", 3 }, { "flag", true } };
		Hashtable row = new Hashtable { { "key", "item_01" } };
		Hashtable data = new Hashtable
		{
			{ "name", "Sora\tnext/slash" },
			{ "level", 12 },
			{ "off", false },
			{ "inner", inner },
			{ "tags", new ArrayList { "a", "b" } },
			{ "rows", new ArrayList { row } },
			{ "none", null },
		};

		Hashtable read = CJsonmap.getData(CJson.getString(data));

		Assert.Equal("Sora\tnext/slash", read["name"]);
		Assert.Equal(12, read["level"]);
		Assert.Equal(false, read["off"]);
		Assert.Equal(3, ((Hashtable)read["inner"])["count"]);
		Assert.Equal(true, ((Hashtable)read["inner"])["flag"]);
		Assert.Equal(new ArrayList { "a", "b" }, (ArrayList)read["tags"]);
		Assert.Equal("item_01", ((Hashtable)((ArrayList)read["rows"])[0])["key"]);
		Assert.True(read.ContainsKey("none"));
		Assert.Null(read["none"]);
	}
}
