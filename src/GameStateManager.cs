/// <summary>
/// Remembers whether the game scene is on, as GameStateChecker reports it.
/// </summary>
public class GameStateManager
{
	public static readonly GameStateManager Instance = new GameStateManager();

	public bool IsGameScene { get; private set; }

	public void SetGameSceneFlag(bool isGame)
	{
		IsGameScene = isGame;
	}
}
