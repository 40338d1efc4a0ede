using System.Collections.Generic;

/// <summary>
/// The materials a structure costs; the list given is kept, not copied.
/// </summary>
public class Build {
	public int id;
	public List<Mat> materials;

	public Build(int id, List<Mat> materials){
		this.id = id;
		this.materials = materials;
	}
}
