// The store's products: packs of tower points (main menu shop) and of ether (level shop).
public enum IAPProductType
{
	TP1,
	TP2,
	TP3,
	TP4,
	ETHER_RED3,
	ETHER_RED12,
	ETHER_YELLOW3,
	ETHER_YELLOW12,
	ETHER_BLUE3,
	ETHER_BLUE12,
	ETHER_RANDOM4,
	ETHER_RANDOM15
}
