/*
 * Holds a cell id, an ANK_id and a list of Mat structures, all set only through the constructor.
 */
using System.Collections.Generic;
public class Runes	{
	
	public int id_cell;
	public int ANK_id;
	public List<Mat> structures;

	
	public Runes( int _id_cell, int _ANK_id,List<Mat> _structures){		
		id_cell=_id_cell;
		ANK_id=_ANK_id;	
		structures=_structures;	
		
		
	}
}
