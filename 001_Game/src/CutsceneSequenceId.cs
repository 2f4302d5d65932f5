/*
 * Names four cutscene sequences, from PlayerIntro = 0 to Defeat = 3.
 */
namespace Game
{
	public enum CutsceneSequenceId { PlayerIntro, EnemyIntro, Victory, Defeat }
}
