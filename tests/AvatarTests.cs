// My Room's closet and the scroll lists, in-process through the game's code. The server round trips (get_item_list,
// equip_avator_item, delete_avatar_batch) wait for CWebApi: an answer is handed to CWebApiUserData's item handling, or
// saved where CWebApiUserData.TypeObject saves a player.equip_item object.
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AvatarTests
{
	const int HAIR = 0, TOPS = 2;

	[Fact]
	public void ItemsTheServerSendsAreGroupedByCategory()
	{
		CWebApiUserData user = NewPlayer();
		Receive(user, Item("TOPS", "tops_02", 0), Item("HAIR", "hair_01", 0), Item("TOPS", "tops_01", 0), Item("USABLE", "ticket_01", 0));

		// My Room first asks for the headers of the avatars it holds and lacks.
		Assert.Equal(new[] { "hair_01", "tops_01", "tops_02" }, CAvatarManager.Instance.CheckLoadAvatarJson().OrderBy(k => k));
		Header("hair_01", HAIR, "Short bob");
		Header("tops_01", TOPS, "White blouse");
		Header("tops_02", TOPS, "Blue knit");
		Assert.Empty(CAvatarManager.Instance.CheckLoadAvatarJson());

		CSceneMyRoom room = OpenMyRoom();
		Assert.Equal(new[] { "tops_01", "tops_02" }, CAvatarManager.Instance.GetTypeAvatars(TOPS).Select(a => a.m_key_name));
		Assert.Equal("Short bob", CAvatarManager.Instance.GetTypeAvatars(HAIR).Single().m_name);
		Assert.Equal(3, CAvatarManager.Instance.GetHaveAvatarCount());
		Assert.True(CObjectLoad.PlayerItemTypeJson("USABLE").ContainsKey("ticket_01"));

		// The TOPS button lists the two tops on the closet's item page.
		UICamera.Press(GameObject.Find("TOPS"));
		CScrollNormal items = (CScrollNormal)Field(room, "m_ScrollItem");
		Assert.Equal(new[] { "tops_01", "tops_02" }, items.GetList().Where(o => o.activeSelf).Select(o => o.name));
		Assert.True(((CScrollPageNoInput)Field(room, "m_Scroll")).IsPagePrev());

		// A later answer with a count of 0 (sold) takes the item out of the closet.
		Receive(user, Item("TOPS", "tops_02", 0, 0));
		CAvatarManager.Instance.LoadItemJson();
		Assert.Equal("tops_01", CAvatarManager.Instance.GetTypeAvatars(TOPS).Single().m_key_name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ACategoryThatMayNotBeLeftEmptyKeepsItsItemOnASecondTap()
	{
		TwoTops(0);
		Equip(TOPS, "tops_02");
		CSceneMyRoom room = OpenMyRoom();
		Field(room, "m_NotRemoveEquipArray", new[] { CButtonCloset.eAVATER_CATEGORY.TOPS });
		Assert.Null(EquipKeySent(room, "tops_02"));
		Assert.Equal("tops_01", EquipKeySent(room, "tops_01"));
	}

	[Fact]
	public void ANewItemsBadgeClearsOnceSeen()
	{
		CWebApiUserData user = TwoTops(1);

		CSceneMyRoom room = OpenMyRoom();
		Assert.True(Shown("TOPS", "New"));
		UICamera.Press(GameObject.Find("TOPS"));
		Assert.True(Shown("tops_01", "New"));
		Assert.False(Shown("tops_02", "New"));
		Call(room, "UpdateEquip");
		Assert.False(Shown("TOPS", "New"));

		// Until the server has deleted the badge, a reload shows it again.
		Reload();
		Assert.True(IsNew("tops_01"));

		// delete_avatar_batch succeeded: the cleared badge is saved.
		UICamera.Press(GameObject.Find("TOPS"));
		room.Complete(0, new CWebApi.CSendData { m_type = CWebApiUrl.eTYPE.DELETE_AVATAR_BATCH }, false);
		Reload();
		Assert.False(IsNew("tops_01"));

		// The server's badge state for an item wins over the saved one.
		Hashtable again = Item("TOPS", "tops_01", 0);
		again["batch_status"] = 1;
		Receive(user, again);
		Reload();
		Assert.True(IsNew("tops_01"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheScrollRateFollowsADrag()
	{
		GameHost.Setup(true);
		CScrollNormal list = new GameObject("List").AddComponent<CScrollNormal>();
		for (int i = 0; i < 10; i++) new GameObject("Item" + i).transform.parent = list.transform;
		list.Setup();   // 10 rows of 120 in an area of 800: 400 to scroll

		Drag(0, 200, 5);
		Assert.Equal(0.5f, list.GetScrollRate(), 3);
		Drag(0, -80, 2);
		Assert.Equal(0.3f, list.GetScrollRate(), 3);
		Drag(0, 800, 4);
		Assert.Equal(1.0f, list.GetScrollRate(), 3);

		// Held by its scroll bar, the list ignores the finger.
		list.SetActive(false);
		Drag(0, -200, 5);
		Assert.Equal(1.0f, list.GetScrollRate(), 3);
	}

	// ---- helpers ----

	// A fresh player, with the config (save-data key) and the sound manager loaded.
	static CWebApiUserData NewPlayer()
	{
		GameHost.Setup(true);
		Scenes.Build("GlobalConfig");
		Scenes.Build("SoundManager");
		return new GameObject("CWebApiUserData").AddComponent<CWebApiUserData>();
	}

	// A new player holding two tops, the first new (know 1) or not, with their headers.
	static CWebApiUserData TwoTops(int know)
	{
		CWebApiUserData user = NewPlayer();
		Receive(user, Item("TOPS", "tops_01", know), Item("TOPS", "tops_02", 0));
		Header("tops_01", TOPS, "White blouse");
		Header("tops_02", TOPS, "Blue knit");
		return user;
	}

	static Hashtable Item(string type, string key, int know, int count = 1)
	{
		return new Hashtable { { "type", "player.item" }, { "player_item_type", type }, { "item_key", key }, { "count", count }, { "know", know }, { "inc_date", "20150401120000" } };
	}

	// CWebApiUserData's handling of the player.item objects of one answer.
	static void Receive(CWebApiUserData user, params Hashtable[] objects)
	{
		foreach (Hashtable o in objects) Call(user, "TypeObjectItem", o);
		Call(user, "TypeObjectItemSave");
	}

	// An item's header and thumbnail, where their download puts them.
	static void Header(string key, int category, string title)
	{
		Hashtable header = new Hashtable { { "type", "item.header" }, { "title", title }, { "avator_type", category } };
		CFileManager.Save("item/" + key + "/header.json", CJson.getString(header));
		CFileManager.Save("item/" + key + "/item_image_s.png", new byte[32]);
	}

	// A player.equip_item object of an answer, saved as CWebApiUserData.TypeObject saves it.
	static void Equip(int index, string key)
	{
		Hashtable o = new Hashtable { { "type", "player.equip_item" }, { "equip_index", index }, { "item_key", key } };
		CFileManager.SaveObject("player.equip_item/" + index + "/header.json", CJson.getString(o));
	}

	// My Room as PhaseInit leaves it once the item headers are there, with the closet opened. The scene itself stays
	// disabled: its web view waits for CWebViewMakeURL.
	static CSceneMyRoom OpenMyRoom()
	{
		Scenes.Build("MyRoom");
		CSceneMyRoom room = GameObject.Find("SceneObject").GetComponent<CSceneMyRoom>();
		room.enabled = false;
		Reload();
		Call(room, "UpdateEquip");
		((CScrollPageNoInput)Field(room, "m_Scroll")).Setup();
		((CScrollNormal)Field(room, "m_ScrollCategory")).Setup();
		((CScrollNormal)Field(room, "m_ScrollItem")).SetupNoLayout();
		return room;
	}

	static void Reload()
	{
		CAvatarManager.Instance.LoadItemJson();
		CAvatarManager.Instance.LoadEquipAvatarJson();
		CAvatarManager.Instance.LoadBadgeFlagFile();
	}

	static bool IsNew(string key)
	{
		return CAvatarManager.Instance.GetTypeAvatars(TOPS).Single(a => a.m_key_name == key).m_new_get;
	}

	static bool Shown(string obj, string mark)
	{
		return GameObject.Find(obj).transform.Find(mark).gameObject.activeSelf;
	}

	// The key My Room would send to equip_avator_item for a tap on an item of the TOPS page, or null when it sends none.
	static string EquipKeySent(CSceneMyRoom room, string key)
	{
		object[] args = { TOPS, key };
		bool send = (bool)room.GetType().GetMethod("IsEquipEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(room, args);
		return send ? (string)args[1] : null;
	}

	// A finger that touches the screen's centre, moves by (dx, dy) UI units in even steps, one a frame, and leaves.
	static void Drag(float dx, float dy, int steps)
	{
		Input.QueueTouch(360, 640, TouchPhase.Began);
		for (int i = 1; i <= steps; i++) Input.QueueTouch(360 + dx * i / steps, 640 + dy * i / steps, TouchPhase.Moved);
		Input.QueueTouch(360 + dx, 640 + dy, TouchPhase.Ended);
		GameHost.Step(steps + 2);
	}

	static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	static object Field(object target, string name, object value = null)
	{
		FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		if (value != null) f.SetValue(target, value);
		return f.GetValue(target);
	}
}
