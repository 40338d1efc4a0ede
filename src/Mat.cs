/// <summary>
/// An amount of one material or item, by its inventory key.
/// </summary>
public class Mat {
	public string key;
	public int number;

	public Mat(string key, int number){
		this.key = key;
		this.number = number;
	}
}
