// BuyButton.state: 1 ready, 2 pressed, 3 too expensive, 4 not offered.
public static class BottomItemState
{
	public const int INACTIVE = 4;
}
