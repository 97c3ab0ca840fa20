/*
 * Exercises the team screen, the warrior registry and the amulet store of a logged-in game, with
 * accounts prepared on the server beforehand so each test starts from known packs and purchases.
 * Account logs a new account on, replays its purchases on that session and hands the name to
 * Game.Menu. Char and Shown read the team page's four Char_ slots, and Popup reads the warning
 * popup's text. The paid-pack test turns the static BillingAnswersPaid switch on and resets it in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reign;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class TeamStoreTests
{
	/// <summary>
	/// Warning text expected when an item costs more amulets than the account holds.
	/// </summary>
	const string NotEnough = "You do not have enough amulets to buy the item!";

	// a server session of the account, as the game holds one after logging in
	static string Session(string user)
	{
		// Sends the account name with the fixed password's md5 to call 3 and returns "ssid" from
		// element 0 of the answer.
		return JSON.Parse(Game.server.Call(3, new Dictionary<string, string> { { "user", user }, { "pwhash", WGLib.md5("secret1") } }))[0]["ssid"];
	}

	/// <summary>
	/// Adds at most one extra form field next to the session; with key null only ssid is sent.
	/// </summary>
	static JSONNode Call(int id, string ssid, string key = null, string value = null)
	{
		Dictionary<string, string> form = new Dictionary<string, string> { { "ssid", ssid } };
		if(key != null) form[key] = value;
		return JSON.Parse(Game.server.Call(id, form))[0];
	}

	// an account that already bought the given amulet packs and store items
	static string Account(int[] packs, int buys = 0)
	{
		// Each pack id goes to call 22, and each buy goes to call 23 as item 1 at cost 50, all on
		// one session. The name is returned for Game.Menu to log in with.
		string user = Game.NewAccount(), ssid = Session(user);
		foreach(int p in packs) Call(22, ssid, "item_id", p.ToString());
		for(int i = 0; i < buys; i++) Call(23, ssid, "sp", "{\"item_id\":1,\"item_cost\":50}");
		return user;
	}

	/// <summary>
	/// Returns null when slot j is not on screen, so a page with fewer warriors leaves gaps that
	/// Shown drops.
	/// </summary>
	static WGCharacters Char(int j) { GameObject go = GameObject.Find("Interface/Char_" + j); return go ? go.GetComponent<WGInterfaceTeamChar>().character : null; }
	/// <summary>
	/// Names of the visible Char_1 to Char_4 warriors in slot order; empty when a filter leaves
	/// none.
	/// </summary>
	static string[] Shown() { return Enumerable.Range(1, 4).Select(Char).Where(c => c != null).Select(c => c.charname).ToArray(); }
	static string Popup() { return Game.Label("ScenesPopupWarning(Clone)/text"); }

	[Fact]
	public void TeamScreenShowsTheTeamAndPagesThroughOwnedWarriorsWithTheirInfo()
	{
		using(Game g = Game.Menu(Account(new int[0], 2)))
		{
			g.Do("click teamButton");
			// A fresh account's four team slots hold these names in order.
			Assert.Equal(new[] { "Dareth Sardor", "Branis", "Corric", "Rosen" }, Enumerable.Range(1, 4).Select(i => Game.Label("Slot_" + i + "/charname")));
			List<WGCharacters> owned = Game.Find<WGInterfaceTeam>("Interface").filteredCharacters;
			// With two store buys made, the owned list holds six warriors.
			Assert.Equal(6, owned.Count);
			Assert.Equal(owned.Take(4).Select(c => c.charname), Shown());
			// Next scrolls by one warrior rather than a page: owned 1 to 4 follow owned 0 to 3.
			g.Do("click nextPageButton");
			Assert.Equal(owned.Skip(1).Take(4).Select(c => c.charname), Shown());
			// Two steps back from offset 1 wrap round, first to offset 0 and then to 5, showing
			// owned[5], [0], [1] and [2].
			g.Do("click lastPageButton");
			g.Do("click lastPageButton");
			Assert.Equal(new[] { owned[5], owned[0], owned[1], owned[2] }.Select(c => c.charname), Shown());
			// Char_2 now holds owned[0]; its info panel blocks paging until Back closes it.
			g.Do("click Char_2/InfoButton");
			Assert.Equal(owned[0].charname, Game.Label("Info/Text_1"));
			Assert.Equal(owned[0].health.ToString(), Game.Label("Info/Text_2"));
			Assert.Contains("not clickable", g.Do("click nextPageButton"));
			g.Do("click Info/BackButton");
			Assert.Null(GameObject.Find("Info"));
			// One step forward from offset 5 wraps to offset 0.
			g.Do("click nextPageButton");
			Assert.Equal(owned.Take(4).Select(c => c.charname), Shown());
			Assert.Empty(g.Errors);
		}
	}

	// pages the owned list until a warrior out of the team shows; gives its place and the slot of its class (else 3)
	static int OutOfTeam(Game g, out int slot)
	{
		// True when the warrior on Char_k is not in teamPool by cid; it reads Char(k), so slot k
		// must be on screen.
		Func<int, bool> free = k => !g.manager.teamPool.Any(t => t.cid == Char(k).cid);
		while(!Enumerable.Range(1, 4).Any(free)) g.Do("click nextPageButton");
		int j = Enumerable.Range(1, 4).First(free);
		slot = 3;
		// Takes the last team slot whose class matches the warrior's, which the drag test expects
		// the drop to succeed on; 3 when none matches.
		for(int i = 0; i < 4; i++) if(g.manager.teamPool[i].prof == Char(j).prof) slot = i + 1;
		return j;
	}

	/// <summary>
	/// Last sound line in the log, read under the log's lock; Last throws if no sound line has been
	/// logged.
	/// </summary>
	static string Sound() { lock(Runtime.log) return Runtime.log.Last(l => l.StartsWith("sound")); }

	[Fact]
	public void DraggingAWarriorOntoASlotPutsItInTheTeamForTheNextLogin()
	{
		string user = Account(new int[0], 1);
		int slot, cid;
		using(Game g = Game.Menu(user))
		{
			g.Do("click teamButton");
			int j = OutOfTeam(g, out slot);
			WGCharacters pick = Char(j);
			cid = pick.cid;
			g.Do("drag Char_" + j + "/avatardrag Slot_" + slot);
			Assert.Equal(pick.charname, Game.Label("Slot_" + slot + "/charname"));
			Assert.Equal(cid, g.manager.teamPool[slot - 1].cid);
			Assert.Equal("sound ok", Sound());
			// the same warrior again on its slot, or its class on another slot: refused
			g.Do("drag Char_" + j + "/avatardrag Slot_" + slot);
			Assert.Equal("sound error", Sound());
			// Moves to the next slot round the four, so slot 3 gives 4 and slot 4 gives 1.
			g.Do("drag Char_" + j + "/avatardrag Slot_" + (slot % 4 + 1));
			Assert.Equal("sound error", Sound());
			// The refused drops leave exactly one copy of the warrior in the team.
			Assert.Equal(1, g.manager.teamPool.Count(t => t.cid == cid));
			Assert.Empty(g.Errors);
		}
		// A second login as the same user must show the change was kept.
		using(Game g = Game.Menu(user))
		{
			Assert.Equal(cid, g.manager.teamPool[slot - 1].cid);
			g.Do("click teamButton");
			Assert.Equal(g.manager.LoadChar(cid).charname, Game.Label("Slot_" + slot + "/charname"));
		}
	}

	[Fact]
	public void ADropWhoseSessionExpiredKeepsTheTeamAndReturnsToLogin()
	{
		using(Game g = Game.Menu(Account(new int[0], 1)))
		{
			g.Do("click teamButton");
			int[] team = g.manager.teamPool.Select(t => t.cid).ToArray();
			int slot, j = OutOfTeam(g, out slot);
			// With a session the server does not know, the drop is refused with the expiry popup
			// and the team stays as it was.
			g.manager.ssid = "expired";
			g.Do("drag Char_" + j + "/avatardrag Slot_" + slot);
			Assert.Equal("Your session has expired, please log on again.", Popup());
			Assert.Equal(team, g.manager.teamPool.Select(t => t.cid).ToArray());
			g.Do("click ScenesPopupWarning(Clone)/noButton");
			Assert.Equal("WG_Scene_Login", g.Scene);
		}
	}

	[Fact]
	public void SearchNarrowsTheOwnedWarriorsByClassAndStars()
	{
		using(Game g = Game.Menu())
		{
			g.Do("click teamButton");
			g.Do("click Interface/searchButton");
			// Paging is blocked while the search panel is open.
			Assert.Contains("not clickable", g.Do("click nextPageButton"));
			g.Do("click Class_1");
			Assert.Equal(0f, Game.Find<UISprite>("Class_1").alpha);
			g.Do("click Search/searchButton");
			// The class 1 filter leaves three owned warriors, and searching closes the panel.
			Assert.Equal(new[] { "Branis", "Corric", "Rosen" }, Shown());
			Assert.Null(GameObject.Find("Search"));
			g.Do("click Interface/searchButton");
			g.Do("click clearSearchButton");
			Assert.Equal(0f, Game.Find<UISprite>("Class_8").alpha);
			g.Do("click Class_8");
			g.Do("click Search/searchButton");
			Assert.Equal(new[] { "Corric" }, Shown());
			g.Do("click Interface/searchButton");
			// Picking a star level clears Stars/0; clear turns it back on.
			g.Do("toggle Stars/2");
			Assert.False(Game.Find<UIToggle>("Stars/0").value);
			g.Do("click Search/searchButton");
			Assert.Empty(Shown());
			g.Do("click Interface/searchButton");
			g.Do("click clearSearchButton");
			Assert.True(Game.Find<UIToggle>("Stars/0").value);
			// Back closes the search; the list then shows no warriors, while paging becomes
			// clickable again.
			g.Do("click backButton");
			Assert.Null(GameObject.Find("Search"));
			Assert.Empty(Shown());
			Assert.DoesNotContain("not clickable", g.Do("click nextPageButton"));
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void RegistryShowsAllWarriorsTenAPageWithUnownedOnesHidden()
	{
		using(Game g = Game.Menu())
		{
			g.Do("click teamButton");
			g.Do("click shopButton");
			Assert.Null(GameObject.Find("Slot_1"));
			// 301 warriors at ten per page fill 31 pages, and the last page holds only ShopSlot_1
			// (301 = 30×10 + 1). The check page*10+j ≤ 301 gives which slots exist. ShopSlot_2 is
			// still absent after the loop's 31st click, so next does not wrap past the last page.
			for(int page = 0; page < 31; page++, g.Do("click shopNextButton"))
				for(int j = 1; j <= 10; j++)
				{
					GameObject slot = GameObject.Find("ShopSlot_" + j);
					Assert.Equal(page * 10 + j <= 301, slot != null);
					if(!slot) continue;
					WGCharacters c = slot.GetComponent<WGInterfaceShopSlot>().character;
					// An unowned warrior shows "???", a model tinted with red 0 and no info
					// button.
					bool owned = g.manager.ownedChampions[c.cid];
					Assert.Equal(owned ? c.charname : "???", Game.Label("ShopSlot_" + j + "/charnameLabel"));
					Assert.Equal(owned ? 1f : 0f, Game.Find<UITexture>("ShopSlot_" + j + "/modelSprite").color.r);
					Assert.Equal(owned, GameObject.Find("ShopSlot_" + j + "/info") != null);
				}
			Assert.Null(GameObject.Find("ShopSlot_2"));
			for(int page = 0; page < 40; page++) g.Do("click shopBackButton");
			// First slot on this page with an info button, which is the first owned warrior shown;
			// its info title must repeat its name.
			int first = Enumerable.Range(1, 10).First(j => GameObject.Find("ShopSlot_" + j + "/info"));
			g.Do("click ShopSlot_" + first + "/info");
			Assert.Equal(Game.Label("ShopSlot_" + first + "/charnameLabel"), Game.Label("Info/Text_1"));
			g.Do("click Info/BackButton");
			// Going back to the team hides the registry and restores the team slots.
			g.Do("click teamButton");
			Assert.Null(GameObject.Find("Shop"));
			Assert.Equal("Dareth Sardor", Game.Label("Slot_1/charname"));
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void BuyingABundleSpendsAmuletsAndShowsEachWonWarrior()
	{
		// Pack 2 pays for the bundle; after the purchase, 530 amulets remain on both the manager
		// and the label.
		using(Game g = Game.Menu(Account(new[] { 2 })))
		{
			g.Do("click storeButton");
			Assert.Equal("Ancient Warrior", Game.Label("Item_1/container_item_name_txt"));
			g.Do("click 1_Bundles");
			Assert.Equal("Ancient Bundle", Game.Label("Item_1/container_item_name_txt"));
			Assert.Null(GameObject.Find("Item_3"));
			g.Do("click Item_1/container_info_button");
			Assert.Equal("Three ancient warriors you do not own yet.", Popup());
			int before = g.manager.ownedChampions.Count(o => o);
			g.Do("click Item_1/container_buy_button");
			Assert.Equal(530, g.manager.gold);
			Assert.Equal("530", Game.Label("amuletsLabel"));
			Assert.Equal(before + 3, g.manager.ownedChampions.Count(o => o));
			// The server's owned list for this session, read after the purchase.
			JSONNode owned = Call(4, g.manager.ssid)["champions"];
			List<string> won = new List<string>();
			// Each of the three popups names one won warrior; exit moves to the next, and the last
			// exit closes them.
			for(int i = 0; i < 3; i++, g.Do("click WGGuiStorePopup(Clone)/exitButton"))
				won.Add(Game.Label("WGGuiStorePopup(Clone)/itemCountLabel"));
			Assert.Null(GameObject.Find("WGGuiStorePopup(Clone)"));
			Assert.Equal(3, won.Distinct().Count());
			// Removing every server-owned name must empty the list, so each won warrior is owned
			// on the server.
			for(int i = 0; i < owned.Count; i++) won.Remove(g.manager.LoadChar(owned[i]["id"].AsInt).charname);
			Assert.Empty(won);
			Assert.Empty(g.Errors);
		}
	}

	[Fact]
	public void BuyingWithTooFewAmuletsWarnsAndSpendsNothing()
	{
		using(Game g = Game.Menu())
		{
			g.Do("click storeButton");
			// A new account holds 100 amulets, too few for Item_3, and both the manager and the
			// server keep 100.
			g.Do("click Item_3/container_buy_button");
			Assert.Equal(NotEnough, Popup());
			Assert.Equal(100, g.manager.gold);
			Assert.Equal(100, Call(18, g.manager.ssid)["amulets"].AsInt);
			Assert.Null(GameObject.Find("WGGuiStorePopup(Clone)"));
		}
	}

	[Fact]
	public void ATierIsClosedOnceAllOfItIsOwnedAndSealedPackagesAreNeverSold()
	{
		int all = 0;
		// Tier 1's full count is read in a separate game before the account is built from it.
		using(Game g = Game.Menu()) all = WGGameManager.Characters.CountByTierAll(1);
		// The account is set up so that one more Item_1 purchase fills tier 1, as the check after
		// the click shows. That button then disables while Item_2 stays enabled.
		using(Game g = Game.Menu(Account(new[] { 4, 3 }, all - 5)))
		{
			g.Do("click storeButton");
			Assert.True(Game.Find<UIButton>("Item_1/container_buy_button").isEnabled);
			g.Do("click Item_1/container_buy_button");
			Assert.Equal(all, WGGameManager.Characters.CountByTierOwned(1));
			Assert.False(Game.Find<UIButton>("Item_1/container_buy_button").isEnabled);
			Assert.True(Game.Find<UIButton>("Item_2/container_buy_button").isEnabled);
			// The Mysteries tab shows Sealed Vault, but its buy button takes no click.
			g.Do("click 3_Mysteries");
			Assert.Equal("Sealed Vault", Game.Label("Item_1/container_item_name_txt"));
			Assert.Contains("not clickable", g.Do("click Item_1/container_buy_button"));
		}
	}

	[Fact]
	public void UnpaidAmuletPacksCreditNothing()
	{
		using(Game g = Game.Menu())
		{
			g.Do("click storeButton");
			// Buy amulets opens the IAP scene; unpaid billing brings the not-completed popup and
			// adds no credit.
			g.Do("click buy_amulets_button");
			Assert.Equal("WG_Scene_IAP", g.Scene);
			Assert.Equal("Pouch of Amulets", Game.Label("Pack_1/container_item_name_txt"));
			Assert.Equal("49.99", Game.Label("Pack_5/container_cost_txt"));
			g.Do("click Pack_2/container_buy_button");
			Assert.Equal("The purchase was not completed.", Popup());
			Assert.Equal("100", Game.Label("amuletsLabel"));
			Assert.Equal(100, Call(18, g.manager.ssid)["amulets"].AsInt);
		}
	}

	[Fact]
	public void PaidAmuletPacksAreCreditedByTheServer()
	{
		// Static switch; finally turns it off again so later tests see unpaid billing.
		InAppPurchaseManager.BillingAnswersPaid = true;
		try
		{
			using(Game g = Game.Menu())
			{
				g.Do("click iapButton");
				g.Do("click Pack_2/container_buy_button");
				// Pack_2 raises 100 amulets to 650, and the label, the manager and the server all
				// agree.
				Assert.Equal("650", Game.Label("amuletsLabel"));
				Assert.Equal(650, g.manager.gold);
				Assert.Equal(650, Call(18, g.manager.ssid)["amulets"].AsInt);
				Assert.Equal("Thank you! Your amulets have been added.", Popup());
				Assert.Empty(g.Errors);
			}
		}
		finally { InAppPurchaseManager.BillingAnswersPaid = false; }
	}
}
