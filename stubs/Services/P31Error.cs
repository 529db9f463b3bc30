// Stand-in for Prime31's P31Error (the social/login plugins' error object), written from the game's callers.
namespace Prime31 {
	public class P31Error {
		public string message;
	}
}
