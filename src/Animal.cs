/// <summary>
/// A farm animal: its kind (the index of its prefab), the tile it stands on (-1 = not placed yet)
/// and the item key it eats.
/// </summary>
public class Animal {
	public enum Type { DOG, CAT, PIG, COW }

	public Type type;
	public int last_block = -1;
	public string food;
}
