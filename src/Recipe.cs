/*
 * Holds a recipe's name and one material list per level; n_levels is always the length of that
 * array.
 */
using System.Collections.Generic;

public class Recipe
{
	public string name;
	public int n_levels = 0;
	public List<Mat>[] materials;
	
	public Recipe(string _name, List<Mat>[] _materials)
	{
		name = _name;
		n_levels = _materials.Length;
		materials = _materials;			
	}


}
