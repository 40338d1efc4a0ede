/*
 * Runs whole-game scenarios as xUnit facts. Each one starts a new game, rewrites its current cell
 * to flat ground with Flat, then drives the game the way a player would: Play.Click presses GUI
 * handlers, Play.Tap picks tiles and TapAt picks screen points. Time is moved on with Engine.Run,
 * Engine.Frame or Until. Results are read from the live ScenarioManager, from the cell as saved
 * and loaded again through DataActivity, from ItemsActivity counts and from player prefs. Flat
 * edits sm.cell in place, so it only works once a game is running; facts that change cell call it
 * again to reset the new cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Walking, the tools on the tiles, structures in use, travel, animals, combat and landmarks.</summary>
public class ControllersTests {
	/// <summary>The current cell made flat ground at height 2 (then edited), saved (saves queue a second apart) and loaded again.</summary>
	static ScenarioManager Flat(ScenarioManager sm, Action<Cell> edit = null) {
		Cell c = sm.cell;
		// Stamps the visit with the current Unix time in seconds; CropRipensWithTimeAlsoWhileAway
		// moves it back by GROW_TIME in its edit to fake time spent away.
		c.last_time_visited = (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		for (int i = 0; i < c.h.Length; i++) {
			c.h[i] = 2;
			// -1 empties each layer of the tile, so every tile is bare walkable ground at height 2
			// before the edit runs.
			c.water_level[i] = c.rocks[i] = c.vegetation[i] = c.structure[i] = c.decoration[i] = c.harvest[i] = -1;
		}
		// The edit runs after the reset, so whatever it sets overrides the flat ground.
		if (edit != null) edit(c);
		DataActivity.getInstance().SaveCell(c);
		// Waits longer than the one-second save spacing, so that preloadCell below reads the
		// edited cell and not an older save.
		Engine.Run(1.2f);
		sm.preloadCell(sm.current_cell);
		// Gives the reloaded cell a second to build its view before the caller taps or queries
		// nodes.
		Engine.Run(1);
		return sm;
	}

	/// <summary>A new game whose first cell is flat ground.</summary>
	static ScenarioManager Ground(Action<Cell> edit = null) {
		return Flat(Play.NewGame(), edit);
	}

	/// <summary>
	/// Every value is recorded with the INT type, including the "1" flags and the cell and node
	/// numbers that the tests write.
	/// </summary>
	static void Pref(string key, string value) { AppPlayerPrefs.recordValue(key, value, AppPlayerPrefs.PARAM_TYPE.INT); }
	/// <summary>
	/// Reads the active flag of the first child of Canvas/&lt;gui&gt;, not the flag of the GUI
	/// object itself.
	/// </summary>
	static bool Open(string gui) { return Commands.Find("Canvas/" + gui).transform.GetChild(0).gameObject.activeSelf; }

	/// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
	static void Until(Func<bool> done, float seconds = 10) {
		// done() is checked before each frame, and the loop returns quietly when the time runs
		// out, so a timeout shows up only in the Assert that follows.
		for (float t = 0; t < seconds && !done(); t += Engine.frameTime) Engine.Frame();
	}

	/// <summary>Clicks a map slot's location button, as the player on the open map.</summary>
	static void Slot(int id) {
		Play.Click("map_slot_ref(Clone)#" + id + ".Click");
	}

	static ItemsActivity Items { get { return ItemsActivity.getInstance(); } }
	/// <summary>
	/// Reads the cell back from storage, so asserts on it check what was persisted and not only the
	/// live cell.
	/// </summary>
	static Cell Saved(int id) { return DataActivity.getInstance().LoadCell(id); }
	/// <summary>
	/// A tile counts as offered to the current tool when its EditTile child is active.
	/// </summary>
	static bool Marked(ScenarioManager sm, int tile) { return sm.nodes[tile].transform.Find("EditTile").gameObject.activeSelf; }

	[Fact]
	public void WalkGoesAroundWaterAndRocks() {
		ScenarioManager sm = Ground(c => {
			// With rows of eight tiles, water fills 40 to 46 of the row between start 35 and
			// target 51, which leaves 47 as the only dry way across; the rock on 36 must be walked
			// round.
			for (int i = 40; i < 47; i++) c.water_level[i] = 2;
			c.rocks[36] = 1;
		});
		Assert.Equal(35, sm.current_node);
		HashSet<int> seen = new HashSet<int>();
		Play.Tap(51);
		// Records the current node on every frame, so that tiles the walk passes through, such as
		// 47, can be checked afterwards.
		Until(() => { seen.Add(sm.current_node); return sm.current_node == 51; });
		Assert.Equal("51", Play.Pref("current_node"));
		Assert.Contains(47, seen);
		Assert.DoesNotContain(36, seen);
		// The character ends up exactly on the tile's position, not just on the right node index.
		Assert.Equal(sm.nodes[51].transform.position, sm.character.transform.position);
	}

	[Fact]
	public void ShovelRaisesAndLowersGround() {
		ScenarioManager sm = Ground();
		// A single SOIL is given, so only one raise can succeed.
		Items.addInventoryNumObject("SOIL", 1);
		Play.Click("ToolsGUI.selectTool", "1");
		Play.Click("MainGUI.selectHability", "1");
		Assert.True(Marked(sm, 35) && Marked(sm, 36) && Marked(sm, 27));
		Play.Tap(36);
		Engine.Run(1.5f);
		Assert.Equal(3, sm.cell.h[36]);
		// Cell 56 is the cell the new game starts in; the raise to 3 must already be saved there.
		Assert.Equal(3, Saved(56).h[36]);
		Assert.Equal(0u, Items.getInventoryNumObject("SOIL"));
		Assert.False(Marked(sm, 36));
		// With the one SOIL spent, this raise on 34 leaves its height at 2; hability 2 then lowers
		// 34 to 1 and hands one SOIL back.
		Play.Tap(34);
		Engine.Run(1.5f);
		Assert.Equal(2, sm.cell.h[34]);
		Play.Click("MainGUI.selectHability", "2");
		Play.Tap(34);
		Engine.Run(1.5f);
		Assert.Equal(1, Saved(56).h[34]);
		Assert.Equal(1u, Items.getInventoryNumObject("SOIL"));
	}

	static void TapAt(Transform t) { TapAt(t.position); }
	static void TapAt(Vector3 world) {
		Vector3 p = Scenes.Scenario.cam.WorldToScreenPoint(world);
		Commands.Tap(new Vector2(p.x, p.y));
	}

	[Fact]
	public void DigLimitsOnHeightNeighboursAndStructures() {
		// Standing on 35 at height 4, with 36 at 3, 27 at 2, 43 at 4 and structure 17 on 34 (also
		// at 4).
		ScenarioManager sm = Ground(c => { c.h[35] = c.h[34] = c.h[43] = 4; c.h[36] = 3; c.structure[34] = 17; });
		Play.Click("ToolsGUI.selectTool", "1");
		Play.Click("MainGUI.selectHability", "1");
		// Raising offers only 36, the one neighbour lower than the current tile; 34, 43 and 27 are
		// all left out.
		Assert.Equal(new[] { false, false, true, false, false }, new[] { 27, 34, 36, 35, 43 }.Select(t => Marked(sm, t)));
		Play.Click("MainGUI.selectHability", "2");
		// Lowering offers 35 itself and 43, both at height 4; 34 stays excluded while it holds
		// structure 17.
		Assert.Equal(new[] { false, false, false, true, true }, new[] { 27, 34, 36, 35, 43 }.Select(t => Marked(sm, t)));
		// Flat resets the cell, so the edge check below runs on even ground from the east-edge
		// tile 39.
		Flat(sm);
		Play.Click("ToolsGUI.selectTool", "0");
		Play.Tap(39);
		Until(() => sm.current_node == 39);
		Play.Click("ToolsGUI.selectTool", "1");
		Play.Click("MainGUI.selectHability", "2");
		// An east-edge tile's east neighbour would be the next row's first tile.
		Assert.Equal(new[] { true, true, true, false }, new[] { 38, 31, 47, 40 }.Select(t => Marked(sm, t)));
	}

	[Fact]
	public void HammerBuildsStairsAndBridgeAndDestroysForHalf() {
		// Tile 27 becomes one step higher than 35, and every tile of column 4 (4, 12 … 60) becomes
		// water at height 1, cutting the cell in two.
		ScenarioManager sm = Ground(c => { c.h[27] = 3; for (int i = 4; i < 64; i += 8) c.h[i] = c.water_level[i] = 1; });
		Items.addInventoryNumObject("WOOD", 7);
		MainActivity.getInstance().enableCraftRecipe("WOOD_BRIDGE", true);
		Play.Tap(27);
		Engine.Run(1);
		// The character stays on 35, since the step up to 27 can't be walked before the stairs
		// exist.
		Assert.Equal(35, sm.current_node);
		Play.Click("ToolsGUI.selectTool", "2");
		// Each pair is the structure index picked in StructuresGUI and the tile that is tapped.
		foreach (int[] b in new[] { new[] { 1, 27 }, new[] { 0, 36 } }) {
			Play.Click("MainGUI.selectHability", "1");
			Play.Click("StructuresGUI.selectStructure", b[0].ToString());
			Assert.True(Marked(sm, b[1]));
			Play.Tap(b[1]);
			Engine.Run(2);
		}
		Cell saved = Saved(56);
		// The tap on 27 is saved as structure 3 on tile 35, and the tap on water tile 36 as
		// structure 9, with its height raised from 1 to 2; together they use all 7 WOOD.
		Assert.Equal(new[] { 3, 9, 2 }, new[] { saved.structure[35], saved.structure[36], saved.h[36] });
		Assert.Equal(0u, Items.getInventoryNumObject("WOOD"));
		Assert.Equal("1", Play.Pref("stairs_tuto"));
		Play.Click("ToolsGUI.selectTool", "0");
		Play.Tap(27);
		// Reaching 27 shows that the stairs can be climbed.
		Until(() => sm.current_node == 27);
		Play.Tap(37);
		// 37 lies beyond the water column, and the only crossing is the bridge on 36.
		Until(() => sm.current_node == 37);
		Assert.Equal(37, sm.current_node);
		Play.Click("ToolsGUI.selectTool", "2");
		Play.Click("MainGUI.selectHability", "2");
		// The marker lies at the water under the bridge, beside the fishing signal.
		TapAt(sm.nodes[36].transform.Find("EditTile").position + new Vector3(0.6f, 0f, 0.6f));
		Engine.Run(2);
		// Taking the bridge down clears tile 36 and lowers it back to 1, and 1 WOOD comes back.
		Assert.Equal(new[] { -1, 1 }, new[] { Saved(56).structure[36], Saved(56).h[36] });
		Assert.Equal(1u, Items.getInventoryNumObject("WOOD"));
	}

	[Fact]
	public void FenceSidesCloseTheWay() {
		ScenarioManager sm = Ground();
		Items.addInventoryNumObject("WOOD", 4);
		MainActivity.getInstance().enableCraftRecipe("FENCE", true);
		Play.Click("ToolsGUI.selectTool", "2");
		// Sides 1 and 3 of the current tile 35 get a fence each, every one placed by tapping its
		// EditSide marker on screen.
		foreach (int side in new[] { 1, 3 }) {
			Play.Click("MainGUI.selectHability", "1");
			Play.Click("StructuresGUI.selectStructure", "7");
			Transform edit = sm.nodes[35].transform.Find("EditBlock/EditSide" + side);
			Assert.True(edit.gameObject.activeInHierarchy);
			TapAt(edit);
			Engine.Run(2);
		}
		Assert.Equal(11010, Saved(56).structure[35]);
		// The two fence sides use all 4 WOOD.
		Assert.Equal(0u, Items.getInventoryNumObject("WOOD"));
		Play.Click("MainGUI.selectHability", "1");
		Play.Click("StructuresGUI.selectStructure", "7");
		// A fenced side is no longer offered, while an open side such as 2 still is.
		Assert.False(sm.nodes[35].transform.Find("EditBlock/EditSide1").gameObject.activeSelf);
		Assert.True(sm.nodes[35].transform.Find("EditBlock/EditSide2").gameObject.activeSelf);
		Play.Click("ToolsGUI.selectTool", "0");
		Play.Tap(36);
		// The way to neighbour 36 takes two markers and the way to neighbour 34 takes one, so a
		// fence stands between 35 and 36 only.
		Assert.Equal(2, sm.markers.Count);
		Play.Tap(34);
		Assert.Single(sm.markers);
	}

	[Fact]
	public void PickaxeChopsRocksAndSawCutsVegetation() {
		ScenarioManager sm = Ground(c => { c.rocks[36] = 9; c.vegetation[34] = 5; });
		Play.Click("ToolsGUI.selectTool", "3");
		// Rock 9 on 36 takes three taps to clear, and the three together yield 6 STONE.
		for (int i = 0; i < 3; i++) {
			Assert.True(Marked(sm, 36));
			Play.Tap(36);
			Engine.Run(1.5f);
		}
		Assert.Equal(-1, Saved(56).rocks[36]);
		Assert.Equal(6u, Items.getInventoryNumObject("STONE"));
		Play.Click("ToolsGUI.selectTool", "4");
		Play.Tap(34);
		Engine.Run(1.5f);
		// The first cut leaves vegetation 1 on 34 and the second clears it; the two cuts give 4
		// WOOD.
		Assert.Equal(1, Saved(56).vegetation[34]);
		Play.Tap(34);
		Engine.Run(1.5f);
		Assert.Equal(-1, Saved(56).vegetation[34]);
		Assert.Equal(4u, Items.getInventoryNumObject("WOOD"));
		Items.addInventoryNumObject("MAGIC_SEED", 1);
		// Using MAGIC_SEED from its description panel plants on the current tile 35 and uses up
		// the seed.
		Play.Click("DescriptionGUI.ShowDescription", "MAGIC_SEED");
		Play.Click("DescriptionGUI.use");
		Engine.Run(1.5f);
		Assert.NotEqual(-1, Saved(56).vegetation[35]);
		Assert.NotNull(sm.nodes[35].transform.Find("Vegetation"));
		Assert.Equal(0u, Items.getInventoryNumObject("MAGIC_SEED"));
	}

	[Fact]
	public void HoeTillsPlantsAndHarvests() {
		ScenarioManager sm = Ground(c => { c.water_level[43] = 2; c.structure[28] = 18; });
		Pref("HOE_LV", "1");
		Items.addInventoryNumObject("CARROT", 2);
		Play.Click("ToolsGUI.selectTool", "5");
		Play.Click("MainGUI.selectHability", "1");
		// The hoe offers 35, 36 and 27 but not 34.
		Assert.True(Marked(sm, 35) && Marked(sm, 36) && Marked(sm, 27));
		Assert.False(Marked(sm, 34));
		Play.Tap(36);
		Engine.Run(1.5f);
		// Tilling alone sets harvest to 0.
		Assert.Equal(0, Saved(56).harvest[36]);
		// The seeds menu opens with the seeds owned.
		Assert.True(Open("PlantGUI"));
		// Of the first three seed slots only the first is shown, with 2 CARROT owned.
		Assert.Equal(new[] { true, false, false }, Commands.Find("PlantGUI").GetComponent<PlantGUI>().plant_slots.Take(3).Select(g => g.activeSelf));
		Play.Click("PlantGUI.selectVegetable", "1");
		Play.Tap(36);
		Engine.Run(1.5f);
		// Planting sets harvest to 1 and uses one CARROT.
		Assert.Equal(1, Saved(56).harvest[36]);
		Assert.Equal(1u, Items.getInventoryNumObject("CARROT"));
		Play.Click("ToolsGUI.selectTool", "0");
		// After GROW_TIME a tap with the default tool harvests: the tile goes back to 0 and the
		// carrots go from 1 to 3.
		Engine.Run(BlockController.GROW_TIME);
		Play.Tap(36);
		Engine.Run(1.5f);
		Assert.Equal(0, Saved(56).harvest[36]);
		Assert.Equal(3u, Items.getInventoryNumObject("CARROT"));
	}

	[Fact]
	public void StructuresInUse() {
		// Structure 21 on 43 is the one that later needs a SPHERE before it moves the player on.
		ScenarioManager sm = Ground(c => c.structure[43] = 21);
		Items.addInventoryNumObject("WOOD", 13);
		Items.addInventoryNumObject("STONE", 10);
		MainActivity.getInstance().enableCraftRecipe("WELL", true);
		MainActivity.getInstance().enableCraftRecipe("TABLE", true);
		Play.Click("ToolsGUI.selectTool", "2");
		// Structure picks 4, 5 and 6 on tiles 34, 27 and 36 are saved as structures 17, 18 and 19.
		int[][] builds = { new[] { 4, 34 }, new[] { 5, 27 }, new[] { 6, 36 } };
		foreach (int[] b in builds) {
			Play.Click("MainGUI.selectHability", "1");
			Play.Click("StructuresGUI.selectStructure", b[0].ToString());
			Play.Tap(b[1]);
			Engine.Run(2);
		}
		Cell saved = Saved(56);
		Assert.Equal(new[] { 17, 18, 19 }, new[] { saved.structure[34], saved.structure[27], saved.structure[36] });
		// The three builds use up exactly the 13 WOOD and 10 STONE.
		Assert.Equal(0u, Items.getInventoryNumObject("WOOD") + Items.getInventoryNumObject("STONE"));
		Play.Click("ToolsGUI.selectTool", "0");
		Items.setStatusParam("THIRST", 40);
		Play.Tap(27);
		// Tapping structure 18 raises THIRST from 40 to 100 straight away, without waiting for
		// frames.
		Assert.Equal(100, Items.getStatusParam("THIRST"));
		Items.setStatusParam("HEALTH", 50);
		Play.Tap(34);
		Assert.True(Open("ActionsGUI"));
		Play.Click("ActionsGUI.selectAction", "1");
		// Action 1 of structure 17 raises HEALTH from 50 to 55.
		Assert.Equal(55, Items.getStatusParam("HEALTH"));
		Play.Tap(36);
		Assert.True(Open("CraftGUI"));
		Play.Click("CraftGUI.hide");
		Play.Tap(43);
		Engine.Run(3);
		// Without a SPHERE, tapping 43 leaves the player in cell 56.
		Assert.Equal(56, sm.current_cell);
		Items.addInventoryNumObject("SPHERE", 1);
		Play.Tap(43);
		Assert.Equal(0u, Items.getInventoryNumObject("SPHERE"));
		// With a SPHERE the tap uses it up, sets first_portal_enabled and moves the player to cell
		// 87.
		Assert.Equal("1", Play.Pref("first_portal_enabled"));
		Until(() => sm.current_cell == 87 && Play.Pref("current_cell") == "87");
		Assert.Equal(87, sm.current_cell);
	}

	[Fact]
	public void ExitLoadsTheNextCellAfterTheMapTutorial() {
		// A crop on tile 20 lets the test check below that leaving the cell saves its timer.
		ScenarioManager sm = Ground(c => c.harvest[20] = 1);
		int exit = sm.cell.outputs[2];
		Play.Tap(exit);
		Until(() => sm.current_node == exit);
		Engine.Run(2);
		// Reaching the exit the first time keeps the player in 56; only after the map has been
		// shown and hidden (map_tuto) does the same exit change cell.
		Assert.Equal(56, sm.current_cell);
		Play.Click("MapGUI.show");
		Play.Click("MapGUI.hide");
		Assert.Equal("1", Play.Pref("map_tuto"));
		Play.Tap(exit);
		Until(() => Play.Pref("current_cell") == "57");
		Assert.Equal(57, sm.current_cell);
		// Exit 2 of 56 leads to 57, where the player lands on exit 0 of the new cell.
		Assert.Equal(sm.cell.outputs[0], sm.current_node);
		// The crop's timer is saved on leaving, already above 2 after the seconds the test has
		// run.
		Assert.True(Saved(56).harvest_time[20] > 2);
	}

	[Fact]
	public void ExitsLeadByDirection() {
		ScenarioManager sm = Ground();
		Assert.Equal("left", sm.nodes[sm.cell.outputs[0]].GetComponentInChildren<ExitController>().direction);
		Play.Tap(sm.cell.outputs[0]);
		Until(() => sm.current_node == sm.cell.outputs[0]);
		Engine.Run(2);
		// The first walk onto the exit leaves the cell unchanged; the test then sets stairs_tuto
		// before the walk that does change cell.
		Assert.Equal(56, sm.current_cell);
		Pref("stairs_tuto", "1");
		Play.Tap(sm.cell.outputs[0]);
		Until(() => Play.Pref("current_cell") == "55");
		// Exit 0 ("left") goes from 56 to 55 and lands on exit 2.
		Assert.Equal(sm.cell.outputs[2], sm.current_node);
		Flat(sm);
		Assert.Equal("down", sm.nodes[sm.cell.outputs[3]].GetComponentInChildren<ExitController>().direction);
		Play.Tap(sm.cell.outputs[3]);
		Until(() => Play.Pref("current_cell") == "67");
		// Exit 3 ("down") goes from 55 to 67 and lands on exit 1, so every trip here arrives at
		// the opposite exit.
		Assert.Equal(sm.cell.outputs[1], sm.current_node);
	}

	[Fact]
	public void TeleportFromTheMapAndBack() {
		ScenarioManager sm = Ground();
		Play.Click("ToolsGUI.TeleportMap");
		Slot(58);
		Engine.Run(6);
		// Slot 58 leaves the player in 56 even after six seconds, while slot 87 closes the map and
		// moves the player there.
		Assert.Equal(56, sm.current_cell);
		Slot(87);
		Assert.False(Open("MapGUI"));
		Until(() => Play.Pref("current_cell") == "87");
		Assert.Equal(20, sm.current_node);
		Play.Click("ToolsGUI.Teleport");
		Until(() => Play.Pref("current_cell") == "56");
		// Teleport brings the player back to cell 56, on node 36.
		Assert.Equal(36, sm.current_node);
	}

	/// <summary>Teleports with the map to the fishers' camp of cell 36 and makes it flat ground.</summary>
	static ScenarioManager AtHarbour() {
		ScenarioManager sm = Ground();
		Play.Click("ToolsGUI.TeleportMap");
		Slot(36);
		Until(() => Play.Pref("current_cell") == "36");
		return Flat(sm);
	}

	[Fact]
	public void LandmarkTapWalksToItAndOpensIt() {
		ScenarioManager sm = AtHarbour();
		LocationController camp = GameObject.Find("ANK_fishers3(Clone)").GetComponent<LocationController>();
		TapAt(camp.transform);
		Until(() => Open("ShopGUI"));
		// The tap walks the player to the camp's entry tile before the shop opens.
		Assert.Equal(camp.enter_block_id, sm.current_node);
		// In the world the start draws: the merchant's camp of cell 58 is walked to on its entry tile 36,
		sm = Play.NewGame();
		sm.Teleport(58);
		Until(() => Play.Pref("current_cell") == "58");
		Engine.Run(1);
		TapAt(GameObject.Find("ANK_camp(Clone)").transform);
		Until(() => Open("ShopGUI"));
		Assert.Equal(36, sm.current_node);
		// and the miner's rock on tile 37 of cell 82, broken from the camp's entry tile (tapped where it shows beside the camp), moves quest 82 on.
		Pref("current_cell", "82");
		Pref("current_node", "36");
		// Writes cell 82, node 36 to the prefs before Restart, so the restarted game begins there.
		Play.Restart();
		Until(() => Scenes.Scenario.cell != null && Scenes.Scenario.cell.id == 82);
		// The scenario is read again from Scenes.Scenario after the restart instead of reusing the
		// old reference.
		sm = Scenes.Scenario;
		Play.Click("ToolsGUI.selectTool", "3");
		TapAt(sm.nodes[37].transform.position + Vector3.right * 0.9f);
		Engine.Run(1.5f);
		Assert.Equal("2", Play.Pref("current_quest_82_phase"));
	}

	[Fact]
	public void SailFromTheHarbour() {
		ScenarioManager sm = AtHarbour();
		TapAt(GameObject.Find("Harbour").transform);
		Until(() => Open("MapGUI"));
		// The harbour opens the map in HARVOUR mode; slot 5 then sails to cell 5, arriving on node
		// 61.
		Assert.Equal(MapGUI.Mode.HARVOUR, MainActivity.getInstance().Map_GUI.map_mode);
		Slot(5);
		Until(() => Play.Pref("current_cell") == "5");
		Assert.Equal(61, sm.current_node);
	}

	[Fact]
	public void FedAnimalFollowsIntoTheNextCell() {
		ScenarioManager sm = Ground();
		// Both tutorial flags are set up front, so the first walk onto an exit changes cell.
		Pref("map_tuto", "1");
		Pref("stairs_tuto", "1");
		Play.Tap(sm.cell.outputs[2]);
		Until(() => Play.Pref("current_cell") == "57");
		Flat(sm);
		AnimalController pig = sm.animals_parent.GetComponentInChildren<AnimalController>();
		TapAt(pig.transform);
		Engine.Run(4);
		// With no food for it owned, tapping the animal opens no actions.
		Assert.False(Open("ActionsGUI"));
		// Fed as soon as there is food for it.
		Items.addInventoryNumObject(pig.animal_ref.food, 1);
		Until(() => Open("ActionsGUI"));
		Play.Click("ActionsGUI.selectAction", "1");
		Assert.Equal(AnimalController.action.FOLLOW, pig.animal_action);
		Play.Tap(sm.cell.outputs[0]);
		Until(() => Play.Pref("current_cell") == "56", 15);
		Engine.Run(1);
		// The fed animal is stored under cell 56 and arrives within 3 units of the character.
		Assert.Contains(pig.animal_ref, AnimalActivity.getInstance().getAnimals(56));
		Assert.True(pig != null && Vector3.Distance(pig.transform.position, sm.character.transform.position) < 3);
	}

	[Fact]
	public void TappedMonsterIsFoughtUntilItDies() {
		ScenarioManager sm = Ground();
		Play.Click("ToolsGUI.TeleportMap");
		Slot(69);
		Until(() => Play.Pref("current_cell") == "69");
		Flat(sm);
		MonsterController monster = sm.enemies_parent.GetComponentInChildren<MonsterController>();
		// The monster is tapped on its Body child, where it shows on screen.
		TapAt(monster.transform.Find("Body"));
		Until(() => sm.character.combat_enabled);
		Assert.Equal(monster, sm.character.combat_target);
		// The wait ends once the monster's object is destroyed, which makes the Unity null check
		// true.
		Until(() => monster == null);
		Assert.False(sm.character.combat_enabled);
		Assert.Equal(Character.action.FREE, sm.character.character_action);
	}

	[Fact]
	public void ActionEndsByItselfAndNeedsEnergy() {
		ScenarioManager sm = Ground();
		Play.Click("ToolsGUI.selectTool", "1");
		Play.Click("MainGUI.selectHability", "2");
		Play.Tap(36);
		Assert.Equal(Character.action.DIG, sm.character.character_action);
		Engine.Run(1.1f);
		Assert.Equal(Character.action.FREE, sm.character.character_action);
		// One dig leaves PE at 99.
		Assert.Equal(99, Items.getStatusParam("PE"));
		Items.setStatusParam("PE", 0);
		Play.Tap(34);
		Engine.Run(1.1f);
		// At 0 PE, lowering 34 does nothing, and its height stays 2.
		Assert.Equal(2, sm.cell.h[34]);
	}

	[Fact]
	public void CropRipensWithTimeAlsoWhileAway() {
		// Crop 1 starts 20 seconds short of GROW_TIME, so it isn't ready, a tap after one second
		// leaves it in place, and 20 more seconds ripen it.
		ScenarioManager sm = Ground(c => { c.harvest[36] = 1; c.harvest_time[36] = BlockController.GROW_TIME - 20; });
		BlockController block = sm.nodes[36].GetComponent<BlockController>();
		Assert.False(block.b_harvest_ready);
		Play.Tap(36);
		Engine.Run(1);
		Assert.Equal(1, sm.cell.harvest[36]);
		Engine.Run(20);
		Assert.True(block.b_harvest_ready);
		// Reloading with last_time_visited moved back by GROW_TIME shows a crop with a zero timer
		// as ready, so time spent away counts.
		Flat(sm, c => { c.harvest[36] = 2; c.harvest_time[36] = 0; c.last_time_visited -= BlockController.GROW_TIME; });
		Assert.True(sm.nodes[36].GetComponent<BlockController>().b_harvest_ready);
	}

	[Fact]
	public void OrbSphereOpensThePortals() {
		ScenarioManager sm = Play.NewGame();
		Pref("map_tuto", "1");
		Pref("stairs_tuto", "1");
		Play.Click("ToolsGUI.TeleportMap");
		Slot(69);
		Until(() => Play.Pref("current_cell") == "69");
		// The portal tile is found once in cell 69 and used again after coming back to the same
		// cell.
		int portal = Array.IndexOf(sm.cell.structure, 21);
		Play.Tap(portal);
		Until(() => Play.Shown("We need a sphere"));
		sm.Teleport(71);
		Until(() => Play.Pref("current_cell") == "71");
		Play.Click("QuestDetailGUI.hide");
		Engine.Run(1);
		Play.Tap(sm.cell.outputs[0]);
		Until(() => Play.Pref("current_cell") == "70");
		Engine.Run(1);
		Play.Tap(Scenes.FreeTile(sm.cell));
		// The walk has ended once no markers are left; by then the SPHERE is owned and no
		// ORB(Clone) remains.
		Until(() => sm.markers.Count == 0);
		Assert.Equal(1u, Items.getInventoryNumObject("SPHERE"));
		Assert.Null(GameObject.Find("ORB(Clone)"));
		Play.Tap(sm.cell.outputs[2]);
		Until(() => Play.Pref("current_cell") == "71");
		// Quest 71_1 (get the sphere) is done and the next one given.
		Assert.Equal("2", Play.Pref("current_quest_71"));
		Play.Click("QuestDetailGUI.hide");
		Play.Click("ToolsGUI.TeleportMap");
		Slot(69);
		Until(() => Play.Pref("current_cell") == "69");
		Play.Tap(portal);
		Until(() => Play.Pref("current_cell") == "87");
		Assert.Equal(0u, Items.getInventoryNumObject("SPHERE"));
		// The portal tile of cell 87 is looked up afresh, since it lies elsewhere than in 69.
		Play.Tap(Array.IndexOf(sm.cell.structure, 21));
		Until(() => Open("MapGUI"));
		Assert.Equal(MapGUI.Mode.PORTAL, MainActivity.getInstance().Map_GUI.map_mode);
		Slot(39);
		Until(() => Play.Pref("current_cell") == "39");
		// Portal slot 39 lands the player on node 8.
		Assert.Equal(8, sm.current_node);
	}

	/// <summary>Loads the cell again until its view places the named object on the ground, then walks onto it; the counter shows the gain.</summary>
	static void Take(ScenarioManager sm, string name) {
		// Reloads at most 100 times, half a second apart, until the view places the named object.
		for (int i = 0; i < 100 && GameObject.Find(name) == null; i++) {
			sm.preloadCell(sm.current_cell);
			Engine.Run(0.5f);
		}
		// The tile number is read from the object's parent name, after its first five characters.
		Play.Tap(int.Parse(GameObject.Find(name).transform.parent.name.Substring(5)));
		Until(() => GameObject.Find(name) == null);
		Assert.Equal("+1", MainActivity.getInstance().element_counter.change_value.text);
	}

	[Fact]
	public void WalkingOntoGroundThingsTakesThem() {
		ScenarioManager sm = Ground();
		Pref("map_tuto", "1");
		Pref("stairs_tuto", "1");
		Play.Tap(sm.cell.outputs[2]);
		Until(() => Play.Pref("current_cell") == "57");
		// Rocks on the other exits, so that no way leads out of the cell.
		Flat(sm, c => { foreach (int o in c.outputs) if (o >= 0 && o != sm.current_node) c.rocks[o] = 1; });
		foreach (string name in new[] { "Herb", "Feather", "Mushroom" }) Take(sm, name);
		Assert.Equal(1u, Items.getInventoryNumObject("SALVIA"));
		Assert.Equal(1u, Items.getInventoryNumObject("FEATHER"));
		// Which mushroom colour shows up isn't fixed, so the first pickup is checked only as one
		// of the two, and pickups then repeat until a yellow one is owned.
		Assert.Equal(1u, Items.getInventoryNumObject("MUSHROOM_YELLOW") + Items.getInventoryNumObject("MUSHROOM_BLUE"));
		while (Items.getInventoryNumObject("MUSHROOM_YELLOW") == 0) Take(sm, "Mushroom");
		Action<string> use = key => { Play.Click("InventoryGUI.show"); Play.Click("InventoryGUI.selectItem", key); Play.Click("DescriptionGUI.use"); };
		use("MUSHROOM_YELLOW");
		Engine.Run(10);
		int health = Items.getStatusParam("HEALTH");
		// Ten seconds after the yellow mushroom, HEALTH is at most 80.
		Assert.True(health <= 80);
		use("SALVIA");
		Engine.Run(20);
		// SALVIA then adds exactly 10 HEALTH within 20 seconds.
		Assert.Equal(health + 10, Items.getStatusParam("HEALTH"));
	}
}
