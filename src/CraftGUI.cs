using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Crafting at the cooking pot (food) or the table (tool levels, bow, arrows, lantern). A recipe is
/// listed once enabled (MainActivity.checkCraftRecipe); the lantern is listed until it is made.
/// Making a tool raises its level and uses up its recipe until it is enabled again.
/// </summary>
public class CraftGUI : Gui {
	public GameObject recipe_slot_ref;
	public Transform recipe_content;
	public Text title;

	private bool b_cooking;
	private List<Recipe> cooking_recipes = new List<Recipe> {
		recipe("BREAD", "WHEAT 2"),
		recipe("FISH_SOUP", "FISH1 1,WATER_BOTTLE 1"),
		recipe("VEGETABLES_SOUP", "CARROT 1,TOMATO 1,WATER_BOTTLE 1")
	};
	private List<Recipe> table_recipes = new List<Recipe> {
		recipe("SHOVEL", "WOOD 2", "WOOD 2,STONE 2", "STONE 2,METAL 2"),
		recipe("HAMMER", "WOOD 3", "WOOD 2,STONE 3", "WOOD 2,METAL 3"),
		recipe("PICKAXE", "WOOD 2,STONE 1", "WOOD 2,STONE 3", "WOOD 2,METAL 3"),
		recipe("SAW", "WOOD 2,STONE 1", "WOOD 2,METAL 2", "METAL 3,SILVER 1"),
		recipe("HOE", "WOOD 2", "WOOD 2,STONE 2", "WOOD 2,METAL 2"),
		recipe("BOW", "WOOD 3,ROPE 1", "WOOD 3,ROPE 2,METAL 1"),
		recipe("ARROW", "WOOD 1,STONE 1"),
		recipe("LANTERN", "METAL 2,BATTERY 1")
	};

	/// <summary>
	/// One "KEY n,KEY n" string of materials per level.
	/// </summary>
	private static Recipe recipe(string name, params string[] levels) {
		List<Mat>[] materials = new List<Mat>[levels.Length];
		for (int l = 0; l < levels.Length; l++) {
			materials[l] = new List<Mat>();
			foreach (string m in levels[l].Split(',')) {
				materials[l].Add(new Mat(m.Split(' ')[0], int.Parse(m.Split(' ')[1])));
			}
		}
		return new Recipe(name, materials);
	}

	void Awake() {
		hide();
	}

	public void hide() {
		base.hide();
	}

	public void showCraft(bool cooking) {
		show();
		b_cooking = cooking;
		title.text = cooking ? Language.Get("cook", "Actions").ToUpper() : Language.Get("table", "Items").ToUpper();
		recipe_slot_ref.SetActive(true);
		foreach (Transform t in recipe_content) {
			if (t.gameObject.name.Contains("Clone")) {
				Destroy(t.gameObject);
			}
		}
		foreach (Recipe r in cooking ? cooking_recipes : table_recipes) {
			if (isAvailable(r)) {
				int lv = getLevel(r);
				GameObject clon = GameObject.Instantiate(recipe_slot_ref);
				clon.transform.SetParent(recipe_content);
				clon.transform.localScale = new Vector3(1, 1, 1);
				StateSlot slot = clon.GetComponent<StateSlot>();
				slot.key = r.name;
				slot.icon.sprite = isTool(r.name) ? MainActivity.getInstance().Main_GUI.getToolIcon(r.name + "-" + (lv + 1)) : MainActivity.getInstance().Main_GUI.getItemIcon(r.name);
				string text = Language.Get(r.name.ToLower(), "Items") + "\n";
				foreach (Mat m in r.materials[lv]) {
					text += m.number + " " + Language.Get(m.key.ToLower(), "Items") + " ";
				}
				slot.state_name.text = text;
				clon.GetComponent<Button>().interactable = canCraft(r);
			}
		}
		recipe_slot_ref.SetActive(false);
	}

	/// <summary>
	/// A recipe slot's button: spends the materials and gives the item, the next tool level or the
	/// lantern.
	/// </summary>
	public void craft(string key) {
		Recipe r = (b_cooking ? cooking_recipes : table_recipes).Find(delegate(Recipe x) { return x.name == key; });
		if (!isAvailable(r) || !canCraft(r)) {
			return;
		}
		foreach (Mat m in r.materials[getLevel(r)]) {
			ItemsActivity.getInstance().removeInventoryNumObject(m.key, m.number, true);
		}
		if (isTool(key)) {
			MainActivity.getInstance().updateTool((Params.Tool)Enum.Parse(typeof(Params.Tool), key));
			MainActivity.getInstance().enableCraftRecipe(key, false);
		} else if (key == "LANTERN") {
			MainActivity.getInstance().enableCraftRecipe(key, true);
		} else {
			ItemsActivity.getInstance().addInventoryNumObject(key, 1, true);
		}
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.end_build, 0, false, 1);
		showCraft(b_cooking);
	}

	private bool isTool(string key) {
		return Enum.IsDefined(typeof(Params.Tool), key);
	}

	/// <summary>
	/// A tool's recipe level is its current level; other recipes have one level.
	/// </summary>
	private int getLevel(Recipe r) {
		return isTool(r.name) ? int.Parse(AppPlayerPrefs.getValue(r.name + "_LV", AppPlayerPrefs.PARAM_TYPE.INT)) : 0;
	}

	private bool isAvailable(Recipe r) {
		if (r.name == "LANTERN") {
			return !MainActivity.getInstance().checkCraftRecipe(r.name);
		}
		return MainActivity.getInstance().checkCraftRecipe(r.name) && getLevel(r) < r.n_levels;
	}

	private bool canCraft(Recipe r) {
		foreach (Mat m in r.materials[getLevel(r)]) {
			if (ItemsActivity.getInstance().getInventoryNumObject(m.key) < m.number) {
				return false;
			}
		}
		return true;
	}
}
