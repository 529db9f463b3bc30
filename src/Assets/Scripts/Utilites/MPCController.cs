// The multiplier of the tower points the levels give.
public static class MPCController
{
	public static int towerpointsKOF = 1;
}
