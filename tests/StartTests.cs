/*
 * Xunit facts that drive the game through the Engine, Play and Commands helpers. Most facts start
 * a fresh menu or new game, advance simulated frames, click handlers by name and then assert on
 * scene objects, saved preferences and text captured from the console. Out swaps Console.Out
 * around an action so the game's log lines can be matched. Visit teleports and waits two seconds
 * before OnTiles lists what is active on a cell's tiles. Values written with
 * AppPlayerPrefs.recordValue before Play.Restart are what the restarted game reads back, which is
 * how several facts stage saved state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>The start menu, the cell view, purchases, analytics, day and night, camera and the small behaviours and the demo scene.</summary>
public class StartTests {
	/// <summary>
	/// Looked up anew on each access rather than cached, so after Play.Restart it returns the new
	/// menu's component instead of one from the discarded scene.
	/// </summary>
	static MainLoadScene Title { get { return Commands.Find("MainTitle").GetComponent<MainLoadScene>(); } }

	/// <summary>What the game writes to the console while act runs.</summary>
	static string Out(Action act) {
		// The previous writer is kept so the finally block can restore it even when act throws;
		// otherwise later facts would keep writing into this local StringWriter.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { act(); } finally { Console.SetOut(old); }
		// Only reached when act returns normally; if act throws, the console is restored and the
		// exception propagates with nothing returned.
		return w.ToString();
	}

	[Fact]
	public void LoadingScreenFadesInTheMenuAndStartRemovesIt() {
		Engine.Reset();
		// A random folder under the temp path gives every run an empty save location, so no
		// preferences or cell files from earlier runs leak in.
		Scenes.Start(Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()));
		MainLoadScene m = Title;
		// Before the first frame the menu is invisible and no scenario exists yet.
		Assert.True(m.menu_canvas_group.alpha == 0f && Scenes.Scenario == null);
		float bar = 0f;
		// The widest bar over twenty frames is kept because the bar may be hidden again by the
		// last frame; the maximum proves it grew at some point.
		for (int i = 0; i < 20; i++) { Engine.Frame(); bar = Math.Max(bar, m.loading_bar.sizeDelta.x); }
		Assert.True(bar > 0f && Scenes.Scenario != null);
		Engine.Run(2);
		Assert.True(m.menu_canvas_group.alpha == 1f && m.title_canvas_group.alpha == 0f && m.bar_canvas_group.alpha == 0f);
		Assert.True(MainActivity.getInstance().b_ini_menu && Play.Shown("START"));
		// After the start click the menu fades out: about half faded after one second, and the
		// title object is gone once 2.2 seconds have passed in total.
		Play.Click("MainTitle.StartButton");
		Engine.Run(1);
		Assert.True(m.menu_canvas_group.alpha < 0.5f && Commands.Find("MainTitle") != null);
		Engine.Run(1.2f);
		Assert.True(Commands.Find("MainTitle") == null && !MainActivity.getInstance().b_ini_menu);
	}

	[Fact]
	public void OptionsToggleQualityAndMusicAndKeepThem() {
		Play.Menu();
		Play.Click("MainTitle.showOptions");
		Assert.True(Play.Shown("High quality"));
		// Both probes go through getInstance on every call so they still read the live objects
		// after Play.Restart replaces them.
		Func<bool> bloom = () => Visor3DActivity.getInstance().cam.GetComponent<BloomOptimized>().enabled;
		Func<bool> muted = () => SoundManagerActivity.getInstance().b_music_muted;
		Assert.True(bloom() && !muted());
		// Both toggles run inside Out so the resolution change they log can be checked below.
		string log = Out(() => { Play.Click("MainTitle.toggleQuality"); Play.Click("MainTitle.toggleMusic"); });
		Assert.Equal(("1", "1"), (Play.Pref("Quality_low"), Play.Pref("Music_disabled")));
		Assert.True(!bloom() && muted() && QualitySettings.GetQualityLevel() == 0 && Title.quality_icon.sprite == Title.toogle_off);
		// Low quality logs a width of 800; switching back at the end logs 1000.
		Assert.Contains("Screen.SetResolution: 800x", log);

		// The restart proves both choices are reapplied from the saved "1" values, not just kept
		// in memory.
		Play.Restart();
		Assert.True(!bloom() && muted() && QualitySettings.GetQualityLevel() == 0 && Title.music_icon.sprite == Title.toogle_off);
		log = Out(() => { Play.Click("MainTitle.toggleQuality"); Play.Click("MainTitle.toggleMusic"); });
		Assert.Equal(("0", "0"), (Play.Pref("Quality_low"), Play.Pref("Music_disabled")));
		Assert.True(bloom() && !muted());
		Assert.Contains("Screen.SetResolution: 1000x", log);
	}

	[Fact]
	public void LanguagePanelMarksTheSavedLanguage() {
		Play.Menu();
		Play.Click("MainTitle.showLanguage");
		// With nothing saved, the selection mark sits on flag1; choosing FR moves it to flag4.
		Assert.Equal(Title.flag1.anchoredPosition, Title.selected_flag.anchoredPosition);
		Play.Click("MainTitle.changeLanguage", "FR");
		Assert.Equal(Title.flag4.anchoredPosition, Title.selected_flag.anchoredPosition);
		// After a restart the mark is placed from the saved code, so it is still on flag4.
		Play.Restart();
		Play.Click("MainTitle.showLanguage");
		Assert.Equal(Title.flag4.anchoredPosition, Title.selected_flag.anchoredPosition);
		// A code without a flag leaves the mark where it was.
		Play.Click("MainTitle.changeLanguage", "DE");
		Assert.Equal(Title.flag4.anchoredPosition, Title.selected_flag.anchoredPosition);
		Play.Click("MainTitle.hideLanguage");
		Assert.True(Play.Shown("/MainMenu/start: START"));
	}

	[Fact]
	public void CreditsLinksOpenTheirPages() {
		Play.Menu();
		Play.Click("MainTitle.showCredits");
		Assert.True(Play.Shown("/Credits/credits_title: CREDITS") && !Play.Shown("/MainMenu/"));
		// Reflection clicks every public MainLoadScene method whose name starts with goTo,
		// inherited ones included, so a new link handler is exercised without editing the fact.
		string log = Out(() => { foreach (MethodInfo link in typeof(MainLoadScene).GetMethods().Where(m => m.Name.StartsWith("goTo"))) Play.Click("MainTitle." + link.Name); });
		// Exactly three logged lines must open a web page; adding or removing a link handler
		// changes this count.
		Assert.Equal(3, log.Split('\n').Count(l => l.StartsWith("Application.OpenURL: http")));
		Play.Click("MainTitle.hideCredits");
		Assert.True(Play.Shown("/MainMenu/start"));
	}

	[Fact]
	public void RatePromptOnEveryFifthStartUntilAnswered() {
		Play.Menu();
		// The first menu start records Num_inits as 1.
		Assert.Equal("1", Play.Pref("Num_inits"));
		for (int i = 2; i <= 4; i++) { Play.Restart(); Assert.False(Play.Shown("/RateGUI/")); }
		// The fifth start is the first to show the prompt, and hiding it leaves the count at 5
		// rather than resetting it.
		Play.Restart();
		Assert.True(Play.Shown("/RateGUI/"));
		Play.Click("RateGUI.hide");
		Assert.True(Play.Pref("Num_inits") == "5" && !Play.Shown("/RateGUI/"));
		// Staging 9 makes the next start the tenth, again a multiple of five, so the prompt shows
		// once more.
		AppPlayerPrefs.recordValue("Num_inits", "9", AppPlayerPrefs.PARAM_TYPE.INT);
		Play.Restart();
		Assert.Contains("Application.OpenURL: market://", Out(() => Play.Click("RateGUI.Rate")));
		// Rating stores -1, and the next restart leaves -1 as it is, so the prompt stays off for
		// good.
		Assert.Equal("-1", Play.Pref("Num_inits"));
		Play.Restart();
		Assert.Equal("-1", Play.Pref("Num_inits"));
		// Staging 4 makes the next start the fifth; NeverRate then stores -1 and closes the
		// prompt.
		AppPlayerPrefs.recordValue("Num_inits", "4", AppPlayerPrefs.PARAM_TYPE.INT);
		Play.Restart();
		Play.Click("RateGUI.NeverRate");
		Assert.True(Play.Pref("Num_inits") == "-1" && !Play.Shown("/RateGUI/"));
	}

	[Fact]
	public void BackKeyQuitsOnTheMenuAndAsksInPlay() {
		Play.Menu();
		// On the menu, Escape quits at once; during play it opens a confirmation window instead.
		Commands.Run("key Escape");
		Assert.True(Engine.quit);
		Play.NewGame();
		Commands.Run("key Escape");
		Assert.True(!Engine.quit && Play.Shown("/QuitWindow/quit_yes: YES"));
		Play.Click("Main.CloseQuit");
		Assert.False(Play.Shown("/QuitWindow/"));
		// Escape reopens the window so Main.Quit can confirm.
		Commands.Run("key Escape");
		Play.Click("Main.Quit");
		Assert.True(Engine.quit);
	}

	/// <summary>
	/// Returns the manager so visits can be chained, as in OnTiles(Visit(sm, 50)); the two seconds
	/// let the new cell finish building before anything is inspected.
	/// </summary>
	static ScenarioManager Visit(ScenarioManager sm, int cell) {
		sm.Teleport(cell, true);
		Engine.Run(2);
		return sm;
	}

	/// <summary>Names of the active objects on the tiles of the current cell.</summary>
	static string[] OnTiles(ScenarioManager sm) {
		// Only the direct children of each tile are listed, and activeSelf checks each child's own
		// flag without regard to its parents.
		return sm.nodes.SelectMany(n => n.transform.Cast<Transform>()).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}

	[Fact]
	public void CellViewBuildsTheCurrentCell() {
		ScenarioManager sm = Play.NewGame();
		Cell c = sm.cell;
		string[] on = OnTiles(sm);
		// The grid is checked as 64 tiles named by index and parented directly to the manager.
		Assert.Equal(64, Enumerable.Range(0, 64).Count(i => sm.nodes[i].name == "Tile " + i && sm.nodes[i].transform.parent == sm.transform));
		// A value of -1 marks an empty slot; for vegetation only values below 12 are shown as a
		// Vegetation object.
		Assert.Equal(c.rocks.Count(r => r != -1), on.Count(n => n == "Rocks"));
		Assert.Equal(c.vegetation.Count(v => v != -1 && v < 12), on.Count(n => n == "Vegetation"));
		// Every water block of the cell gets exactly one Fish_signal.
		Assert.Equal(Enumerable.Range(0, 64).Count(c.isWaterBlock), on.Count(n => n == "Fish_signal"));
		// The first output tile carries the left arrow and the W letter; the third carries the E
		// letter.
		Assert.True(sm.nodes[c.outputs[0]].transform.Find("left") && sm.nodes[c.outputs[0]].transform.Find("letter_W_GO(Clone)") && sm.nodes[c.outputs[2]].transform.Find("letter_E_GO(Clone)"));
		Assert.True(sm.transform.Find("Spaceship(Clone)") && sm.transform.Find("Radar(Clone)"));

		Visit(sm, 10);
		Assert.Equal(4, sm.transform.Find("Mine(Clone)").GetComponent<LocationController>().enter_block_id);
		Assert.True(sm.transform.Find("Spaceship(Clone)") == null && sm.enemies_parent.childCount == 1);
		Assert.Contains("waterfall3", OnTiles(sm));

		// The campfire is written into the cell data and saved, so after leaving through cell 57
		// and coming back, tile 10 is rebuilt with a new structure.
		sm.cell.structure[10] = (int)Params.Structure.CAMPFIRE;
		sm.SaveCellData();
		Visit(sm, 57);
		// The animals shown must match in number the ones AnimalActivity holds for cell 57.
		Assert.True(sm.animals_parent.childCount > 0 && sm.animals_parent.childCount == AnimalActivity.getInstance().getAnimals(57).Count);
		Visit(sm, 10);
		Assert.NotNull(sm.nodes[10].GetComponent<BlockController>().new_structure);

		// Mushrooms, herbs, flowers and frogs by chance (the sequence starts anew with each run), never in a harbour or rune cell.
		var seen = new System.Collections.Generic.HashSet<string>();
		// Twelve visits are combined because each visit rolls the chance anew; a single visit
		// could miss frogs or plants.
		for (int i = 0; i < 12; i++) seen.UnionWith(OnTiles(Visit(sm, 50)));
		Assert.Contains("Frog", seen);
		Assert.True(seen.Contains("Herb") || seen.Contains("Flower") || seen.Contains("Mushroom"));
		for (int i = 0; i < 6; i++) Assert.DoesNotContain(OnTiles(Visit(sm, 5)), n => n == "Herb" || n == "Flower" || n == "Mushroom" || n == "Frog");
	}

	[Fact]
	public void PurchasesAreAnsweredUnpaidAndOnlyADeliveryGrants() {
		// Clearing the static controller makes NewGame initialise the store again, which prints
		// the PASS line checked below.
		Purchaser.m_StoreController = null; // as in a new process
		Assert.Contains("OnInitialized: PASS", Out(() => Play.NewGame()));
		Assert.NotNull(Purchaser.m_StoreController);
		uint coins = ItemsActivity.getInstance().getInventoryNumObject("COIN");
		// The run of one second gives the failure callback time to arrive; an unknown product id
		// is refused before any purchase starts.
		string log = Out(() => { Play.Click("Purchaser.BuyProduct", "coin_pack"); Play.Click("Purchaser.BuyProduct", "no_such_pack"); Engine.Run(1); });
		Assert.True(log.Contains("OnPurchaseFailed: FAIL. Product: 'coin_pack'") && log.Contains("BuyProductID: FAIL. Not purchasing"));
		Assert.Equal(coins, ItemsActivity.getInstance().getInventoryNumObject("COIN"));

		// Only a delivery credits goods: a coin_pack adds exactly 3000 coins to the count taken
		// before the attempts.
		Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.DeliverForTest("coin_pack"));
		Assert.Equal(coins + 3000, ItemsActivity.getInstance().getInventoryNumObject("COIN"));
		UnityPurchasing.DeliverForTest("explorer_bag");
		Assert.Equal("1", Play.Pref("explorer_bag_purchased"));
		// The explorer_bag flag is saved, so after a restart the bag is larger than 20.
		Play.Restart();
		Assert.True(MainActivity.getInstance().bag_size > 20);
	}

	[Fact]
	public void AnalyticsReceivesScreensAndEvents() {
		GoogleAnalyticsV4.sent.Clear();
		ScenarioManager sm = Play.NewGame();
		// ApplicationName is a private instance field, read by reflection to build the expected
		// hit text "screen <name>: <screen>".
		string app = (string)typeof(Analytics).GetField("ApplicationName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Analytics.GetInstance());
		Assert.Contains("screen " + app + ": ini_app", GoogleAnalyticsV4.sent);
		Visit(sm, 58);
		// The camp in cell 58 opens the merchant, which is reported as its own screen.
		Play.Click("ANK_camp(Clone).Interaction");
		Assert.Contains("screen " + app + ": merchant", GoogleAnalyticsV4.sent);
		UnityPurchasing.DeliverForTest("potion_pack");
		// Only the start of the event hit is matched, because the rest of the text is not fixed
		// here.
		Assert.Contains(GoogleAnalyticsV4.sent, h => h.StartsWith("event " + app + ": Buy/Potions pack"));
	}

	/// <summary>A long wait in frames of a quarter second.</summary>
	static void Wait(float seconds) {
		// Quarter-second frames cut thirty seconds from 1500 frames to 120; the finally block
		// restores 0.02 so a failure does not leave coarse frames for later facts.
		Engine.frameTime = 0.25f;
		try { Engine.Run(seconds); } finally { Engine.frameTime = 0.02f; }
	}

	[Fact]
	public void DayAndNightRunAndAreSaved() {
		Play.NewGame();
		DayNightCycleManager climate = MainActivity.getInstance().climate;
		// A new game starts by day at 8h with the sun at full intensity; thirty seconds later the
		// clock shows 9h.
		Assert.True(climate.b_day && climate.sun_light.intensity == 1f && Play.Shown("current_time_gui: 8h"));
		Wait(30);
		Assert.True(Play.Shown("current_time_gui: 9h"));
		Play.Restart();
		climate = MainActivity.getInstance().climate;
		// The clock survives a restart: the saved time lies between 30 and 45 seconds.
		Assert.InRange(climate.current_time, 30f, 45f);
		// The wait runs the clock up to 301 seconds, which must be night; for example a saved 32
		// waits 269 seconds.
		Wait(301 - climate.current_time);
		Assert.False(climate.b_day);
		// Ten more seconds let the night lighting settle on a moon at 0.7, no sun and fully opaque
		// stars.
		Engine.Run(10);
		Assert.True(climate.moon_light.intensity == 0.7f && climate.sun_light.intensity == 0f && climate.star_sky_material.color.a == 1f);

		// Waiting skips to the next morning, then to the next night.
		Play.Click("ToolsGUI.wait");
		// Waiting by night jumps to the next morning with the clock near zero; waiting again jumps
		// to 20h.
		Engine.Run(0.5f);
		Assert.True(climate.b_day && climate.current_time < 1f && climate.sun_light.intensity == 1f);
		Play.Click("ToolsGUI.wait");
		Engine.Run(0.5f);
		Assert.True(!climate.b_day && Play.Shown("current_time_gui: 20h"));

		// Cells 41 and 52-54 are dark whatever the hour.
		Visit(MainActivity.getInstance().scenario_manager, 52);
		// Cell 52 is dark: fog off, the dark sun shown and the fight theme playing; ordinary cell
		// 56 undoes all three.
		Assert.True(!RenderSettings.fog && climate.dark_sun.activeSelf && SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme));
		Visit(MainActivity.getInstance().scenario_manager, 56);
		Assert.True(RenderSettings.fog && !climate.dark_sun.activeSelf && !SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme));
		// By day, once the intro is over, a dark cell keeps the night's ambient light.
		climate.DAY_AMBIENT = climate.DAY_RAIN_AMBIENT = Color.white;
		// The stairs_tuto flag marks the intro as over, which the dark-cell ambient rule depends
		// on.
		AppPlayerPrefs.recordValue("stairs_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		Play.Click("ToolsGUI.wait");
		Engine.Run(4);
		Visit(MainActivity.getInstance().scenario_manager, 53);
		Assert.True(climate.b_day && RenderSettings.ambientSkyColor == climate.NIGHT_AMBIENT);
	}

	[Fact]
	public void WeatherChangesOnlyAfterTheIntro() {
		Play.NewGame();
		DayNightCycleManager climate = MainActivity.getInstance().climate;
		// Before the intro flag is set, sixty updates never bring rain or embers.
		for (int i = 0; i < 60; i++) climate.UpdateClimate();
		Assert.True(!climate.b_rain && !climate.ember.activeSelf);
		AppPlayerPrefs.recordValue("stairs_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		bool rained = false, cleared = false;
		// Two hundred updates must see rain both start and stop; cleared only counts once rain has
		// been seen.
		for (int i = 0; i < 200; i++) {
			climate.UpdateClimate();
			// Cell 56 is in row 4: rain when it rains, embers otherwise, never snow.
			Assert.True(climate.b_rain == (climate.rain_light.activeSelf || climate.rain_heavy.activeSelf) && climate.b_rain != climate.ember.activeSelf && !climate.snow.activeSelf);
			rained |= climate.b_rain;
			cleared |= rained && !climate.b_rain;
		}
		Assert.True(rained && cleared);
	}

	[Fact]
	public void CameraOrbitsZoomsFadesAndResets() {
		ScenarioManager sm = Play.NewGame();
		Visor3DActivity v = Visor3DActivity.getInstance();
		Transform pivot = v.target;
		// The camera pivot starts on the character.
		Assert.True(Vector3.Distance(sm.character.transform.position, pivot.position) < 0.1f);
		Vector2 c = new Vector2(Screen.width / 2, Screen.height / 2);
		// A 100 pixel sideways drag over 40 steps turns the pivot; a yaw between 30 and 330 means
		// it turned at least 30 degrees either way.
		Engine.Drag(c, c + new Vector2(100, 0), 40);
		Engine.Run(1.5f);
		Assert.InRange(pivot.localEulerAngles.y, 30f, 330f);
		float fov = v.main_camera.fieldOfView;
		// Spreading the fingers from 100 to 500 pixels zooms in: the field of view narrows by at
		// least 3 degrees and stays at 20 or more.
		Engine.Pinch(c, 100, 500, 20);
		Engine.Run(1.5f);
		Assert.InRange(v.main_camera.fieldOfView, 20f, fov - 3f);

		// Blocked for two seconds: a pinch does nothing, then interactions come back.
		float zoom = v.desiredDistance;
		// While blocked for two seconds a reverse pinch leaves the target distance alone; after
		// 2.2 seconds zoom is active again.
		v.blockInteractions(2f);
		Engine.Pinch(c, 500, 100, 20);
		Engine.Run(1f);
		Assert.True(v.desiredDistance == zoom && !v.b_active_zoom);
		Engine.Run(1.2f);
		Assert.True(v.b_active_zoom);
		// Already off: nothing is blocked, so nothing is switched back on after.
		v.disableAllInteractions();
		v.blockInteractions(0.5f);
		Engine.Run(1f);
		Assert.False(v.b_active_zoom);
		// Interactions are turned back on for the cell change below.
		v.enableAllInteractions();

		// A change of cell fades to black and back and puts the camera back on the character.
		Image fade = v.FadeGUI.GetComponent<Image>();
		// At 0.8 seconds the fade is black to two decimal places; by 2.3 seconds it is clear, the
		// yaw is back to zero and the distance is 40.
		sm.Teleport(10, true);
		Engine.Run(0.8f);
		Assert.Equal(1f, fade.color.a, 2);
		Engine.Run(1.5f);
		Assert.True(fade.color.a == 0f && pivot.localEulerAngles.y < 0.5f && v.desiredDistance == 40f);
		Assert.True(Vector3.Distance(sm.character.transform.position, pivot.position) < 0.1f);
	}

	[Fact]
	public void LandmarkBehavioursInTheirCells() {
		ScenarioManager sm = Play.NewGame();
		SpaceShipController ship = sm.GetComponentInChildren<SpaceShipController>();
		// Within 2.5 seconds the ship's fire loses more than 0.3 alpha, and fire1 and fire3 always
		// share a colour.
		float a = ship.fire1.color.a;
		Engine.Run(2.5f);
		Assert.True(ship.fire1.color.a < a - 0.3f && ship.fire1.color == ship.fire3.color);

		Visit(sm, 71);
		Assert.False(sm.GetComponentInChildren<KobaController>().smoke.activeSelf);
		// The smoke appears only once quest 82 reaches step 2, and quest 71 at step 3 turns the
		// village into a tomb.
		AppPlayerPrefs.recordValue("current_quest_82", "2", AppPlayerPrefs.PARAM_TYPE.INT);
		Visit(sm, 71);
		Assert.True(sm.GetComponentInChildren<KobaController>().smoke.activeSelf);
		AppPlayerPrefs.recordValue("current_quest_71", "3", AppPlayerPrefs.PARAM_TYPE.INT);
		Visit(sm, 71);
		Assert.True(sm.GetComponentInChildren<LocationController>().type == LocationController.Type.TOMB && sm.transform.Find("ANK_village(Clone)/Koba_tomb(Clone)"));

		Visit(sm, 5);
		ShipController boat = sm.GetComponentInChildren<ShipController>();
		Vector3 at = boat.transform.localPosition;
		// Calling sail on the boat alone does not move it; sm.Sail(56) moves it more than 2 units
		// along z within one second.
		boat.sail();
		Engine.Run(0.5f);
		Assert.Equal(at, boat.transform.localPosition);
		sm.Sail(56);
		Engine.Run(1f);
		Assert.True(boat.transform.localPosition.z > at.z + 2f);
	}

	[Fact]
	public void SmallBehavioursInTheScenes() {
		ScenarioManager sm = Play.NewGame();
		GameObject hit = UnityEngine.Object.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("RocksHit"));
		GameObject boom = UnityEngine.Object.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("RocksHit"));
		boom.GetComponent<AutoDestruct>().b_explosion = true;
		GameObject slow = new GameObject("slow", typeof(BoxCollider));
		slow.AddComponent<AutoDestruct>().destroy_time = 8f;
		Engine.Run(1.1f);
		// The == null checks use UnityEngine.Object equality, which treats destroyed objects as
		// null. Both copies are gone after 1.1 seconds, and the one flagged as an explosion leaves
		// a Death_explosion behind.
		Assert.True(hit == null && boom == null && Commands.Find("Death_explosion(Clone)") != null);
		Engine.Run(2f);
		// With destroy_time 8 the object is still alive at 3.1 seconds and its box collider has
		// been set to size 2; by 8.1 seconds it is gone.
		Assert.True(slow != null && slow.GetComponent<BoxCollider>().size == new Vector3(2, 2, 2));
		Engine.Run(5f);
		Assert.True(slow == null);

		// A tapped landmark: the destination signal scales in, the landmark's icon stands over it on the screen and follows the camera.
		LocationController camp = Visit(sm, 95).GetComponentInChildren<LocationController>();
		// The tap aims one unit above the camp so it lands on the landmark itself.
		Commands.Tap(sm.cam.WorldToScreenPoint(camp.transform.position + Vector3.up));
		Engine.Run(0.2f);
		// After 0.2 seconds the signal is partway through scaling in; by 0.7 seconds it is at full
		// size.
		Assert.InRange(sm.dest_point_signal.transform.localScale.x, 0.01f, 0.99f);
		Engine.Run(0.5f);
		Assert.Equal(Vector3.one, sm.dest_point_signal.transform.localScale);
		Transform icon = camp.GetComponentInChildren<LocationIconController>().transform;
		Vector3 at = icon.position;
		// The icon is positioned in screen space at the projection of icon_position, so a camera
		// turn must move it to the new projection.
		Assert.Equal(sm.cam.WorldToScreenPoint(camp.icon_position.position), at);
		Vector2 c = new Vector2(Screen.width / 2, Screen.height / 2);
		Engine.Drag(c, c + new Vector2(100, 0), 20);
		Engine.Run(1f);
		Assert.True(icon.position != at && icon.position == sm.cam.WorldToScreenPoint(camp.icon_position.position));

		// The packs' demo scene: the effect flies off and stops, the camera turns round the centre, the tween object turns then moves to (2, 0, 7) again and again.
		Commands.Run("load demo");
		Transform effect = Commands.Find("Effect").transform, cam = Commands.Find("Main Camera").transform, ball = Commands.Find("Sphere1").transform;
		Engine.Run(1.1f);
		Assert.True(effect.GetComponent<ParticleSystem>().isPlaying && effect.position.magnitude > 20f);
		// The camera stays on a circle of radius 10 round the vertical axis, and after 1.1 seconds
		// it has passed x = -3.
		Assert.True(cam.position.x < -3f && Mathf.Abs(new Vector2(cam.position.x, cam.position.z).magnitude - 10f) < 0.01f);
		Assert.Equal(270f, ball.eulerAngles.z, 0);
		float far = 0f, back = 0f;
		// back stays zero until the ball first comes near z = 7, then records how far it falls
		// back from 7; more than 3 shows the move restarts.
		for (int i = 0; i < 100; i++) { Engine.Frame(); far = Math.Max(far, ball.position.z); back = far > 6.9f ? Math.Max(back, 7f - ball.position.z) : 0f; }
		Assert.True(far > 6.9f && back > 3f);
		Vector3 stopped = effect.position;
		Engine.Run(0.5f);
		// By then the effect has stopped emitting and no longer moves.
		Assert.True(!effect.GetComponent<ParticleSystem>().isPlaying && effect.position == stopped);
		Play.Click("Demo_LoadScene.LoadScene");
		Engine.Run(5);
		Assert.True(Commands.Find("Effect") == null && Play.Shown("/MainMenu/start: START"));
	}

	[Fact]
	public void TransformAndStringExtensions() {
		Engine.Reset();
		Transform a = new GameObject("a").transform, b = new GameObject("bee").transform, c = new GameObject("cat").transform, d = new GameObject("bat").transform;
		b.SetParent(a); c.SetParent(b); d.SetParent(a);
		// FindChildByName checks the transform itself and all its descendants, so a finds both
		// itself and its grandchild cat.
		Assert.True(a.FindChildByName("cat") == c && a.FindChildByName("a") == a && a.FindChildByName("dog") == null);
		// The empty prefix matches the first transform checked, which is a itself.
		Assert.True(a.FindChildStartingWith("b") == b && a.FindChildStartingWith("") == a);
		Assert.Equal(new[] { b, d }, a.FindChildsStartingWith("b"));
		// FindChildsStartingWith and FindChildsContains look only at direct children, in order:
		// cat is a grandchild, so "c" finds nothing and "at" finds only bat.
		Assert.Empty(a.FindChildsStartingWith("c"));
		Assert.Equal(new[] { d }, a.FindChildsContains("at"));
		c.SetLocalPosY(3f);
		Assert.Equal(new Vector3(0, 3, 0), c.localPosition);
		Assert.True(Extensions.Contains("Hello", "hELL", StringComparison.OrdinalIgnoreCase) && !Extensions.Contains("Hello", "hELL", StringComparison.Ordinal));
		// Each pair of # marks becomes a colour tag with a closing [-], using the default colour
		// unless one is passed; a lone # gets an opening tag and no closing one.
		Assert.Equal("a [00c2d4]b[-] c", "a #b# c".ImportantCharactersFormat());
		Assert.Equal("[ff0000]x", "#x".ImportantCharactersFormat("ff0000"));
	}
}
