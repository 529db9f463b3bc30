// Tower.eyeState: 0 closed, 1 opening, 2 firing, 3 closing, 4 charged and waiting.
public static class EyeState
{
	public const int NOT_ACTIVE = 0;
	/// <summary>
	/// DOWN is the charged state. States 1 to 3 are used as bare numbers.
	/// </summary>
	public const int DOWN = 4;
}
