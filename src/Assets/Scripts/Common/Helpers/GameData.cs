using System.Collections.Generic;

/// <summary>The player's progress, saved as a Play Games snapshot.</summary>
public class GameData
{
	public int dataVersion;
	public string playerName;
	public int playerCoin;
	public int playerTicket;
	public bool adsHide;
	public bool[] mapAvaiable;
	public int[] mapBestScore;
	public bool[] carAvaiable;
	public int[] carGift;
	public Dictionary<string, bool> settings;
}
