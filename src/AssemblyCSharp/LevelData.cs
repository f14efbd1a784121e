/*
 * Holds one level's settings, read from the GamePlay XML resource, and its progress, which is
 * stored in binary. LoadLevelDataFromXML builds one list per track direction, filling in scene
 * attributes, allowed cargo, trailer types, star times and coin rewards. WriteDataToFile and
 * LoadDataFromFile handle only progress, and they must match field for field. GetTractorCargoNr
 * builds its pool of allowed cargo on the first call, then either rotates through it or samples
 * it. Times are held in hundredths of a second and are shown through GetTimeString.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace AssemblyCSharp
{
	public class LevelData 
	{
		public string LevelName { get; set; } 
		public string LevelImage { get; set; } 
		public string LeaderBoardID { get; set; }
		/// <summary>
		/// Any value other than "round" makes GetTractorCargoNr pick at random;
		/// LoadLevelDataFromXML overwrites this from each scene's attribute.
		/// </summary>
		public string CargoIteration = "round"; //random or round
		public bool IsLocked { get; set; } //current frame locked or not 
		public int UnlockPrice { get; set; }
		
		public long BestLevelTime { get; set; }
		public bool LevelIsFinished { get; set; }
		public short LevelComplettedStars { get; set; }
		
		/// <summary>
		/// Indexed by the star slot that GetLevelStarTime uses; values are hundredths of a second
		/// and stay 0 when SceneTimes is absent.
		/// </summary>
		public long[] LevelTime = new long[3]; //level times for 3 starts in 1 sec = 100 millis sec
		public int[] LevelTimeCoins = new int []{10000, 20000, 50000}; // coins if player finish map in desired time
		/// <summary>
		/// One flag per cargo type, indexed 0 to 6; the true entries form the pool that
		/// GetTractorCargoNr draws from.
		/// </summary>
		public bool[] CargoItems = new bool[] { true, true, true, true, true, true, true };
		/// <summary>
		/// Trailer type for each cargo index; the game scene reads the entry for the chosen cargo.
		/// </summary>
		public int[] TrailerData = new int[] { 0, 0, 1, 1, 0, 0, 0 };
	
		/// <summary>
		/// A new level starts locked, with no best time or stars, until XML or saved data overwrite
		/// it.
		/// </summary>
		public LevelData()
		{
			LevelName = string.Empty;
			LevelImage = string.Empty;
			LeaderBoardID = string.Empty;
			IsLocked = true; 
			BestLevelTime = 0;
			LevelIsFinished = false;
			LevelComplettedStars = 0;
		}
		
		/// <summary>
		/// Splits hundredths into minutes, seconds and hundredths, passed as format arguments 0, 1
		/// and 2; a negative time gives "--" for all three. Example: 12345 gives 45 hundredths, 123
		/// % 60 = 3 seconds and 12345 / 6000 = 2 minutes. Minutes wrap at 60.
		/// </summary>
		public static string  GetTimeString(string formatString, long time)
		{
			int iSec = 0;
			int iMin = 0;
			int iMlsec = 0;
			if (time >= 0)
			{
				iMlsec = (int)time % 100;
				iSec = (int)((time / 100)%60);
				iMin = (int)((time / 6000)%60);
			}
			else
			{
				return (string.Format(formatString, "--", "--", "--"));
			}
			
			return (string.Format(formatString, iMin, iSec, iMlsec));
		}
		
		/// <summary>
		/// starCount must be 0 to 2, the length of LevelTime.
		/// </summary>
		public long GetLevelStarTime(int starCount)
		{
			return LevelTime[starCount];
		}
		/// <summary>
		/// Writes progress only, 8 + 1 + 1 + 2 = 12 bytes per level, in the order LoadDataFromFile
		/// reads it.
		/// </summary>
		public void WriteDataToFile(BinaryWriter bw)
		{
			bw.Write(BestLevelTime);
			bw.Write(IsLocked);
			bw.Write(LevelIsFinished);
			bw.Write(LevelComplettedStars);
		}
		public void LoadDataFromFile(BinaryReader br)
		{
			BestLevelTime = br.ReadInt64();
			IsLocked = br.ReadBoolean();
			LevelIsFinished = br.ReadBoolean();
			LevelComplettedStars = br.ReadInt16();
		}
		/// <summary>
		/// Null until the first GetTractorCargoNr call builds it from CargoItems; CargoItems
		/// changes after that are not seen.
		/// </summary>
		List<int> allowCargos;
		private void InitCargoList()
		{
			allowCargos = new List<int>();
			for (int i = 0; i < 7; ++i)
			{
				if (CargoItems[i] == true)
				{
					allowCargos.Add(i);
				}
			}
		}
		public int GetTractorCargoNr()
		{
			int retValue = 0;
			
			if (allowCargos == null)
			{
				InitCargoList();
			}
			
			// Round mode takes the head of the pool and moves it to the end, so calls cycle: pool
			// [0, 2, 5] returns 0 and becomes [2, 5, 0].
			if (CargoIteration == "round")
			{
				retValue = allowCargos[0];
				allowCargos.Remove(retValue);
				allowCargos.Add(retValue);
			}
			else
			{
				// Random.Range with ints excludes its upper bound, so every allowed cargo can be
				// picked; an empty pool returns 0.
				if (allowCargos.Count > 0)
				{
					retValue = allowCargos[Random.Range(0, allowCargos.Count)];
				}
			}
			
			return retValue;
		}
		/// <summary>
		/// Copies price and penalty values from the PriceData element into the ref arguments. An
		/// argument whose element is missing keeps its value, and int.Parse throws on a missing or
		/// non-numeric attribute.
		/// </summary>
		public static void LoadGamePlayPrices(ref int unlockAllPrice, ref int reverseUnlocPrice, ref int tractor1Price, ref int tractor2Price, 
									ref int penaltyScore1, ref int penaltyScore2, ref int penaltyScore3)
		{
			TextAsset gamePlayFile = (TextAsset)Resources.Load("raw/GamePlay", typeof(TextAsset));
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(gamePlayFile.text); //load the file.
		
			// Walks the top-level nodes to GamePlay, then its children to PriceData.
			XmlNode RootNode = xmlDoc.FirstChild;
			while (RootNode != null && RootNode.Name != "GamePlay")
			{
				RootNode = RootNode.NextSibling;
			}
			RootNode = RootNode.FirstChild;
			while (RootNode != null && RootNode.Name != "PriceData")
			{
				RootNode = RootNode.NextSibling;
			}
			
			if (RootNode != null)
			{
				for (XmlNode item = RootNode.FirstChild; item != null; item = item.NextSibling)
				{	
					if (item.Name == "UnlockPrice")
					{
						unlockAllPrice = int.Parse(item.Attributes["unlockAllPrice"].Value);
						reverseUnlocPrice = int.Parse(item.Attributes["revSceneUnlockPrice"].Value);
					}
					if (item.Name == "OfferGuyPrice")
					{
						tractor1Price = int.Parse(item.Attributes["tractor1"].Value);
						tractor2Price = int.Parse(item.Attributes["tractor2"].Value);
					}
					if (item.Name == "penaltyScore")
					{
						penaltyScore1 = int.Parse(item.Attributes["tractor1"].Value);
						penaltyScore2 = int.Parse(item.Attributes["tractor2"].Value);
						penaltyScore3 = int.Parse(item.Attributes["tractor3"].Value);
					}
				} 
			}
		}
		/// <summary>
		/// Builds one LevelData per Scene element under NormalScenes or ReverseScenes, in document
		/// order; an absent section gives an empty list. Child elements are optional, and a missing
		/// one leaves the defaults in place.
		/// </summary>
		public static List<LevelData> LoadLevelDataFromXML(bool IsReverseMap)
		{
			List<LevelData> mapLevelData = new List<LevelData>();
		
			TextAsset gamePlayFile = (TextAsset)Resources.Load("raw/GamePlay", typeof(TextAsset));
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(gamePlayFile.text); //load the file.
		
			XmlNode RootNode = xmlDoc.FirstChild;
			while (RootNode != null && RootNode.Name != "GamePlay")
			{
				RootNode = RootNode.NextSibling;
			}
			RootNode = RootNode.FirstChild;
			while (RootNode != null && RootNode.Name != (IsReverseMap == false ? "NormalScenes" : "ReverseScenes") )
			{
				RootNode = RootNode.NextSibling;
			}
			
			if (RootNode != null)
			{
				for (XmlNode item = RootNode.FirstChild; item != null; item = item.NextSibling)
				{	
					if (item.Name == "Scene")
					{
						LevelData levelData = new LevelData();
						levelData.LevelName = item.Attributes["name"].Value;
						levelData.LevelImage = item.Attributes["image"].Value;
						levelData.CargoIteration = item.Attributes["cargoiteration"].Value;
						levelData.IsLocked = bool.Parse(item.Attributes["locked"].Value);
						levelData.UnlockPrice = int.Parse(item.Attributes["UnlockPrice"].Value);
						levelData.LeaderBoardID = item.Attributes["leaderboard_id"].Value;
						for (XmlNode subItem = item.FirstChild; subItem != null; subItem = subItem.NextSibling)
						{
							if (subItem.Name == "CargoData")
							{
								for (int i = 0; i < 7; ++i)
								{
									string attributeName = string.Format("cargo{0}", i + 1);
									levelData.CargoItems[i] = bool.Parse(subItem.Attributes[attributeName].Value);
								}
							}
							if (subItem.Name == "TrailerData")
							{
								for (int i = 0; i < 7; ++i)
								{
									string attributeName = string.Format("trailer{0}", i + 1);
									levelData.TrailerData[i] = int.Parse(subItem.Attributes[attributeName].Value);
								}
							}
							if (subItem.Name == "SceneTimes")
							{
								for (int i = 0; i < 3; ++i)
								{
									string attributeName = string.Format("time{0}", i + 1);
									string strTime = subItem.Attributes[attributeName].Value;
									// Times are written as minutes:seconds:hundredths, so
									// "1:02:50" becomes 50 + 2 * 100 + 1 * 6000 = 6250. Empty
									// parts are dropped, and fewer than three parts stores 0.
									string[] spliter = strTime.Split(new char[1]{':'}, System.StringSplitOptions.RemoveEmptyEntries);
									if (spliter.Length >= 3)
									{
										int iMin = int.Parse(spliter[0]);
										int iSec = int.Parse(spliter[1]);
										int iMlsec = int.Parse(spliter[2]);
									
										levelData.LevelTime[i] = iMlsec + iSec * 100  + iMin * 100 * 60;
									}
									else
									{
										levelData.LevelTime[i] = 0;
									}
								}
							}
							if (subItem.Name == "SceneCoins")
							{
								for (int i = 0; i < 3; ++i)
								{
									string attributeName = string.Format("coin{0}", i + 1);
									levelData.LevelTimeCoins[i] = int.Parse(subItem.Attributes[attributeName].Value);
								}
							}
						}
						mapLevelData.Add(levelData);
					}
				}
			}
			return mapLevelData;
		}
	}
}
