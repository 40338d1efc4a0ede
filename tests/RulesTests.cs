/*
 * Checks the rules that need no running game: structure codes, time text, the UI kit's layout
 * groups and databases, and cell generation. It also checks those that need a game started through
 * Play: experience and level, language fallbacks, preferences across a restart, build costs, and
 * cell files copied, saved and reloaded. Set writes a preference directly, as the game would, so a
 * test can prepare a state without playing up to it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = Params.Structure;

/// <summary>The rules (Params, Language, preferences, UI kit, build costs) and the examples (path, cell files, item counter).</summary>
public class RulesTests {
	/// <summary>
	/// Records the value with the INT type, the same type Play.Pref reads back.
	/// </summary>
	static void Set(string key, string value) {
		AppPlayerPrefs.recordValue(key, value, AppPlayerPrefs.PARAM_TYPE.INT);
	}

	[Fact]
	public void StructureCodesMapToTheirFamilies() {
		// Worked ranges: 1 to 4 are wood stairs, 5 to 8 stone stairs, 9 to 12 wood bridges, 13 to
		// 16 stone bridges, and 17 to 20 one type each. Everything from 21 up to 10000, and 0 and
		// -1, is NONE, and codes above 10000 are fences.
		var expected = new Dictionary<int, S> {
			{ -1, S.NONE }, { 0, S.NONE }, { 1, S.WOOD_STAIRS }, { 4, S.WOOD_STAIRS }, { 5, S.STONE_STAIRS }, { 8, S.STONE_STAIRS },
			{ 9, S.WOOD_BRIDGE }, { 12, S.WOOD_BRIDGE }, { 13, S.STONE_BRIDGE }, { 16, S.STONE_BRIDGE }, { 17, S.CAMPFIRE },
			{ 18, S.WELL }, { 19, S.TABLE }, { 20, S.KITCHEN }, { 21, S.NONE }, { 22, S.NONE }, { 99, S.NONE },
			{ 10000, S.NONE }, { 10001, S.FENCE }, { 11111, S.FENCE },
		};
		// The message carries the code, so a failing case names which code broke.
		foreach (var e in expected) Assert.True(e.Value == Params.getStructureType(e.Key), "code " + e.Key);
	}

	[Fact]
	public void TimeIsMinutesSecondsAndHoursFromAnHour() {
		// Under an hour the text is m:ss, for example 65 gives 1:05. From 3600 hours appear, and
		// 93669 = 26 × 3600 + 69 gives 26:01:09, so hours do not wrap at 24.
		Assert.Equal("0:00", Params.getTime(0));
		Assert.Equal("1:05", Params.getTime(65));
		Assert.Equal("59:59", Params.getTime(3599));
		Assert.Equal("1:00:00", Params.getTime(3600));
		Assert.Equal("26:01:09", Params.getTime(93669));
	}

	[Fact]
	public void DiscoveringACellRaisesTheLevelOnlyTheFirstTime() {
		Play.NewGame();
		Assert.Equal("1", Play.Pref("LEVEL"));
		// With EXP at 97, the first discovery of cell 57 gives level 2 and EXP 2. That fits 5
		// points filling the 100-point bar of level 1.
		Set("EXP", "97");
		Play.Click("ScenarioManager.Teleport", "57");
		Engine.Run(6);
		Assert.Equal(57, Scenes.Scenario.current_cell);
		Assert.Equal("2", Play.Pref("LEVEL"));
		Assert.Equal("2", Play.Pref("EXP"));
		// Cell 56 is already discovered, so going back adds no experience.
		Play.Click("ScenarioManager.Teleport", "56");
		Engine.Run(6);
		Assert.Equal(56, Scenes.Scenario.current_cell);
		Assert.Equal("2", Play.Pref("EXP"));
		// A bar holds 100 * LEVEL; a percent is of the current bar.
		Params.increaseExpPercent(0.5f);
		Assert.Equal("102", Play.Pref("EXP"));
		Params.increaseExp(150);
		Assert.Equal(new[] { "3", "52" }, new[] { Play.Pref("LEVEL"), Play.Pref("EXP") });
	}

	[Fact]
	public void ChoosingALanguageRelocalisesTheMenuWithFallbacks() {
		// The system language is set before the menu loads and restored in finally, so later tests
		// run in English even if Menu throws.
		Application.systemLanguage = SystemLanguage.French;
		try {
			Play.Menu();
		} finally {
			Application.systemLanguage = SystemLanguage.English;
		}
		Assert.Equal("FR", AppPlayerPrefs.language);
		Assert.True(Play.Shown("COMMENCER"));
		Play.Click("MainTitle.changeLanguage", "ES");
		Assert.True(Play.Shown("EMPEZAR"));
		Assert.True(Play.Shown("Créditos"));
		Assert.False(Play.Shown("COMMENCER"));
		Assert.Equal("ES", AppPlayerPrefs.language);
		Assert.Equal("Sí", Language.Get("yes"));
		// A key missing in Spanish falls back to the English text. A key not found at all comes
		// back as itself. "start" is not found in the Items table, so its lookup also returns the
		// key.
		Assert.Equal("New quest", Language.Get("new_quest"));
		Assert.Equal("Wood stairs", Language.Get("wood_stairs", "Items"));
		Assert.Equal("no_such_key", Language.Get("no_such_key", "Items"));
		Assert.Equal("start", Language.Get("start", "Items"));
		// An unknown language code leaves the menu in English.
		Play.Click("MainTitle.changeLanguage", "XX");
		Assert.True(Play.Shown("START"));
	}

	[Fact]
	public void PreferencesSurviveARestart() {
		Play.Menu();
		Play.Click("MainTitle.changeLanguage", "RU");
		Play.Click("MainTitle.toggleQuality");
		// Restart quits and reopens the same save folder, so the language and quality choice must
		// come from stored preferences.
		Play.Restart();
		Assert.Equal("RU", AppPlayerPrefs.language);
		Assert.Equal("1", Play.Pref("Quality_low"));
		Assert.True(Play.Shown("НАЧАТЬ"));
	}

	/// <summary>
	/// Builds a 50 by 20 child. A margin adds a LayoutElementExtended carrying it, while null adds
	/// a plain LayoutElement.
	/// </summary>
	static RectTransform Child(Transform group, string name, RectOffset margin, bool active = true) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(group);
		LayoutElement e = margin == null ? go.AddComponent<LayoutElement>() : go.AddComponent<LayoutElementExtended>();
		e.preferredWidth = 50;
		e.preferredHeight = 20;
		if (margin != null) ((LayoutElementExtended)e).margin = margin;
		go.SetActive(active);
		return (RectTransform)go.transform;
	}

	[Fact]
	public void ExtendedLayoutGroupsPlaceChildrenWithMargins() {
		Engine.Reset();
		GameObject h = new GameObject("H", typeof(RectTransform));
		HorizontalLayoutGroupExtended hg = h.AddComponent<HorizontalLayoutGroupExtended>();
		hg.padding = new RectOffset(10, 10, 5, 5);
		hg.spacing = 4;
		RectTransform a = Child(h.transform, "a", new RectOffset(2, 3, 1, 1));
		RectTransform b = Child(h.transform, "b", null);
		// This child is inactive, so its 100-unit margins must not move anything.
		Child(h.transform, "hidden", new RectOffset(100, 100, 100, 100), false);
		RectTransform c = Child(h.transform, "c", new RectOffset(6, 0, 7, 0));
		c.gameObject.AddComponent<LayoutElementExtended>().margin = new RectOffset(1, 0, 0, 0);
		Engine.Frame();
		// Worked x values: a = 10 padding + 2 margin = 12. b = 12 + 50 + 3 + 4 spacing = 69. c =
		// 69 + 50 + 4 + 6 + 1 = 130, so the margins of c's two LayoutElementExtended add up.
		Assert.Equal(new[] { 12f, 69f, 130f }, new[] { a.anchoredPosition.x, b.anchoredPosition.x, c.anchoredPosition.x });
		// Worked y values: 5 padding plus top margins 1, 0 and 7 give -6, -5 and -12.
		Assert.Equal(new[] { -6f, -5f, -12f }, new[] { a.anchoredPosition.y, b.anchoredPosition.y, c.anchoredPosition.y });
		Assert.Equal(new Vector2(50, 20), c.sizeDelta);
		// Width 190 = 10 + 55 + 4 + 50 + 4 + 57 + 10. Height 37 = 5 + 27 (c's 7 + 20) + 5. Margins
		// widen the group but leave the child's own size at 50 by 20.
		Assert.Equal(190f, hg.preferredWidth);
		Assert.Equal(37f, hg.preferredHeight);

		GameObject v = new GameObject("V", typeof(RectTransform));
		VerticalLayoutGroupExtended vg = v.AddComponent<VerticalLayoutGroupExtended>();
		vg.padding = new RectOffset(3, 0, 8, 2);
		vg.spacing = 1;
		RectTransform[] kids = { Child(v.transform, "a", new RectOffset(1, 0, 2, 3)), Child(v.transform, "b", new RectOffset(0, 0, 0, 0)), Child(v.transform, "c", new RectOffset(4, 4, 5, 0)) };
		Engine.Frame();
		// Worked y values: 8 + 2 = 10. Then 10 + 20 + 3 + 1 = 34. Then 34 + 20 + 1 + 5 = 60. The x
		// values add padding 3 to the left margins 1, 0 and 4.
		Assert.Equal(new[] { -10f, -34f, -60f }, kids.Select(k => k.anchoredPosition.y));
		Assert.Equal(new[] { 4f, 3f, 7f }, kids.Select(k => k.anchoredPosition.x));
		// Height 82 = 8 + 25 + 1 + 20 + 1 + 25 + 2. Width 61 = 3 + 58, the widest child with its
		// margins.
		Assert.Equal(82f, vg.preferredHeight);
		Assert.Equal(61f, vg.preferredWidth);
		// Giving b a 10-unit top margin pushes c down by the same 10, from -60 to -70.
		kids[1].GetComponent<LayoutElementExtended>().margin = new RectOffset(0, 0, 10, 0);
		Engine.Frame();
		Assert.Equal(-70f, kids[2].anchoredPosition.y);
	}

	[Fact]
	public void DatabasesLookUpByIndexAndId() {
		UIItemDatabase items = ScriptableObject.CreateInstance<UIItemDatabase>();
		items.items = new[] { new UIItemInfo { ID = 7, Name = "sword" }, new UIItemInfo { ID = 3 }, new UIItemInfo { ID = 7, Name = "axe" } };
		Assert.Equal(3, items.Get(1).ID);
		// GetByID returns the first match, so "sword" wins over the later "axe" with the same ID,
		// and an absent ID gives null. Get reads the array by position and throws past its end.
		Assert.Equal("sword", items.GetByID(7).Name);
		Assert.Null(items.GetByID(4));
		UISpellDatabase spells = ScriptableObject.CreateInstance<UISpellDatabase>();
		spells.spells = new[] { new UISpellInfo { ID = 1, Name = "fire" }, new UISpellInfo { ID = 9, Name = "ice" } };
		Assert.Equal("ice", spells.Get(1).Name);
		Assert.Equal("fire", spells.GetByID(1).Name);
		Assert.Null(spells.GetByID(2));
		UITalentDatabase talents = ScriptableObject.CreateInstance<UITalentDatabase>();
		talents.talents = new[] { new UITalentInfo { ID = 5, maxPoints = 3 }, new UITalentInfo { ID = 6, spellEntry = 9 } };
		Assert.Equal(5, talents.Get(0).ID);
		Assert.Equal(9, talents.GetByID(6).spellEntry);
		Assert.Null(talents.GetByID(0));
		Assert.Throws<System.IndexOutOfRangeException>(() => talents.Get(2));
	}

	[Fact]
	public void EveryStructureHasACostShownInTheStructuresMenu() {
		Play.NewGame();
		BuildsManager bm = MainActivity.getInstance().builds_manager;
		// One code per family, the fence as 10010. Each family's enum value indexes builds and
		// must have materials.
		foreach (int code in new[] { 1, 5, 9, 13, 17, 18, 19, 20, 10010 })
			Assert.NotEmpty(bm.builds[(int)Params.getStructureType(code)].materials);
		// Enables the first eight structure families by their enum names.
		for (int i = 0; i < 8; i++) Set((S)i + "_enabled", "1");
		// With 5 wood and 5 stone, a button is interactable exactly when every material costs 5 or
		// fewer, which holds for the campfire and not the well.
		Set("ITEM_WOOD", "5");
		Set("ITEM_STONE", "5");
		Play.Click("MainGUI.selectTool", "HAMMER");
		Play.Click("MainGUI.selectHability", "1");
		StructuresGUI gui = MainActivity.getInstance().Main_GUI.Structures_GUI;
		for (int i = 0; i < 8; i++) {
			List<Mat> cost = bm.builds[i].materials;
			Assert.Equal(cost[0].number.ToString(), gui.materials1[i].text);
			// The second material row shows only when the cost lists two or more materials.
			Assert.Equal(cost.Count > 1, gui.materials2[i].transform.parent.gameObject.activeSelf);
			Assert.Equal(cost.All(m => m.number <= 5), gui.struct_buttons[i].interactable);
		}
		Assert.False(gui.struct_buttons[(int)S.WELL].interactable);
		Assert.True(gui.struct_buttons[(int)S.CAMPFIRE].interactable);
	}

	static string Xml(Cell c) {
		StringWriter w = new StringWriter();
		new XmlSerializer(typeof(Cell)).Serialize(w, c);
		return w.ToString();
	}

	[Fact]
	public void CellFilesAreCopiedSavedAndLoadedBack() {
		ScenarioManager sm = Play.NewGame();
		string saved = Application.persistentDataPath, start = Application.streamingAssetsPath;
		// All 144 starting files are copied into the save unchanged.
		for (int i = 0; i < 144; i++)
			Assert.Equal(File.ReadAllText(Path.Combine(start, "Cell" + i + ".xml")), File.ReadAllText(Path.Combine(saved, "Cell" + i + ".xml")));
		sm.cell.h[36] = 4;
		sm.cell.structure[35] = 19;
		sm.SaveCellData();
		// The save is written over time, so the test waits 1.5 s before reading the file size. It
		// then compares the whole XML of the cell in memory with the cell loaded back.
		Engine.Run(1.5f);
		Assert.True(new FileInfo(Path.Combine(saved, "Cell56.xml")).Length > 8800);
		Cell loaded = DataActivity.getInstance().LoadCell(56);
		Assert.Equal(4, loaded.h[36]);
		Assert.Equal(Xml(sm.cell), Xml(loaded));
		// A file cut short is copied again from the starting files before the cell is built.
		File.WriteAllText(Path.Combine(saved, "Cell57.xml"), "<Cell/>");
		Play.Click("ScenarioManager.Teleport", "57");
		Engine.Run(6);
		Assert.Equal(57, sm.cell.id);
		Assert.Equal(new XMLSafeSave.XmlDataStorage<Cell>().Load(Path.Combine(start, "Cell57.xml"), false).h, sm.cell.h);
		Assert.True(new FileInfo(Path.Combine(saved, "Cell57.xml")).Length > 8800);
		// A starting file that can't be read leaves the saved cell as it is.
		string kept = File.ReadAllText(Path.Combine(saved, "Cell57.xml"));
		File.Delete(Path.Combine(start, "Cell57.xml"));
		DataActivity.getInstance().copyOneCell(57);
		Engine.Run(1);
		// After the failed copy the copying_file flag is cleared again.
		Assert.False(DataActivity.getInstance().copying_file);
		Assert.Equal(kept, File.ReadAllText(Path.Combine(saved, "Cell57.xml")));
	}

	[Fact]
	public void CellTerrainFollowsItsColumnAndKeepsLowWater() {
		// Drawn from the start of the random sequence, so the world is the same whatever ran before.
		Random.InitState(0);
		// One cell per id over the whole world. The id modulo WORLD_SIZE is the cell's column.
		Cell[] world = Enumerable.Range(0, Params.WORLD_SIZE * Params.WORLD_SIZE).Select(i => new Cell(i)).ToArray();
		// The east column is dry, the third column high, whatever the row.
		Assert.All(world.Where(c => c.id % Params.WORLD_SIZE == Params.WORLD_SIZE - 1), c => Assert.InRange(c.water, 0.3f, 0.4f));
		Assert.All(world.Where(c => c.id % Params.WORLD_SIZE == 2), c => Assert.InRange(c.altitude, 0.4f, 1f));
		// Water on ground of height 0 stays water at level 0.
		Assert.Contains(world, c => Enumerable.Range(0, Params.CELL_SIZE * Params.CELL_SIZE).Any(i => c.h[i] == 0 && c.water_level[i] == 0));
	}

}
