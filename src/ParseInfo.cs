/*
 * Keeps, in one static shared dictionary, the spreadsheet and worksheet key pair used to locate
 * each eTable's source data.
 */
using System.Collections.Generic;

public static class ParseInfo
{
	/// <summary>
	/// Has twenty entries, one per listed eTable; each array holds exactly two strings, read by
	/// position (0 then 1). An eTable with no entry here makes an indexer lookup throw
	/// KeyNotFoundException. The field is public and writable, so any code can replace or change
	/// it.
	/// </summary>
	public static Dictionary<eTable, string[]> AddressDic = new Dictionary<eTable, string[]>()
	{
		// index, SpreadSheetKey, WorkSheetKey
		{ eTable.Index,				new string[] { "400",		"1A42"} },
		{ eTable.Stage,				new string[] { "76B",		"4E0"}	},
		{ eTable.Showdown,			new string[] { "1874",		"2652"}	},
		{ eTable.Monster,			new string[] { "1A07",		"2F1D"}	},
		{ eTable.Zombie,			new string[] { "29EC",		"2B38"}	},
		{ eTable.BattleFactor,		new string[] { "4EE",		"2AF5"}	},
		{ eTable.BattleFactorGem,	new string[] { "15F6",		"6C6"}	},
		{ eTable.AutoAttackTime,	new string[] { "756",		"A62"}	},
		{ eTable.ProductFactor,		new string[] { "2B0E",		"1BB5"}	},
		{ eTable.ProductAutoFactor,	new string[] { "2525",		"34B0"}	},
		{ eTable.LobbyUpgrade,		new string[] { "2B1E",		"2B5"}	},
		{ eTable.DMUpgrade,			new string[] { "1885",		"A72"}	},
		{ eTable.UpgradeChance,		new string[] { "2631",		"2943"}	},
		{ eTable.Dispatch,			new string[] { "3241",		"1A41"}	},
		{ eTable.AccountLevel,		new string[] { "350D",		"32F8"}	},
		{ eTable.CandyShop,			new string[] { "1463",		"3440"} },
		{ eTable.Achievement,		new string[] { "8EE",		"262B"} },
		{ eTable.Trait,				new string[] { "30CA",		"1BA7"} },
		{ eTable.Invention,			new string[] { "29B6",		"D0E"} },
		{ eTable.Localize,			new string[] { "261C",		"201C"} },
	};
} // class ParseInfo
