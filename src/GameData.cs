/*
 * Holds settings, purchases and per-level progress, and saves them to one binary file under
 * Unity's persistent data path. Construction reads both level lists from the XML resource.
 * LoadGameData then overlays the saved values in the order SaveGameData writes them, and a leading
 * string marker decides which tilt fields are present. CurrentLevelData and CurrentLevelDataList
 * choose the normal or reverse list by IsReverseTrackSelected.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using AssemblyCSharp;

[System.Serializable]
public class MonetaryItem
{
	public string Key;
	public int Value;
}

public class GameData
{
	public float SoundFxValue = 0.5f;
	public float MusicValue = 0.8f;
	public bool bHqTerrain = true;
	public float TiltSensitivity = 0.5f;
	public bool bUseTiltSteering = false;
	public bool bShowNewOptionsMessage = true;
	public List<LevelData> MapsLevelData;
	public List<LevelData> MapsReverseLevelData;
	public int SelectedLevelNr = 0;
	public int CurrentLapNr = 0; 
	public bool IsReverseTrackSelected = false;
	public int PlayerCoins = 0;
	public long PlayerComplettedLevelTime = 0;
	public long PlayerCurLevelBestTime = 0;
	public int PlayerCollectedCoinInGame = 0;
	public int PlayerLevelBonusCoinCount = 0; //bonus = 0 ; penalty = -1
	public int PlayerLostCargoCount = 0; //loast item cout
	public bool IsPlayerPayedAtOnce = false;
	public long PlayerBoughtCoins = 0;
	public bool IsCydiaOS = false;
	public long PlayerRewardCoins = 0;
	public short[] PlayerBuyedSmarts = new short[3];
	public int PlayerBoughtTractorNum = 0;
	public bool IsAllMapUnlocked = false;
	
	public CAMERA_MODE CurrentPlayCameraMode = CAMERA_MODE.LEFT;
	
	public GameData()
	{
		MapsLevelData = LevelData.LoadLevelDataFromXML(false);
		MapsReverseLevelData = LevelData.LoadLevelDataFromXML(true);
		// Checks whether a fixed application path exists on the device file system.
		IsCydiaOS = CheckIsCydiaOS();
	}

	/// <summary>
	/// SelectedLevelNr must be a valid index in the chosen list.
	/// </summary>
	public LevelData CurrentLevelData
	{
		get{ return (IsReverseTrackSelected == false ? MapsLevelData[SelectedLevelNr] : MapsReverseLevelData[SelectedLevelNr]);}
		set{
			if (IsReverseTrackSelected == false)
				MapsLevelData[SelectedLevelNr] = value;
			else
				MapsReverseLevelData[SelectedLevelNr] = value;
		}
	}
	public List<LevelData> CurrentLevelDataList
	{
		get{ return (IsReverseTrackSelected == false ? MapsLevelData : MapsReverseLevelData );}
		set{
			if (IsReverseTrackSelected == false)
				MapsLevelData = value;
			else
				MapsReverseLevelData = value;
		}
	}

	public void UnlockNextLevel()
	{
		// Only normal-track levels unlock; the last level gets nothing after it.
		if (SelectedLevelNr < CurrentLevelDataList.Count - 1 && IsReverseTrackSelected == false)
		{
			CurrentLevelDataList[SelectedLevelNr + 1].IsLocked = false;
			SaveGameData();
		}
	}
	/// <summary>
	/// Changes memory only; SaveGameData must run to keep the result.
	/// </summary>
	public void UnlockAllMaps()
	{
		foreach ( LevelData ld in MapsLevelData)
		{
			if (ld.IsLocked == true)
			{
				ld.IsLocked = false;
			}
		}
		
		foreach ( LevelData ld in MapsReverseLevelData)
		{
			if (ld.IsLocked == true)
			{
				ld.IsLocked = false;
			}
		}
	}
	public int NormalMapsLastLevelStarCount
	{
		// Index 7 is the eighth normal level, so the list needs at least eight entries.
		get{ return MapsLevelData[7].LevelComplettedStars; }
	}
	public bool IsNormalMapsLastLevelUnlocked
	{
		get { return (MapsLevelData[7].IsLocked == false); }
	}
	
	public bool CheckIsCydiaOS()
	{
		return (File.Exists("/Applications/Cydia.app"));
	}
	
	public void SaveGameData()
	{
		string path = Application.persistentDataPath + "/SmartRacer.dat";
		FileInfo inf = new FileInfo(path);
		try
		{
			// OpenWrite does not truncate, so without this delete a shorter save would keep old
			// bytes at the end.
			if (inf.Exists == true)
			{
				inf.Delete();
			}
			using (BinaryWriter fs = new BinaryWriter(inf.OpenWrite()))
			{
				string SaveMarker = "SR24"; //save format version - for check when reading file
				fs.Write(SaveMarker);
				fs.Write(SoundFxValue);
				fs.Write(MusicValue);
				fs.Write(TiltSensitivity);
				fs.Write(bUseTiltSteering);
				fs.Write(PlayerCoins);
				fs.Write(PlayerBoughtTractorNum);
				fs.Write(PlayerBoughtCoins);
				fs.Write(IsPlayerPayedAtOnce);
				fs.Write(PlayerRewardCoins);
				fs.Write(IsAllMapUnlocked);
				
				// Each list is written as a count followed by 12-byte records, so loading can cope
				// with lists of a different length.
				fs.Write(MapsLevelData.Count);
				foreach (LevelData ld in MapsLevelData)
				{
					ld.WriteDataToFile(fs);
				}
				fs.Write(MapsReverseLevelData.Count);
				foreach (LevelData ld in MapsReverseLevelData)
				{
					ld.WriteDataToFile(fs);
				}
				
				fs.Flush();
				fs.Close();
			}
			
			Debug.Log("Data Saved\n");
		}
		catch (System.Exception ex)
		{
			Debug.Log("Save Error: " + ex.Message);
		}
	}
	public void LoadGameData()
	{
		string path = Application.persistentDataPath + "/SmartRacer.dat";
		FileInfo inf = new FileInfo(path);
		try
		{
			if (inf.Exists == true)
			{
				using (BinaryReader fs = new BinaryReader(inf.OpenRead()))
				{
					string SaveMarker = fs.ReadString(); //save format version
					SoundFxValue = fs.ReadSingle();
					MusicValue = fs.ReadSingle();
					// SR23 adds tilt sensitivity; SR24 also adds the tilt steering flag and hides
					// the new-options message. Any other marker reads neither, and the remaining
					// fields follow.
					if (SaveMarker == "SR23")
					{
						TiltSensitivity = fs.ReadSingle();
					}
					else if (SaveMarker == "SR24")
					{
						TiltSensitivity = fs.ReadSingle();
						bUseTiltSteering = fs.ReadBoolean();
						bShowNewOptionsMessage = false;
					}
					
					PlayerCoins = fs.ReadInt32();
					PlayerBoughtTractorNum = fs.ReadInt32();
					PlayerBoughtCoins = fs.ReadInt64();
					IsPlayerPayedAtOnce = fs.ReadBoolean();
					PlayerRewardCoins = fs.ReadInt64();
					IsAllMapUnlocked = fs.ReadBoolean();
				
					int levelCount = fs.ReadInt32();
					// Saved records fill the XML-built levels by position; extra records are
					// appended as blank levels with only progress set.
					for (int i = 0; i < levelCount; ++i)
					{
						if (i < MapsLevelData.Count)
						{
							MapsLevelData[i].LoadDataFromFile(fs);
						}
						else
						{
							LevelData ldTemp = new LevelData();
							ldTemp.LoadDataFromFile(fs);
							MapsLevelData.Add(ldTemp);
						}
					}
					levelCount = fs.ReadInt32();
					for (int i = 0; i < levelCount; ++i)
					{
						if (i < MapsReverseLevelData.Count)
						{
							MapsReverseLevelData[i].LoadDataFromFile(fs);
						}
						else
						{
							LevelData ldTemp = new LevelData();
							ldTemp.LoadDataFromFile(fs);
							MapsReverseLevelData.Add(ldTemp);
						}
					}
					fs.Close();
				}
				Debug.Log("Data Loaded\n");
			}
			else
			{
				// With no save yet, the current defaults are written so that a file exists.
				SaveGameData();
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log("Load Error: " + ex.Message);
		}
	}
}
