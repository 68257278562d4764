/// <summary>
/// The game's phase: MAIN_MENU before and after a round, IN_GAME while one is played.
/// </summary>
public enum GameStates {
	MAIN_MENU,
	IN_GAME
}
