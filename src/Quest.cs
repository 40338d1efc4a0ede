using System.Collections.Generic;

/// <summary>
/// A quest given in cell id_cell_orig by character id_character (1-based, 0 = none) and done in
/// id_cell_dest. What it asks depends on quest_type: a structure, a tool, harvests or objects to
/// give or get, condition_cnt times.
/// </summary>
public class Quest {
	public enum Type { BUILD, MAKE, GIVE_OBJECT, GET_OBJECT, PLANT }

	public int id_quest;
	public int id_cell_orig;
	public int id_cell_dest;
	public int id_character;
	public Type quest_type;
	public Params.Structure structure;
	public Params.Tool tool;
	public Params.Harvest harvest_type;
	public int condition_cnt;
	public List<Mat> pre_objects = new List<Mat>();
	public List<Mat> quest_objects = new List<Mat>();
	public string aux_icon = string.Empty;
}
