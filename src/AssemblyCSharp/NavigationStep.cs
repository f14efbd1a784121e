/*
 * Pairs one game state with the states it can lead to and the state it returns to.
 */
namespace AssemblyCSharp
{
	public struct NavigationStep
	{
		public GAME_STATE curState;
		public GAME_STATE[] nextState;
		public GAME_STATE pervState;
		
		public NavigationStep (GAME_STATE cur, GAME_STATE[] next, GAME_STATE perv) 
		{
			curState = cur;
			nextState = next;
			pervState = perv;
		}
	}
}
