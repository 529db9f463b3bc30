/*
 * Holds one upgrade's price, modifier table, title, short and long description, and icon name, all
 * set once by the constructor.
 */
using System.Collections;

public class Upgrade {
	
	public int price;
	
	public Hashtable modifer;
	public string title;
	public string description;
	public string shortDesc;
	public string iconName;
	
	public Upgrade(int price, Hashtable modifer, string iconName, string title, string shortDesc, string description) {
		this.price = price;
		this.modifer = modifer;
		this.title = title;
		this.description = description;
		this.shortDesc = shortDesc;
		this.iconName = iconName;
	}
}
