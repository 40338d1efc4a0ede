/*
 * Drives the game's menus as a player would and checks the results. Each test starts a new game on
 * one fixed seed, presses buttons through Play.Click with "GUI.method" names, and advances
 * simulated time with Engine.Run or Wait. It then asserts on component state, on texts Play.Shown
 * finds, and on saved preferences. The helpers find each GUI by its type name, treat a menu as
 * open when its first child is active, and work on the current cell's 8 by 8 grid of 64 tiles.
 * Clear flattens the character's surroundings so tile-based tests start from known ground.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Tools, structures, plant, craft, mine, inventory, quests and pantry menus.</summary>
public class GuisTests {
	/// <summary>
	/// Both getters fetch the singleton on every access, so after Play.Restart they return the
	/// current instance and not one captured earlier.
	/// </summary>
	static MainActivity Main { get { return MainActivity.getInstance(); } }
	static ItemsActivity Items { get { return ItemsActivity.getInstance(); } }

	/// <summary>A new game on the same generated world every time.</summary>
	static ScenarioManager NewGame() {
		// Seeding Unity's generator before Play.NewGame makes the world the same on every run. The
		// tile indices, cell numbers 10, 56 and 82, and the mine materials asserted below depend
		// on that.
		UnityEngine.Random.InitState(7);
		return Play.NewGame();
	}

	static T Gui<T>() where T : Component {
		// Looks up the scene object named exactly after the type, for example "ToolsGUI", and
		// returns its component of that type.
		return Commands.Find(typeof(T).Name).GetComponent<T>();
	}

	static bool Open<T>() where T : Component {
		// Only the first child's active flag is read. The root object's own state plays no part in
		// whether a menu counts as open.
		return Gui<T>().transform.GetChild(0).gameObject.activeSelf;
	}

	/// <summary>Tiles whose edit marker is shown.</summary>
	static List<int> Marked(ScenarioManager sm) {
		// Checks all 64 tiles in index order, so the list comes back ascending. Tests compare it
		// with OrderBy-sorted expectations for that reason.
		return Enumerable.Range(0, 64).Where(i => sm.nodes[i].transform.Find("EditTile").gameObject.activeSelf).ToList();
	}

	/// <summary>The side neighbours of the character's tile.</summary>
	static int[] Around(ScenarioManager sm) {
		int n = sm.selectedNode.idx;
		// Tiles go row by row, 8 per row, so i / 8 is the row and i % 8 the column. The filter
		// drops indices off the grid and wraps to another row. For n = 16, 15 is row 1, column 7,
		// so it is dropped and {17, 24, 8} remain. Entries come in the order right, left, down,
		// up, as far as they survive.
		return new[] { n + 1, n - 1, n + 8, n - 8 }.Where(i => i >= 0 && i < 64 && (i / 8 == n / 8 || i % 8 == n % 8)).ToArray();
	}

	static void Give(string key, int n) {
		Items.addInventoryNumObject(key, n);
	}

	[Fact]
	public void ToolsMenuShowsOwnedToolsAndActs() {
		ScenarioManager sm = NewGame();
		ToolsGUI tools = Gui<ToolsGUI>();
		Give("TENT", 1);
		Give("TELEPORTER", 1);
		// The lantern is made available through a saved preference, not through an inventory item.
		AppPlayerPrefs.recordValue("LANTERN_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		Play.Click("ToolsGUI.show");
		Assert.True(Open<ToolsGUI>());
		// Checks icon slots 1 to 9. A slot counts as owned when its parent object is active, and
		// only the first four are expected.
		bool[] owned = Enumerable.Range(1, 9).Select(i => tools.tool_icons[i].transform.parent.gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { true, true, true, true, false, false, false, false, false }, owned);
		Assert.Equal("SAW-1", tools.tool_icons[4].sprite.name);
		Assert.True(tools.tent_GO.activeSelf && tools.lantern_GO.activeSelf && tools.teleporter_GO.activeSelf);
		Assert.True(Play.Shown("Water 100%") && Play.Shown("Lantern 100%") && Play.Shown("Wait for night"));

		// A tool: the menu closes and the main screen shows it.
		Play.Click("ToolsGUI.selectTool", "3");
		// Tool index 3 maps to Params.Tool.PICKAXE, and picking it closes the menu.
		Assert.False(Open<ToolsGUI>());
		Assert.Equal(Params.Tool.PICKAXE, Main.Main_GUI.selected_tool);
		Assert.Equal("PICKAXE-1", Main.Main_GUI.tool_icon.sprite.name);

		Play.Click("ToolsGUI.show");
		Play.Click("ToolsGUI.toogleLantern");
		Assert.True(Main.Main_GUI.b_lantern && Main.character.lantern.activeSelf);

		// Waiting passes the day, at a cost in thirst.
		int thirst = Items.getStatusParam("THIRST");
		Play.Click("ToolsGUI.show");
		Play.Click("ToolsGUI.wait");
		// Thirty simulated seconds are long enough for the wait to reach night here.
		Engine.Run(30);
		Assert.False(Main.climate.b_day);
		Assert.True(Items.getStatusParam("THIRST") <= thirst - 10);

		// Sleeping in the tent wears it (TENT_count 3 -> 2) and brings the day back.
		Play.Click("ToolsGUI.show");
		Assert.True(Play.Shown("Wait for day"));
		Play.Click("ToolsGUI.sleep");
		Assert.Equal("2", Play.Pref("TENT_count"));
		Engine.Run(30);
		Assert.True(Main.climate.b_day);
		// Morning after the sleep also leaves the lantern switched off.
		Assert.False(Main.Main_GUI.b_lantern);

		// The transporter takes the player home from another cell.
		sm.Teleport(10);
		// Frames after Teleport let the new cell load before current_cell is checked.
		Engine.Run(6);
		Assert.Equal(10, sm.current_cell);
		Play.Click("ToolsGUI.show");
		Play.Click("ToolsGUI.Teleport");
		Engine.Run(6);
		// Cell 56 is where this seeded game starts, which the transporter returns to.
		Assert.Equal(56, sm.current_cell);
	}

	[Fact]
	public void EachToolMarksItsTiles() {
		ScenarioManager sm = NewGame();
		Cell c = sm.cell;
		int me = sm.selectedNode.idx;
		// The later asserts index nb[3], so this relies on the seeded start tile having all four
		// neighbours on the grid.
		int[] nb = Clear(sm);
		c.rocks[nb[0]] = 0;
		c.rocks[nb[1]] = 0;
		// A rock raised to height 3 sits above the cleared height 2. The pickaxe skips it, and
		// only the second ability of tool 1 marks it.
		c.h[nb[1]] = 3;
		c.vegetation[nb[2]] = 1;
		// Structure id 19 is the table, as the building test below confirms.
		c.structure[nb[3]] = 19;
		Play.Click("ToolsGUI.selectTool", "3");
		Assert.Equal(new[] { nb[0] }, Marked(sm));
		Play.Click("ToolsGUI.selectTool", "4");
		Assert.Equal(new[] { nb[2] }, Marked(sm));
		Play.Click("ToolsGUI.selectTool", "1");
		Assert.Empty(Marked(sm));
		Play.Click("MainGUI.selectHability", "1");
		// Marked is ascending, so the expected tiles are sorted before comparing.
		Assert.Equal(new[] { me, nb[0], nb[2] }.OrderBy(i => i), Marked(sm));
		Play.Click("MainGUI.selectHability", "2");
		Assert.Equal(new[] { me, nb[0], nb[1], nb[2] }.OrderBy(i => i), Marked(sm));
		Play.Click("ToolsGUI.selectTool", "2");
		Play.Click("MainGUI.selectHability", "2");
		// With the structures tool, ability 2 marks only the tile that already holds a structure.
		// Ability 1 marks nothing and opens StructuresGUI.
		Assert.Equal(new[] { nb[3] }, Marked(sm));
		Play.Click("MainGUI.selectHability", "1");
		Assert.Empty(Marked(sm));
		Assert.True(Open<StructuresGUI>());
		// Opening the menu puts the tool away.
		Play.Click("ToolsGUI.show");
		Assert.Equal(Params.Tool.NONE, Main.Main_GUI.selected_tool);
		Assert.Empty(Marked(sm));
	}

	[Fact]
	public void CombatPausesTheMenuAndTheWaterGaugeFollowsThirst() {
		NewGame();
		ToolsGUI tools = Gui<ToolsGUI>();
		Give("TENT", 1);
		// Thirst is lowered by 25, which the gauge then shows as half full.
		Main.character.drinkSomething(0, -25, true, true);
		Main.character.combat_enabled = true;
		Play.Click("ToolsGUI.show");
		// While combat_enabled is set, showing the menu stops time. Hiding it restores timeScale
		// 1, and without combat the scale stays at 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0.5f, tools.water_level.fillAmount);
		Assert.True(Play.Shown("Water 50%"));
		// During combat, tent, wait and transporter entries are hidden even though a tent is
		// owned.
		Assert.False(tools.tent_GO.activeSelf || tools.wait_GO.activeSelf || tools.transporter_GO.activeSelf);
		Play.Click("ToolsGUI.hide");
		Assert.Equal(1f, Time.timeScale);
		Main.character.combat_enabled = false;
		Main.character.drinkSomething(0, -30, true, true);
		Play.Click("ToolsGUI.show");
		Assert.Equal(0f, tools.water_level.fillAmount);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(tools.tent_GO.activeSelf && tools.wait_GO.activeSelf);
	}

	[Fact]
	public void ATentLastsThreeSleeps() {
		NewGame();
		Give("TENT", 2);
		string[] counts = new string[4];
		for (int i = 0; i < 4; i++) {
			Play.Click("ToolsGUI.show");
			Play.Click("ToolsGUI.sleep");
			// Each entry records the TENT_count preference and the number of tents, taken after
			// each sleep.
			counts[i] = Play.Pref("TENT_count") + "/" + Items.getInventoryNumObject("TENT");
		}
		// With two tents the count goes 2, 1, then wraps: the sleep that would reach 0 uses up one
		// tent and the count restarts at 3.
		Assert.Equal(new[] { "2/2", "1/2", "3/1", "2/1" }, counts);
	}

	[Fact]
	public void TheLanternDrainsTheBatteryAndGoesOutWhenEmpty() {
		NewGame();
		MainGUI gui = Main.Main_GUI;
		// The dawn of a new game puts a lit lantern out.
		Engine.Run(12);
		Play.Click("ToolsGUI.show");
		Play.Click("ToolsGUI.toogleLantern");
		// One battery point goes per battery_seconds while lit, so ten periods take 100 down to
		// 90. The extra half second keeps the tenth drain from sitting on the boundary.
		Engine.Run(gui.battery_seconds * 10 + 0.5f);
		Assert.Equal(90, Main.bat_value);
		Play.Click("ToolsGUI.toogleLantern");
		// Switched off, the lantern drains nothing.
		Engine.Run(gui.battery_seconds * 5);
		Assert.Equal(90, Main.bat_value);
		Main.bat_value = 2;
		Play.Click("ToolsGUI.show");
		Play.Click("ToolsGUI.toogleLantern");
		Engine.Run(gui.battery_seconds * 2 + 0.5f);
		Assert.Equal(0, Main.bat_value);
		// At 0 the lantern goes out on its own.
		Assert.False(gui.b_lantern || Main.character.lantern.activeSelf);
		Play.Click("ToolsGUI.show");
		// With an empty battery the first level indicator is off, and toggling cannot relight it.
		Assert.False(Gui<ToolsGUI>().battery_lv[0].activeSelf);
		Play.Click("ToolsGUI.toogleLantern");
		Assert.False(gui.b_lantern);
		Play.Restart();
		// The empty battery survives a restart.
		Assert.Equal(0, Main.bat_value);
	}

	/// <summary>The neighbours of the character's tile made plain free ground at height 2.</summary>
	static int[] Clear(ScenarioManager sm) {
		Cell c = sm.cell;
		int[] nb = Around(sm);
		// Height 2 and -1 in every layer are what the tests treat as plain ground. The character's
		// own tile is cleared too.
		foreach (int i in nb.Append(sm.selectedNode.idx)) {
			c.h[i] = 2; c.water_level[i] = -1; c.rocks[i] = -1; c.vegetation[i] = -1; c.structure[i] = -1; c.decoration[i] = -1; c.harvest[i] = -1;
		}
		return nb;
	}

	static bool[] Offered(StructuresGUI gui) {
		// A structure counts as offered only when its button is both shown and interactable.
		return gui.struct_buttons.Select(b => b.gameObject.activeSelf && b.interactable).ToArray();
	}

	[Fact]
	public void StructuresMenuBuildsATableThatCrafts() {
		ScenarioManager sm = NewGame();
		StructuresGUI gui = Gui<StructuresGUI>();
		int[] nb = Clear(sm);
		Play.Click("ToolsGUI.selectTool", "2");
		Play.Click("MainGUI.selectHability", "1");
		// New game: wood stairs and campfire are unlocked, neither affordable with nothing.
		Assert.Equal(new[] { false, true, false, false, true, false, false, false }, gui.struct_buttons.Select(b => b.gameObject.activeSelf));
		Assert.DoesNotContain(true, Offered(gui));
		Main.enableCraftRecipe("TABLE", true);
		Give("WOOD", 10);
		Give("STONE", 1);
		Play.Click("MainGUI.selectHability", "1");
		Build table = Main.builds_manager.builds[(int)Params.Structure.TABLE];
		// Index 6 is the table, matching selectStructure "6" below.
		Assert.Equal(new[] { false, true, false, false, false, false, true, false }, Offered(gui));
		Assert.True(Play.Shown("Table"));
		Play.Click("StructuresGUI.selectStructure", "6");
		Assert.False(Open<StructuresGUI>());
		// After a structure is chosen, every cleared free neighbour is marked as a place to build.
		Assert.Equal(nb.OrderBy(i => i), Marked(sm));
		Play.Tap(nb[0]);
		Engine.Run(5);
		Assert.Equal(19, sm.cell.structure[nb[0]]);
		// Building costs the table's first listed material, taken out of the 10 wood.
		Assert.Equal(10 - table.materials[0].number, (int)Items.getInventoryNumObject("WOOD"));

		// The table, tapped, opens crafting: the hoe's first level made from wood.
		Main.enableCraftRecipe("HOE", true);
		// Opening the tools menu clears the selected tool, as EachToolMarksItsTiles checks. The
		// next tap therefore reaches the table instead of building.
		Play.Click("ToolsGUI.show");
		Play.Click("ToolsGUI.hide");
		Play.Tap(nb[0]);
		Engine.Run(3);
		Assert.True(Open<CraftGUI>());
		Assert.True(Play.Shown("TABLE"));
		Assert.True(Play.Shown("Hoe / 2 Wood"));
		Play.Click("CraftGUI.craft", "HOE");
		// Crafting the hoe raises HOE_LV to 1 and removes it from the list.
		Assert.Equal("1", Play.Pref("HOE_LV"));
		Assert.False(Play.Shown("Hoe / "));
	}

	[Fact]
	public void CookingAtACampfireMakesBread() {
		ScenarioManager sm = NewGame();
		int[] nb = Clear(sm);
		sm.cell.structure[nb[0]] = 17;
		// Setting the cell value alone would not show the campfire, so the block is enabled as a
		// campfire too.
		sm.nodes[nb[0]].GetComponent<BlockController>().enableStructure(Params.Structure.CAMPFIRE, 17, 0f, false);
		Give("WHEAT", 3);
		Play.Tap(nb[0]);
		Engine.Run(3);
		Assert.True(Open<ActionsGUI>());
		// Action 2 is cooking. Without a cauldron it only shows a message.
		Play.Click("ActionsGUI.selectAction", "2");
		Engine.Run(3);
		Assert.True(Play.Shown("We need a cauldron to cook.") && !Open<CraftGUI>());
		Give("CAULDRON", 1);
		Play.Tap(nb[0]);
		Play.Click("ActionsGUI.selectAction", "2");
		// The cauldron is consumed and turns the campfire, id 17, into a cooking place, id 20.
		Assert.Equal(20, sm.cell.structure[nb[0]]);
		Assert.Equal(0u, Items.getInventoryNumObject("CAULDRON"));
		Assert.Equal("New recipe unlocked!", Main.notify_controller.notify_text.text);
		Assert.True(Open<CraftGUI>() && Play.Shown("COOK"));
		Assert.True(Play.Shown("Bread / 2 Wheat"));
		Play.Click("CraftGUI.craft", "BREAD");
		// Three wheat at 2 per bread pays for one bread only. The second craft changes nothing and
		// leaves 1 wheat.
		Play.Click("CraftGUI.craft", "BREAD");
		Assert.Equal(1u, Items.getInventoryNumObject("BREAD"));
		Assert.Equal(1u, Items.getInventoryNumObject("WHEAT"));
	}

	static string[] Recipes() {
		// Screen lines look like "path: text". Lines inside the recipe list are kept, and the text
		// after the first ": " is returned.
		return Commands.Screen().Where(l => l.Contains("/recipe_content/")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
	}

	[Fact]
	public void RecipeLevelsFollowTheToolLevel() {
		NewGame();
		CraftGUI gui = Gui<CraftGUI>();
		Main.enableCraftRecipe("SHOVEL", true);
		Main.enableCraftRecipe("ARROW", true);
		Play.Click("CraftGUI.showCraft", "false");
		// The shovel at level 1 asks for its second level's materials; the lantern is listed until made.
		Assert.Equal(new[] { "Shovel / 2 Wood 2 Stone", "Arrow / 1 Wood 1 Stone", "Lantern / 2 Metal 1 Battery" }, Recipes().Select(r => r.Trim()));
		Assert.DoesNotContain(gui.recipe_content.GetComponentsInChildren<Button>(), b => b.interactable);
		// With an empty bag this craft changes nothing, and the shovel stays at level 1.
		Play.Click("CraftGUI.craft", "SHOVEL");
		Assert.Equal("1", Play.Pref("SHOVEL_LV"));
		Give("WOOD", 3);
		Give("STONE", 3);
		Play.Click("CraftGUI.craft", "SHOVEL");
		Assert.Equal("2", Play.Pref("SHOVEL_LV"));
		Assert.Equal(1u, Items.getInventoryNumObject("WOOD"));
		// Shovel level 2 costs 2 wood and 2 stone, leaving 1 of each, which pays for the arrow.
		Play.Click("CraftGUI.craft", "ARROW");
		Assert.Equal(1u, Items.getInventoryNumObject("ARROW"));
		// A made level uses the recipe up until it is enabled again; the last level ends it.
		Assert.Equal(new[] { "Arrow", "Lantern" }, Recipes().Select(r => r.Split(" / ")[0]));
		AppPlayerPrefs.recordValue("SHOVEL_LV", "3", AppPlayerPrefs.PARAM_TYPE.INT);
		Main.enableCraftRecipe("SHOVEL", true);
		Give("METAL", 2);
		Give("BATTERY", 1);
		Play.Click("CraftGUI.showCraft", "false");
		Assert.DoesNotContain("Shovel", Recipes().Select(r => r.Split(" / ")[0]));
		Play.Click("CraftGUI.craft", "LANTERN");
		// Once made, the lantern recipe is reported by checkCraftRecipe and leaves the list.
		Assert.True(Main.checkCraftRecipe("LANTERN"));
		Assert.Equal(new[] { "Arrow" }, Recipes().Select(r => r.Split(" / ")[0]));
	}

	/// <summary>Long waits in quarter-second frames.</summary>
	static void Wait(float seconds) {
		// Quarter-second frames let waits of hundreds of seconds take fewer frames. The finally
		// block restores 0.02 even if Run throws, so later tests keep the normal step.
		Engine.frameTime = 0.25f;
		try { Engine.Run(seconds); } finally { Engine.frameTime = 0.02f; }
	}

	/// <summary>Teleports to a mine's cell and taps the mine: the character walks to it and its screen opens.</summary>
	static MineController GoToMine(ScenarioManager sm, int cell) {
		sm.Teleport(cell);
		Engine.Run(6);
		MineController mine = sm.GetComponentsInChildren<MineController>().First();
		// The tap aims one unit above the mine. The following frames let the character walk there
		// and the screen open.
		Commands.Tap(sm.cam.WorldToScreenPoint(mine.transform.position + Vector3.up));
		Engine.Run(8);
		return mine;
	}

	[Fact]
	public void MineExtractsSurvivesARestartAndIsCollected() {
		ScenarioManager sm = NewGame();
		MineGUI gui = Gui<MineGUI>();
		MineController mine = GoToMine(sm, 10);
		Assert.True(Open<MineGUI>());
		Assert.Equal(new[] { "ICE", "STONE", "SILVER_STONE" }, gui.current_materials.Select(i => gui.material_keys[i]));
		Assert.Equal(new[] { "2", "2", "2" }, gui.mine_slots.Select(m => m.count.text));
		Play.Click("Canvas/MineGUI/Panel/mine_slots1/mine_slots1.Click");
		Assert.False(Open<MineGUI>());
		Wait(100);
		// The stone extraction shows 3:20 left after 100 seconds, so the whole run lasts 300
		// seconds.
		Assert.Equal("3:20", mine.counter_time.text);
		Assert.False(mine.b_mine_ready);

		Play.Restart();
		// Waits up to 500 frames for the restarted scenario to contain a mine.
		for (int i = 0; i < 500 && Scenes.Scenario.GetComponentInChildren<MineController>() == null; i++) Engine.Frame();
		sm = Scenes.Scenario;
		Assert.Equal(10, sm.current_cell);
		mine = sm.GetComponentInChildren<MineController>();
		Assert.False(mine.b_mine_ready);
		// After the restart, 200 more seconds finish the 300, so elapsed time carries across the
		// restart.
		Wait(200);
		Assert.True(mine.b_mine_ready && mine.alert.activeSelf);
		Commands.Tap(sm.cam.WorldToScreenPoint(mine.transform.position + Vector3.up));
		Engine.Run(8);
		Assert.True(Open<MineGUI>());
		Assert.Equal(2u, Items.getInventoryNumObject("STONE"));
		// The preference key includes the cell number, 10. Collecting sets it to "0" and clears
		// the alert.
		Assert.Equal("0", Play.Pref("mine_10_id_extraction"));
		Assert.False(mine.alert.activeSelf);
	}

	[Fact]
	public void MineDurationGrowsWithTheGround() {
		ScenarioManager sm = NewGame();
		MineGUI gui = Gui<MineGUI>();
		// PICKAXE_LV is set to 2 before the mine screen opens.
		AppPlayerPrefs.recordValue("PICKAXE_LV", "2", AppPlayerPrefs.PARAM_TYPE.INT);
		MineController mine = GoToMine(sm, 10);
		Assert.Equal(new[] { "GROUND_0", "GROUND_0", "GROUND_1" }, gui.mine_slots.Select(m => m.ground.sprite.name));
		Play.Click("Canvas/MineGUI/Panel/mine_slots2/mine_slots2.Click");
		// Silver stone on GROUND_1 takes ten minutes, against five for stone on GROUND_0 above.
		Assert.Equal("10:00", mine.counter_time.text);
		Play.Click("MineGUI.show");
		// The border marks the slot being extracted.
		Assert.Equal(new[] { false, false, true }, gui.mine_slots.Select(m => m.border.activeSelf));
		Play.Click("MineGUI.hide");
		Wait(590);
		Assert.False(mine.b_mine_ready);
		// Ready between 590 and 605 seconds, around the 600-second run.
		Wait(15);
		Assert.True(mine.b_mine_ready);
		Play.Click("MineGUI.show");
		Assert.Equal(3u, Items.getInventoryNumObject("SILVER_STONE"));
		Play.Click("MineGUI.hide");

		mine = GoToMine(sm, 82);
		Assert.Equal("DIAMOND", gui.material_keys[gui.current_materials[2]]);
		Play.Click("Canvas/MineGUI/Panel/mine_slots2/mine_slots2.Click");
		// Diamond in slot 2 of cell 82 takes 15 minutes.
		Assert.Equal("15:00", mine.counter_time.text);
	}

	[Fact]
	public void InventoryListsOwnedItemsAndUsesOne() {
		NewGame();
		Give("BREAD", 2);
		Give("WOOD", 3);
		Items.setStatusParam("HUNGRY", 50);
		Play.Click("InventoryGUI.show");
		Assert.True(Open<InventoryGUI>());
		// Only texts inside the item list count, sorted before comparing.
		string[] shown = Commands.Screen().Where(l => l.Contains("/item_content/")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
		Assert.Equal(new[] { "Bread x2", "Wood x3" }, shown.OrderBy(x => x));
		Play.Click("InventoryGUI.selectItem", "BREAD");
		Assert.True(Open<DescriptionGUI>());
		int hungry = Items.getStatusParam("HUNGRY");
		Play.Click("DescriptionGUI.use");
		Assert.False(Open<InventoryGUI>() || Open<DescriptionGUI>());
		Assert.Equal(1u, Items.getInventoryNumObject("BREAD"));
		// One bread raises HUNGRY by 24 or 25.
		Assert.InRange(Items.getStatusParam("HUNGRY"), hungry + 24, hungry + 25);
		Play.Click("InventoryGUI.show");
		Assert.True(Play.Shown("Bread x1"));
	}

	[Fact]
	public void QuestListOpensTheQuestDetail() {
		NewGame();
		// The quest detail is hidden first, so the later open check comes from selecting the
		// quest.
		Gui<QuestDetailGUI>().hide();
		Play.Click("ToolsGUI.show");
		Play.Click("ToolsGUI.showQuests");
		StateSlot[] slots = Gui<QuestGUI>().quest_content.GetComponentsInChildren<StateSlot>().Where(x => x.gameObject.activeSelf).ToArray();
		Assert.Single(slots);
		Assert.Equal("Build a campfire to keep warm at night.", slots[0].state_name.text);
		Play.Click("QuestGUI.selectQuest", slots[0].key);
		Assert.True(Open<QuestDetailGUI>());
		Assert.True(Play.Shown("Campfire"));
	}

	static ShopSlotItem PantrySlot(string key, bool pantry_side) {
		// Inactive children are included. "Clone" picks instantiated slots over their template,
		// and b_buyer_panel tells the pantry side from the bag side.
		return Gui<PantryGUI>().GetComponentsInChildren<ShopSlotItem>(true).First(x => x.name.Contains("Clone") && x.key == key && x.b_buyer_panel == pantry_side);
	}

	[Fact]
	public void PantryKeepsFoodApart() {
		NewGame();
		Give("BREAD", 2);
		Give("WOOD", 3);
		Play.Click("PantryGUI.show");
		Assert.True(Open<PantryGUI>());
		// Wood gets no slot at all, since the pantry takes food only.
		Assert.DoesNotContain(Gui<PantryGUI>().GetComponentsInChildren<ShopSlotItem>(true), x => x.key == "WOOD");
		Assert.False(PantrySlot("BREAD", true).gameObject.activeSelf);
		PantrySlot("BREAD", false).action();
		PantrySlot("BREAD", false).action();
		// One frame lets the slots refresh after the two moves.
		Engine.Frame();
		Assert.Equal(0u, Items.getInventoryNumObject("BREAD"));
		// The pantry's stock is kept in the PANTRY_BREAD preference.
		Assert.Equal("2", Play.Pref("PANTRY_BREAD"));
		Assert.False(PantrySlot("BREAD", false).gameObject.activeSelf);
		Assert.Equal("2", PantrySlot("BREAD", true).item_count.text);
		// Reopened with none in the bag, the pantry still lists it; one goes back.
		Play.Click("PantryGUI.hide");
		Play.Click("PantryGUI.show");
		// The pantry-side action moves one bread back to the bag.
		PantrySlot("BREAD", true).action();
		Assert.Equal(1u, Items.getInventoryNumObject("BREAD"));
		Assert.Equal("1", PantrySlot("BREAD", false).item_count.text);
	}

	[Fact]
	public void HiddenSlotsHideTheirTexts() {
		NewGame();
		Play.Click("ToolsGUI.show");
		Assert.True(Play.Shown("Saw") && !Play.Shown("Hoe") && !Play.Shown("Tent"));
		Play.Click("ToolsGUI.selectTool", "2");
		Play.Click("MainGUI.selectHability", "1");
		// Texts of inactive slots are not reported by Play.Shown.
		Assert.True(Play.Shown("Campfire") && !Play.Shown("Well"));
	}
}
