namespace ZENRELOR {}

/// <summary>
/// Game constants, the shared enums, experience and level, and the mapping of cell structure codes.
/// </summary>
public static class Params {
	public const int CELL_SIZE = 8;
	public const int WORLD_SIZE = 12;
	/// <summary>
	/// Seconds one extraction takes in a mine of ground 0; ground n takes n+1 times as long.
	/// </summary>
	public const int MINE_TIME = 300;

	public enum Structure { NONE = -1, WOOD_BRIDGE, WOOD_STAIRS, STONE_BRIDGE, STONE_STAIRS, CAMPFIRE, WELL, TABLE, FENCE, KITCHEN,
		FURNACE, CHEST, STONE_FURNACE, STONE_CHEST, WOOD_STONE_FLOOR, STONE_FLOOR, WOOD_DOOR, COOKING_POT, SIGN, BUILDING }
	public enum Tool { NONE, SHOVEL, HAMMER, PICKAXE, SAW, HOE, SPEAR, BOW, SICKLE, MAGIC_STAFF }
	public enum Harvest { NONE, CARROT, RADISH, BROCOLLI, EGG, TOMATO, GREEN_PEPPER, GRAPE, PINEAPPLE, STRAWBERRY, WHEAT }
	public enum region { ICE, SNOW_MOUNTAIN, DARK_FOREST, FOREST, YELLOW_FOREST, PLAINS, DESERT }
	public enum TALK { NORMAL, ANGRY, EXCLAMATION, IDEA, HAPPY }

	/// <summary>
	/// "m:ss", or "h:mm:ss" from one hour up.
	/// </summary>
	public static string getTime(int seconds){
		if(seconds >= 3600)
			return string.Format("{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
		return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}

	/// <summary>
	/// A level's bar holds 100 * LEVEL experience; filling it raises the preference "LEVEL" by one
	/// and carries the rest over.
	/// </summary>
	public static void increaseExp(int exp){
		int level = int.Parse(AppPlayerPrefs.getValue("LEVEL", AppPlayerPrefs.PARAM_TYPE.INT));
		int total = int.Parse(AppPlayerPrefs.getValue("EXP", AppPlayerPrefs.PARAM_TYPE.INT)) + exp;
		if(total >= 100 * level){
			total -= 100 * level;
			AppPlayerPrefs.recordValue("LEVEL", (level + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		}
		AppPlayerPrefs.recordValue("EXP", total.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
	}

	/// <summary>
	/// Adds a fraction of the current level's bar.
	/// </summary>
	public static void increaseExpPercent(float percent){
		increaseExp((int)(percent * 100 * int.Parse(AppPlayerPrefs.getValue("LEVEL", AppPlayerPrefs.PARAM_TYPE.INT))));
	}

	/// <summary>
	/// Structure of a cell code: 1-4 wood stairs, 5-8 stone stairs, 9-12 wood bridge, 13-16 stone
	/// bridge, 17 campfire, 18 well, 19 table, 20 kitchen, over 10000 fence; NONE otherwise.
	/// </summary>
	public static Structure getStructureType(int code){
		if(code > 10000) return Structure.FENCE;
		if(code < 1 || code > 20) return Structure.NONE;
		if(code <= 16) return new Structure[]{Structure.WOOD_STAIRS, Structure.STONE_STAIRS, Structure.WOOD_BRIDGE, Structure.STONE_BRIDGE}[(code - 1) / 4];
		return new Structure[]{Structure.CAMPFIRE, Structure.WELL, Structure.TABLE, Structure.KITCHEN}[code - 17];
	}
}
