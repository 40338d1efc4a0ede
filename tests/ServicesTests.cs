/*
 * Plays whole services from a new game: inventory, quests, the reset, the night, fishing, the item
 * description, notices and shop prices. NewGame seeds the engine's random numbers so every test
 * gets the same world, and Game also closes the quest detail that a new game opens. BuildCampfire,
 * Use and Counter are shared steps. The later assertions read preferences and singletons that
 * these steps change, such as coins, quest stages and status values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The services (items, quests, reset, night), fishing, the item description and the notices, driven from the start.</summary>
public class ServicesTests {
	static ItemsActivity Items { get { return ItemsActivity.getInstance(); } }
	static MainActivity Main { get { return MainActivity.getInstance(); } }

	/// <summary>A new game in the same world every time: the starting cells are drawn with the engine's random numbers, whose state would otherwise depend on the tests run before.</summary>
	static ScenarioManager NewGame() {
		Random.InitState(0);
		return Play.NewGame();
	}

	static ScenarioManager Game() {
		ScenarioManager sm = NewGame();
		// A new game opens the quest detail, which is closed here before the test plays on.
		Play.Click("QuestDetailGUI.hide");
		return sm;
	}

	/// <summary>With the wood and stone it costs, the hammer builds a campfire beside the character; returns its tile.</summary>
	static int BuildCampfire(ScenarioManager sm) {
		Items.addInventoryNumObject("WOOD", 5);
		Items.addInventoryNumObject("STONE", 2);
		Play.Click("MainGUI.selectTool", "HAMMER");
		Play.Click("MainGUI.selectHability", "1");
		Play.Click("StructuresGUI.selectStructure", ((int)Params.Structure.CAMPFIRE).ToString());
		// Targets the tile next to the character's node.
		int tile = sm.current_node + 1;
		Play.Tap(tile);
		// Waits up to 500 frames for code 17 to appear on that tile, then turns the hammer off
		// before the next taps.
		for (int i = 0; i < 500 && sm.cell.structure[tile] != 17; i++) Engine.Frame();
		Play.Click("MainGUI.disableActiveHabilities");
		return tile;
	}

	static void TapObject(ScenarioManager sm, Transform t) {
		Vector3 p = sm.cam.WorldToScreenPoint(t.position);
		Commands.Tap(new Vector2(p.x, p.y));
	}

	static string Counter() {
		ElementCounterAnim c = Main.element_counter;
		// Shows the change label only while it is active. For example, it reads "0 +20" during the
		// count and "20" once it ends.
		return c.value.text + (c.change_value.gameObject.activeSelf ? " " + c.change_value.text : "");
	}

	[Fact]
	public void InventoryGainsAndSpendsSurviveRestart() {
		Game();
		// The shovel's second ability takes soil from tiles 36 and 27, giving 2. The first ability
		// puts one back on 36, leaving Soil x1. Both that count and the lowered height 0 of tile
		// 27 must survive the restart.
		Play.Click("MainGUI.selectTool", "SHOVEL");
		Play.Click("MainGUI.selectHability", "2");
		Play.Tap(36);
		Engine.Run(2);
		Play.Tap(27);
		Engine.Run(2);
		Assert.Equal("2", Play.Pref("ITEM_SOIL"));
		Play.Click("MainGUI.selectHability", "1");
		Play.Tap(36);
		Engine.Run(2);
		Play.Click("InventoryGUI.show");
		Assert.True(Play.Shown("Soil x1"));
		Play.Restart();
		Play.Click("MainTitle.StartButton");
		Engine.Run(3);
		Play.Click("InventoryGUI.show");
		Assert.True(Play.Shown("Soil x1"));
		Assert.Equal(0, Scenes.Scenario.cell.h[27]);
	}

	[Fact]
	public void QuestOfferedCountedAndRewarded() {
		ScenarioManager sm = NewGame();
		Assert.True(Play.Shown("New quest"));
		Assert.True(Play.Shown("Build a campfire"));
		// The quest count is 1 while the campfire quest is open and 0 once it is built. It pays 20
		// coins, unlocks the well and table recipes and moves the quest to stage 2.
		Assert.Equal("1", Play.Pref("current_quest_56_count"));
		Play.Click("QuestDetailGUI.hide");
		BuildCampfire(sm);
		Assert.Equal("0", Play.Pref("current_quest_56_count"));
		Assert.Equal("20", Play.Pref("ITEM_COIN"));
		Assert.True(Main.checkCraftRecipe("WELL") && Main.checkCraftRecipe("TABLE"));
		Assert.Equal("2", Play.Pref("current_quest_56"));
		Assert.True(Play.Shown("Find the radar"));
	}

	[Fact]
	public void OwnedToolRewardUnlocksItsRecipeAndMakingItCompletesTheMakeQuest() {
		ScenarioManager sm = Game();
		// Puts quest 71 straight into stage 2, phase 2. Arriving on cell 71 grants the sickle and
		// saw at level 1, unlocks the saw recipe and moves to stage 3.
		AppPlayerPrefs.recordValue("current_quest_71", "2", AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("current_quest_71_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
		sm.Teleport(71);
		Engine.Run(4);
		Assert.Equal("1", Play.Pref("SICKLE_LV"));
		Assert.Equal("1", Play.Pref("SAW_LV"));
		Assert.True(Main.checkCraftRecipe("SAW"));
		Assert.Equal("3", Play.Pref("current_quest_71"));
		Items.addInventoryNumObject("WOOD", 2);
		Items.addInventoryNumObject("METAL", 2);
		// Crafting the saw from 2 wood and 2 metal raises SAW_LV to 2, moves to phase 3 and pays
		// 80 coins.
		Play.Click("CraftGUI.showCraft", "false");
		Play.Click("CraftGUI.craft", "SAW");
		Assert.Equal("2", Play.Pref("SAW_LV"));
		Assert.Equal("3", Play.Pref("current_quest_71_phase"));
		Assert.Equal("80", Play.Pref("ITEM_COIN"));
	}

	[Fact]
	public void ResetFromOptionsStartsNewGameAtCell56() {
		ScenarioManager sm = Game();
		int tile = BuildCampfire(sm);
		Play.Restart();
		// The campfire is still on its tile after the restart.
		Assert.Equal(17, Scenes.Scenario.cell.structure[tile]);
		Play.Click("MainTitle.showOptions");
		Play.Click("MainTitle.toggleQuality");
		Play.Click("MainTitle.showReset");
		Assert.True(Play.Shown("Reset the game?"));
		// DeleteAll sets coins back to 0 but keeps the low-quality setting. The new game starts on
		// cell 56 with the tile empty, three tents, and the first quest offered again.
		Play.Click("MainTitle.DeleteAll");
		Assert.Equal("0", Play.Pref("ITEM_COIN"));
		Assert.Equal("1", Play.Pref("Quality_low"));
		Play.Click("MainTitle.StartButton");
		sm = Scenes.Scenario;
		for (int i = 0; i < 3000 && (sm.cell == null || sm.nodes[0] == null); i++) Engine.Frame();
		Engine.Run(1);
		Assert.Equal(56, sm.current_cell);
		Assert.Equal(-1, sm.cell.structure[tile]);
		Assert.Equal("3", Play.Pref("TENT_count"));
		Assert.True(Play.Shown("Build a campfire"));
	}

	[Fact]
	public void NightStopsWalkingUntilCampfire() {
		ScenarioManager sm = Game();
		// Waiting brings night, and the character will not walk to tile 19 while afraid. Once a
		// campfire stands, the fear ends and the same tap arrives.
		Play.Click("ToolsGUI.wait");
		Engine.Run(3);
		Assert.False(Main.climate.b_day);
		Assert.True(Main.b_night_afraid);
		Play.Tap(19);
		Engine.Run(3);
		Assert.NotEqual(19, sm.current_node);
		Assert.True(Play.Shown("too dark"));
		BuildCampfire(sm);
		Assert.False(Main.b_night_afraid);
		Play.Tap(19);
		Engine.Run(3);
		Assert.Equal(19, sm.current_node);
	}

	/// <summary>Opens the item from the inventory, presses its button, returns the change of a status value.</summary>
	static int Use(string key, string status) {
		int before = Items.getStatusParam(status);
		Play.Click("InventoryGUI.show");
		Play.Click("InventoryGUI.selectItem", key);
		Play.Click("DescriptionGUI.use");
		// Each item is added once, so its count must be 0 after a single use.
		Assert.Equal(0u, Items.getInventoryNumObject(key));
		return Items.getStatusParam(status) - before;
	}

	[Fact]
	public void DescriptionEatsDrinksAndUses() {
		Game();
		foreach (string key in new[] { "MUSHROOM_YELLOW", "MILK", "VEGETABLES_SOUP", "BANDAGE", "HEALTH_POTION", "WOOD" })
			Items.addInventoryNumObject(key, 1);
		Items.setStatusParam("HEALTH", 50);
		Items.setStatusParam("THIRST", 50);
		Play.Click("InventoryGUI.show");
		Play.Click("InventoryGUI.selectItem", "MUSHROOM_YELLOW");
		Assert.True(Play.Shown("Yellow mushroom") && Play.Shown("EAT"));
		// Health starts at 50 and the yellow mushroom takes 15, leaving 35. Ten seconds later
		// health is 30 or less, so it has kept falling.
		Assert.Equal(-15, Use("MUSHROOM_YELLOW", "HEALTH"));
		Engine.Run(10);
		Assert.True(Items.getStatusParam("HEALTH") <= 30);
		Assert.Equal(10, Use("MILK", "THIRST"));
		Assert.Equal(15, Use("VEGETABLES_SOUP", "HEALTH"));
		// Wood opens without an eat button, while the bandage shows USE.
		Play.Click("InventoryGUI.selectItem", "WOOD");
		Assert.False(Commands.Find("DescriptionGUI").GetComponent<DescriptionGUI>().eat_btn.activeSelf);
		Play.Click("InventoryGUI.selectItem", "BANDAGE");
		Assert.True(Play.Shown("USE"));
		Assert.Equal(30, Use("BANDAGE", "HEALTH"));
		// From health 10 the potion adds 90.
		Items.setStatusParam("HEALTH", 10);
		Assert.Equal(90, Use("HEALTH_POTION", "HEALTH"));
	}

	[Fact]
	public void NoticesQueueAndCounterAnimates() {
		ScenarioManager sm = Game();
		NotifyController n = Main.notify_controller;
		Items.addInventoryNumObject("APPLE", 2);
		BuildCampfire(sm);
		Engine.Run(0.5f);
		// The reward's 20 coins first show as "0 +20", then settle at "20" half a second later.
		Assert.Equal("0 +20", Counter());
		Engine.Run(0.5f);
		Assert.Equal("20", Counter());
		// The two unlocked recipes are noticed in turn: WELL for about 2.2 s, then TABLE. The
		// panel sits at x 25 while a notice shows and at x 350 once the queue is done.
		Assert.Equal("New structure unlocked!", n.notify_text.text);
		Assert.Equal("WELL", n.icon.sprite.name);
		Assert.Equal(25f, n.notify_panel.anchoredPosition.x, 1);
		Engine.Run(1.6f);
		Assert.Equal("WELL", n.icon.sprite.name);
		Engine.Run(0.6f);
		Assert.Equal("TABLE", n.icon.sprite.name);
		Engine.Run(4);
		Assert.Equal(350f, n.notify_panel.anchoredPosition.x, 1);
		Play.Click("InventoryGUI.show");
		Play.Click("InventoryGUI.selectItem", "APPLE");
		Play.Click("DescriptionGUI.use");
		Engine.Run(0.5f);
		// Eating one of the two apples shows "2 -1", then "1".
		Assert.Equal("2 -1", Counter());
		Engine.Run(0.5f);
		Assert.Equal("1", Counter());
	}

	[Fact]
	public void FishingWithLarvaOrShrimp() {
		ScenarioManager sm = Game();
		// The walk to tile 26 brings the character next to the fish signal on node 34.
		Play.Tap(26);
		Engine.Run(3);
		Transform signal = sm.nodes[34].transform.Find("Fish_signal");
		TapObject(sm, signal);
		Engine.Run(1);
		Assert.True(Play.Shown("We need a fishing rod"));
		Items.addInventoryNumObject("FISHINGROD", 1);
		Items.addInventoryNumObject("LARVA", 1);
		Items.addInventoryNumObject("SHRIMP", 1);
		// Three more seconds pass before the second tap on the signal.
		Engine.Run(3);
		TapObject(sm, signal);
		// With a rod and both baits, the signal offers one action per bait and hides itself. The
		// second action uses the shrimp, keeps the larva and gives exactly one fish out of FISH1
		// to FISH4.
		Assert.True(Play.Shown("Fish with Larva") && Play.Shown("Fish with Shrimp"));
		Assert.False(signal.gameObject.activeSelf);
		Play.Click("ActionsGUI.selectAction", "2");
		Assert.Equal(0u, Items.getInventoryNumObject("SHRIMP"));
		Assert.Equal(1u, Items.getInventoryNumObject("LARVA"));
		Assert.Equal(1, Enumerable.Range(1, 4).Sum(i => (int)Items.getInventoryNumObject("FISH" + i)));
	}

	[Fact]
	public void ShopPricesHalfWhenLovedAndByIntelligenceWhenSelling() {
		ScenarioManager sm = Game();
		sm.Teleport(58, true);
		Engine.Run(4);
		Assert.Equal(58, sm.current_cell);
		Items.addInventoryNumObject("COIN", 100);
		Items.addInventoryNumObject("FISH4", 1);
		Play.Click("ShopGUI.showMode", "buyer");
		// Bread costs 8, so 100 becomes 92.
		Play.Click("ShopGUI.AddItem", "BREAD");
		Assert.Equal("8", Commands.Find("ShopGUI").GetComponent<ShopGUI>().coins.text);
		Play.Click("ShopGUI.pressButton");
		Assert.Equal(92u, Items.getInventoryNumObject("COIN"));
		Items.addInventoryNumObject("PAINT", 1);
		Play.Click("InventoryGUI.selectItem", "PAINT");
		// After the paint is used, bread costs 4 (92 to 88). Selling FISH4 then pays 12, bringing
		// the coins to 100.
		Play.Click("DescriptionGUI.use");
		Play.Click("ShopGUI.showMode", "buyer");
		Play.Click("ShopGUI.AddItem", "BREAD");
		Play.Click("ShopGUI.pressButton");
		Assert.Equal(88u, Items.getInventoryNumObject("COIN"));
		Assert.Equal(2u, Items.getInventoryNumObject("BREAD"));
		Play.Click("ShopGUI.showMode", "seller");
		Play.Click("ShopGUI.AddItem", "FISH4");
		Play.Click("ShopGUI.pressButton");
		Assert.Equal(100u, Items.getInventoryNumObject("COIN"));
		// With INTELLIGENCE at 10, one bread sells for 6, bringing 100 to 106.
		Items.setStatusParam("INTELLIGENCE", 10);
		Play.Click("ShopGUI.showMode", "seller");
		Play.Click("ShopGUI.AddItem", "BREAD");
		Play.Click("ShopGUI.pressButton");
		Assert.Equal(106u, Items.getInventoryNumObject("COIN"));
	}

	[Fact]
	public void CountsNeverBelowZeroAndMovingNeedsHealthAndFood() {
		ScenarioManager sm = Game();
		Items.addInventoryNumObject("STONE", 2);
		// Removing 5 of 2 stones stops at 0 instead of wrapping the unsigned count. The counter
		// shows the real drop of 2, not 5.
		Items.removeInventoryNumObject("STONE", 5, true);
		Assert.Equal(0u, Items.getInventoryNumObject("STONE"));
		Assert.Equal(0u, Items.getInventoryNumObject("NEVER_OWNED"));
		Engine.Run(0.5f);
		Assert.Equal("2 -2", Counter());
		// With HUNGRY at 0 the character cannot move and stays on node 35. At 50 the same tap
		// reaches node 36.
		Items.setStatusParam("HUNGRY", 0);
		Assert.False(Items.CanMove());
		Play.Tap(36);
		Engine.Run(2);
		Assert.Equal(35, sm.current_node);
		Assert.True(Play.Shown("We can't move now!"));
		Items.setStatusParam("HUNGRY", 50);
		Assert.True(Items.CanMove());
		Play.Tap(36);
		Engine.Run(2);
		Assert.Equal(36, sm.current_node);
	}
}
