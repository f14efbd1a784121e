/*
 * Enums for command ids that are cast to int and passed to GlobalMain.HandleCommand, and for the
 * menu and race screen states, with NONE as -1.
 */
namespace AssemblyCSharp
{
	public enum CONTROL_CMD_ID
	{
		COINPACK_1 = 0,
		COINPACK_2 = 1,
		COINPACK_3 = 2,
		COINPACK_4 = 3,
		COINPACK_5 = 4,
		COINPACK_6 = 5,
		TOP_DRIVERS = 6
	}
	
	public enum GAME_STATE
	{
		NONE = -1,
		MAINMENU = 0,
		OPTIONS = 1,
		CREDITS = 2,
		TRACK_PACK_SELECTOR = 3,
		LEVEL_SELECTOR = 4,
		COINSHOP = 5,
		INGAME = 6,
		INGAME_TUTORIAL = 7,
		PAUSE = 8,
		RACE_FINISH = 9,
		RACE_FINISH_COINSHOP = 10,
		RACE_FINISH_OFFERGUY = 11,
		INGAME_OPTIONS = 12
	}
}
