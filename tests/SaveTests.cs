/*
 * Checks that progress survives a save and reload, and that older save formats still load. The
 * first test changes coins and level data, saves on "pause", restarts, and checks the loaded
 * values and the coin label. It then checks that "resume" refreshes the label and "quit" saves
 * again. The other tests write SR23 and SR22 files by hand with WriteSave before Game.Start, then
 * check which fields come from the file and which keep their defaults.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void ProgressIsSavedWhenTheAppPausesAndLoadedAtTheNextStart()
	{
		Game.Fresh();
		Game.Global.PlayerCoins = 1234;
		Game.Global.mGameData.MapsLevelData[3].IsLocked = false;
		Game.Global.mGameData.MapsReverseLevelData[0].BestLevelTime = 4321;
		Game.Run("pause");
		Game.Restart();
		GameData data = Game.Global.mGameData;
		Assert.Equal(1234, data.PlayerCoins);
		// The loaded 1234 is shown with a group separator, as "1,234".
		Assert.Equal("1,234", Game.Text("MainMenuPanel/CoinsLabel"));
		Assert.False(data.MapsLevelData[3].IsLocked);
		Assert.Equal(4321, data.MapsReverseLevelData[0].BestLevelTime);
		Assert.False(data.bShowNewOptionsMessage);

		// Edits the loaded data directly, so resume must redraw the label from it without another
		// load.
		data.PlayerCoins = 99;
		Game.Run("resume");
		Assert.Equal("99", Game.Text("MainMenuPanel/CoinsLabel"));
		Game.Run("quit");
		Assert.Equal(99, Game.Saved().PlayerCoins);
	}

	[Fact]
	public void AnSR23SaveHasTheTiltSensitivityButNotTheFlagAndExtraLevelsAreAppended()
	{
		Game.Reset();
		WriteSave("SR23", w => w.Write(0.7f), 9);
		Game.Start();
		GameData data = Game.Global.mGameData;
		Assert.Equal(0.7f, data.TiltSensitivity);
		Assert.False(data.bUseTiltSteering);
		// An SR23 file sets the new-options message, unlike the current-format save reloaded in
		// the first test.
		Assert.True(data.bShowNewOptionsMessage);
		Assert.Equal(321, data.PlayerCoins);
		Assert.Equal(9, data.MapsLevelData.Count);
		// 800 is the time written for level index 8 (100 × 8), so the ninth written level lands at
		// index 8.
		Assert.Equal(800, data.MapsLevelData[8].BestLevelTime);
		Assert.Equal(string.Empty, data.MapsLevelData[8].LevelName);
		// Level 1 was written with i > 1 false, so it loads unlocked.
		Assert.False(data.MapsLevelData[1].IsLocked);
	}

	[Fact]
	public void AnOlderSaveHasNoTiltFields()
	{
		Game.Reset();
		WriteSave("SR22", w => { }, 8);
		Game.Start();
		GameData data = Game.Global.mGameData;
		Assert.Equal(0.5f, data.TiltSensitivity);
		// 0.6 is the second volume float in the file, so the volumes are still read when there are
		// no tilt fields.
		Assert.Equal(0.6f, data.MusicValue);
		Assert.Equal(321, data.PlayerCoins);
		Assert.Equal(1, data.PlayerBoughtTractorNum);
	}

	/// <summary>A save in an older format: the marker, the volumes, the tilt fields that format has,
	/// then the progress and the given number of normal levels.</summary>
	static void WriteSave(string marker, Action<BinaryWriter> tiltFields, int levels)
	{
		using (BinaryWriter w = new BinaryWriter(File.Create(Game.SavePath)))
		{
			w.Write(marker);
			w.Write(0.4f);
			w.Write(0.6f);
			tiltFields(w);
			w.Write(321);
			w.Write(1);
			w.Write(0L);
			w.Write(false);
			w.Write(0L);
			w.Write(false);
			w.Write(levels);
			for (int i = 0; i < levels; i++)
			{
				// The best time grows with the index, so a test can tell which written level ended
				// up in which slot.
				w.Write(100L * i);
				w.Write(i > 1);
				w.Write(false);
				w.Write((short)0);
			}
			w.Write(0);
		}
	}
}
