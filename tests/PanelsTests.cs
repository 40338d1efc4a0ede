/*
 * Plays the panels as a player would: each test starts a new game, sometimes moves it to a cell
 * with At and reshapes that cell with Flat, then clicks, taps and runs the engine loop before
 * checking the panel's fields and the saved preferences. The helpers are meant to run in order. At
 * comes first, then Flat, then TapLandmark, because the landmark is looked up only after Flat has
 * reloaded the cell. Gui and Open read any panel the same way, and Items and Num read the
 * inventory singleton that buying, selling and quest checks change.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The map, the shop, the quest detail, the rune sites and the actions menu.</summary>
public class PanelsTests {
	/// <summary>
	/// Finds the scene object named after the panel type, for example "MapGUI", and returns that
	/// component from it, so each panel object must carry its type's name.
	/// </summary>
	static T Gui<T>() where T : Component { return Commands.Find(typeof(T).Name).GetComponent<T>(); }
	/// <summary>
	/// A panel counts as open when its first child object is active, not when the panel object
	/// itself is.
	/// </summary>
	static bool Open(Component gui) { return gui.transform.GetChild(0).gameObject.activeSelf; }
	static ItemsActivity Items { get { return ItemsActivity.getInstance(); } }
	/// <summary>
	/// Counts are unsigned, so the assertions compare them with values such as 2u.
	/// </summary>
	static uint Num(string key) { return Items.getInventoryNumObject(key); }

	/// <summary>A new game taken to a cell by the teleporter.</summary>
	static ScenarioManager At(int cell) {
		ScenarioManager sm = Play.NewGame();
		sm.Teleport(cell);
		// A teleport completes over several frames. This loop waits up to 1000 frames for the
		// saved current_cell to match. If it never matches, the loop simply ends and the later
		// assertions fail.
		for (int i = 0; i < 1000 && Play.Pref("current_cell") != cell.ToString(); i++) Engine.Frame();
		Engine.Run(1);
		return sm;
	}

	/// <summary>The current cell made flat ground at height 2, then edited, saved and loaded again.</summary>
	static void Flat(ScenarioManager sm, Action<Cell> edit = null) {
		Cell c = sm.cell;
		// Sets every tile to height 2 and clears water, rocks, vegetation, structures, decoration
		// and harvest to -1, so nothing stands between the character and the landmark.
		for (int i = 0; i < c.h.Length; i++) {
			c.h[i] = 2;
			c.water_level[i] = c.rocks[i] = c.vegetation[i] = c.structure[i] = c.decoration[i] = c.harvest[i] = -1;
		}
		// The edit runs after the clearing. So Flat(sm, c => c.structure[20] = 17) leaves exactly
		// one structure on the cell.
		if (edit != null) edit(c);
		// The cell is saved and then preloaded so the scene is rebuilt from the edited arrays;
		// changing the arrays alone would leave the built scene as it was.
		sm.SaveCellData();
		sm.preloadCell(sm.current_cell);
		Engine.Run(1);
	}

	/// <summary>Taps the landmark of the cell and waits while the character walks to it.</summary>
	static void TapLandmark(ScenarioManager sm) {
		Transform t = sm.GetComponentInChildren<LocationController>().transform;
		// Aims 1.5 world units above the landmark's origin and converts that point to screen
		// pixels with the scenario camera.
		Vector3 p = sm.cam.WorldToScreenPoint(t.position + Vector3.up * 1.5f);
		Commands.Tap(new Vector2(p.x, p.y));
		// Six seconds covers the walk to the landmark and the opening of its panel.
		Engine.Run(6);
	}

	[Fact]
	public void MapShowsDiscoveredCellsAndItsTutorialOnce() {
		ScenarioManager sm = Play.NewGame();
		MapGUI map = Gui<MapGUI>();
		Play.Click("MapGUI.show");
		Assert.True(Open(map));
		Assert.Equal("MAP", map.title.text);
		// Only the start cell is discovered here. With 144 cells that is 0.7%, shown as 0%.
		Assert.Equal("EXPLORED 0%", map.exploration.text);
		Assert.Equal("T. " + MainActivity.getInstance().temperature + "º", map.temperature.text);
		Assert.True(Play.Shown("This is the map of the island"));
		// The first showing records map_tuto as 1, which is why the tutorial text is gone the
		// second time the map opens.
		Assert.Equal("1", Play.Pref("map_tuto"));
		Assert.False(map.map_slots[56].hidden_GO.activeSelf);
		Assert.True(map.map_slots[57].hidden_GO.activeSelf);
		// The character marker is parented under the slot of the current cell, 56.
		Assert.Equal(map.map_slots[56].transform, map.Mun_position.transform.parent);
		Assert.Equal(map.spaceship_icon, map.map_slots[56].location_icon.sprite);
		Assert.Equal(map.camp_icon, map.map_slots[58].location_icon.sprite);
		Assert.Equal(map.runes_icon, map.map_slots[19].location_icon.sprite);
		Assert.Null(map.map_slots[53].location_icon.sprite);
		Play.Click("MapGUI.hide");
		Assert.False(Open(map));
		// Writes the discovered flags straight into the preferences, and the map reads them at its
		// next show. With the start cell that makes four cells of 144, 2.8%, and the map shows 2%.
		for (int c = 57; c <= 59; c++) AppPlayerPrefs.recordValue("cell_" + c + "_discovered", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		Play.Click("MapGUI.show");
		Assert.Equal("EXPLORED 2%", map.exploration.text);
		Assert.False(map.map_slots[57].hidden_GO.activeSelf);
		Assert.False(Play.Shown("This is the map of the island"));
	}

	[Fact]
	public void MapButtonsFollowTheMode() {
		ScenarioManager sm = Play.NewGame();
		MapGUI map = Gui<MapGUI>();
		Func<int, bool> button = id => map.map_slots[id].location_background.GetComponent<Button>().enabled;
		Play.Click("MapGUI.show");
		// In the plain mode neither the portal slot 11 nor slot 5 has an enabled button.
		Assert.False(button(11) || button(5));
		Assert.Equal(map.portal_icon, map.map_slots[11].location_icon.sprite);
		// Calling Click on the slot goes around the disabled button, yet after six seconds the
		// character is still on cell 56 and the map is still open.
		map.map_slots[11].Click();
		Engine.Run(6);
		Assert.Equal(56, sm.current_cell);
		Assert.True(Open(map));
		// PORTAL mode enables only slot 11, shows the teleport message and swaps in the selected
		// portal sprite. HARVOUR mode then reverses all three for slot 5.
		map.ShowMap(MapGUI.Mode.PORTAL);
		Assert.True(button(11) && !button(5) && map.teleport_msg.activeSelf);
		Assert.Equal(map.portal_selected_icon, map.map_slots[11].location_icon.sprite);
		map.ShowMap(MapGUI.Mode.HARVOUR);
		Assert.True(!button(11) && button(5) && !map.teleport_msg.activeSelf);
		// The teleport tool opens the map in TELEPORT mode, where both slots are enabled and the
		// quest marker is hidden.
		Play.Click("ToolsGUI.TeleportMap");
		Assert.Equal(MapGUI.Mode.TELEPORT, map.map_mode);
		Assert.True(button(11) && button(5));
		Assert.Equal(map.map_slots[56].transform, map.Mun_position.transform.parent);
		Assert.False(map.Quest_position.activeSelf);
	}

	[Fact]
	public void ShopBuysFromAndSellsToTheCampOfCell58() {
		ScenarioManager sm = At(58);
		ShopGUI shop = Gui<ShopGUI>();
		Flat(sm);
		TapLandmark(sm);
		Assert.True(Open(shop));
		// Only active slots are the stock on offer, kept in the seller's order.
		ShopSlotItem[] stock = shop.seller_content.GetComponentsInChildren<ShopSlotItem>().Where(s => s.gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { "BREAD", "GRAPE", "STONE", "METAL", "BANDAGE", "VIOLET", "CAULDRON", "ROPE", "FRAGANCE" }, stock.Select(s => s.key));
		Assert.Equal("8c", stock[0].price.text);
		Assert.Equal("BUY", shop.transaction_btn_text.text);
		// Worked numbers: two breads at 8 and a grape at 5 put 21 in the basket. The coins text
		// shows the basket total, not the wallet. With 20 coins the transaction button hides.
		// Removing the grape leaves 16, the button returns, and buying leaves 20 - 16 = 4 coins.
		Items.addInventoryNumObject("COIN", 20);
		stock[0].action();
		stock[0].action();
		stock[1].action();
		Assert.Equal("21", shop.coins.text);
		Assert.False(shop.transaction_btn.gameObject.activeSelf);
		ShopSlotItem grape = shop.items_buyer[1];
		grape.action();
		// The removed slot is destroyed only at the end of the frame. After that, Unity's
		// overloaded == reports it as null.
		Engine.Frame();
		Assert.Equal("16", shop.coins.text);
		Assert.True(grape == null);
		Assert.True(shop.transaction_btn.gameObject.activeSelf);
		Play.Click("ShopGUI.pressButton");
		Assert.False(Open(shop));
		Assert.Equal(2u, Num("BREAD"));
		Assert.Equal(4u, Num("COIN"));

		// In seller mode bread pays 4c, half its 8c price. Two presses move both breads, so the
		// slot hides, and selling brings the coins to 4 + 8 = 12.
		Play.Click("ShopGUI.showMode", "seller");
		Assert.Equal("SELL", shop.transaction_btn_text.text);
		ShopSlotItem bread = shop.items_seller.Single(s => s.key == "BREAD");
		Assert.True(bread.gameObject.activeSelf);
		Assert.Equal("4c", bread.price.text);
		bread.action();
		bread.action();
		Assert.False(bread.gameObject.activeSelf);
		Assert.Equal("8", shop.coins.text);
		Play.Click("ShopGUI.pressButton");
		Assert.Equal(0u, Num("BREAD"));
		Assert.Equal(12u, Num("COIN"));
	}

	[Fact]
	public void HoldingASlotRepeatsFasterUntilReleased() {
		At(58);
		ShopGUI shop = Gui<ShopGUI>();
		Play.Click("ShopGUI.showMode", "buyer");
		ShopSlotItem stone = shop.seller_content.GetComponentsInChildren<ShopSlotItem>().First(s => s.key == "STONE");
		// Returns "0" while the basket is empty, because reading items_buyer[0] would throw.
		Func<string> count = () => shop.items_buyer.Count == 0 ? "0" : shop.items_buyer[0].item_count.text;
		// Holding gives nothing in the first 0.4 s, two stones by 1.1 s and eight by 2.0 s. That
		// is six in the last 0.9 s against two in the 0.7 s before, so the repeat speeds up. After
		// release the count stays at 8.
		stone.OnPointerDown(null);
		Engine.Run(0.4f);
		Assert.Equal("0", count());
		Engine.Run(0.7f);
		Assert.Equal("2", count());
		Engine.Run(0.9f);
		Assert.Equal("8", count());
		stone.OnPointerUp(null);
		Engine.Run(1);
		Assert.Equal("8", count());
	}

	[Fact]
	public void QuestDetailListsWhatTheQuestNeedsAndMapsItsPlace() {
		ScenarioManager sm = Play.NewGame();
		QuestDetailGUI detail = Gui<QuestDetailGUI>();
		// A new game opens the detail at once, with the ANK icon and the character name hidden.
		Assert.True(Open(detail));
		Assert.False(detail.ANK_icon.gameObject.activeSelf || detail.character_name.transform.parent.gameObject.activeSelf);
		Play.Click("QuestDetailGUI.hide");
		sm.Teleport(58);
		// Arriving on cell 58 offers its quest, which opens the detail within up to 1000 frames.
		for (int i = 0; i < 1000 && !Open(detail); i++) Engine.Frame();
		Assert.Equal("New quest", detail.title.text);
		Assert.Equal("Nuba", detail.character_name.text);
		Assert.Equal(new[] { true, true, false }, detail.item_slots.Select(s => s.activeSelf));
		Assert.Equal(new[] { "Wood", "5", "Stone", "3" }, new[] { detail.item_names[0].text, detail.item_quantities[0].text, detail.item_names[1].text, detail.item_quantities[1].text });
		Assert.False(detail.item_checks[0].activeSelf);
		Play.Click("QuestDetailGUI.hide");
		// Five wood meet the first need, so only the first check shows. Opened from the quest
		// list, the detail has an empty title rather than "New quest".
		Items.addInventoryNumObject("WOOD", 5);
		Play.Click("ToolsGUI.showQuests");
		Play.Click("QuestGUI.selectQuest", "1");
		Assert.Equal(string.Empty, detail.title.text);
		Assert.Equal(new[] { true, false }, detail.item_checks.Take(2).Select(c => c.activeSelf));
		// Asking for the map opens it in QUEST mode, with the quest marker under slot 58.
		Play.Click("QuestDetailGUI.showMap");
		MapGUI map = Gui<MapGUI>();
		Assert.Equal(MapGUI.Mode.QUEST, map.map_mode);
		Assert.True(map.Quest_position.activeSelf);
		Assert.Equal(map.map_slots[58].transform, map.Quest_position.transform.parent);
	}

	[Fact]
	public void RuneSiteIsClaimedWhenItsBuildingsStand() {
		ScenarioManager sm = At(19);
		RunesGUI runes = Gui<RunesGUI>();
		// Structure code 17 on tile 20 alone ticks only the middle check, shows two structure
		// slots and keeps the claim button hidden.
		Flat(sm, c => c.structure[20] = 17);
		TapLandmark(sm);
		Assert.True(Open(runes));
		Assert.Equal(new[] { false, true, false }, runes.checks.Select(c => c.activeSelf));
		Assert.Equal(new[] { true, true, false }, runes.structures_slots.Select(c => c.activeSelf));
		Assert.False(runes.claim_btn.activeSelf);
		Play.Click("RunesGUI.hide");
		Assert.Equal("1", Play.Pref("first_runes_found"));
		// Flat clears the cell again, so 17 must be set once more next to 19 on tile 21. With both
		// standing, the claim button shows and b_ready is set.
		Flat(sm, c => { c.structure[20] = 17; c.structure[21] = 19; });
		TapLandmark(sm);
		Assert.True(runes.claim_btn.activeSelf && runes.b_ready);
		Play.Click("RunesGUI.ClaimAction");
		Assert.False(Open(runes));
		// The claim records runes_19_type and n_claimed_runes, and the landmark becomes a village
		// with its rune object hidden.
		Assert.Equal("1", Play.Pref("runes_19_type"));
		Assert.Equal("1", Play.Pref("n_claimed_runes"));
		LocationController site = sm.GetComponentInChildren<LocationController>();
		Assert.Equal(LocationController.Type.VILLAGE, site.type);
		Assert.True(site.village_GO.activeSelf && !site.runes_GO.activeSelf);
		MapGUI map = Gui<MapGUI>();
		Play.Click("MapGUI.show");
		// On the map, slot 19 takes village_sprites[2] and slot 1 now shows the runes icon.
		Assert.Equal(map.village_sprites[2], map.map_slots[19].location_icon.sprite);
		Assert.Equal(map.runes_icon, map.map_slots[1].location_icon.sprite);
	}

}
