using AssemblyCSharp;
using Xunit;

public class HelperTests
{
	[Fact]
	public void NavigationAllowsOnlyTheListedMovesAndGoesBackToThePreviousState()
	{
		Game.Fresh();
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.CurrentState);
		Assert.False(GameNavigation.SetGameState(GAME_STATE.INGAME));
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.CurrentState);

		Assert.True(GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR));
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.LastState);
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.PervState);
		Assert.Contains(GAME_STATE.INGAME_TUTORIAL, GameNavigation.NextStates);
		Assert.False(GameNavigation.IsInGameMode());

		Assert.True(GameNavigation.SetGameState(GAME_STATE.INGAME));
		Assert.True(GameNavigation.IsInGameMode());
		Assert.False(GameNavigation.SetGameState(GAME_STATE.MAINMENU));
		Assert.Equal(GAME_STATE.NONE, GameNavigation.PervState);
	}

	[Fact]
	public void SettingTheStateOnlyKeepsTheLastState()
	{
		Game.Fresh();
		GameNavigation.SetGameState(GAME_STATE.OPTIONS);
		Assert.True(GameNavigation.SetGameStateOnly(GAME_STATE.COINSHOP));
		Assert.Equal(GAME_STATE.COINSHOP, GameNavigation.CurrentState);
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.LastState);
		Assert.False(GameNavigation.SetGameStateOnly(GAME_STATE.PAUSE));
	}
}
