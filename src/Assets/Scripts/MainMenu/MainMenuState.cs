// What the main menu is showing: the panels check it before they react.
public enum MainMenuState
{
	NONE,
	MENU,
	MAP,
	ANIMATION,
	SHOP,
	OPTIONS,
	SELECT_LANGUAGE,
	LEVEL_UP,
	STATISTIC,
	CHALLENGE_SELECT,
	CREDITS,
	ENCICLOPEDIA,
	BRIEFING,
	CHALLENGE
}
