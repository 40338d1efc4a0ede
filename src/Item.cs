/// <summary>
/// An inventory item as read from Data/Items.txt: its key, type, what eating or drinking it gives
/// and its price.
/// </summary>
public class Item {
	public enum Type { CONSUMIBLE, UTIL, POTION, SPECIAL }

	public string key;
	public Type type;
	public int health_value;
	public int hungry_value;
	public int price;

	public Item(string key, Type type, int health_value, int hungry_value, int price){
		this.key = key;
		this.type = type;
		this.health_value = health_value;
		this.hungry_value = hungry_value;
		this.price = price;
	}
}
