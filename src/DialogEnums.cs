/*
 * Enumerations for screen state, death animation, per-level progress and level kind.
 */
namespace Flight
{
	public enum GameState { MainMenu, LevelMenu, Intro, Playing, Pause, Loading, ShowResults, HelpScreenLevel, HelpScreenMenu, ShowUpgradeDialog }

	public enum DeathAnimation { Explode, Circle}

	public enum LevelStatus { Locked, Uncompleted, Playable, Bronze, Silver, Gold }

	public enum LevelType { Waves, Survival, Bombing, EnemyBombers, Civil}
}
