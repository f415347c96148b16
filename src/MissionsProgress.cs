/*
 * Describes each alliance's mission list for progress display: every IMissions class gives a
 * count, whether mission nr is done, and the localized text for it. Done reads live counters and
 * flags from UnlockManager.Instance on each call, and Text calls Done to choose between a
 * completed and an open string key. Missions.For picks the class for an alliance. Indexes run from
 * 0 to Size minus 1; any other index gives false and an empty string.
 */
using UnityEngine;
using static Models.UsedAlliances;
using Localization;

/// <summary>
/// Five missions: play once, win once, win twice, the conqueredSouthAmerica flag, and a hardcore
/// win. Size must equal the number of cases handled by Done and Text, so adding a mission means
/// changing all three together.
/// </summary>
public class MissionsUSA: IMissions
{
	public int Size { get { return 5;} }
	
	public bool Done(int nr)
	{
		// The singleton is fetched on every call, so results reflect progress recorded after this
		// list object was created.
		UnlockManager unlockManager = UnlockManager.Instance;

		switch (nr)
		{
		case 0: return unlockManager.playedUSA > 0;
		case 1: return unlockManager.wonUSA > 0;
		// Counts are compared strictly: with wonUSA at 1, Done(1) is true and Done(2) false; a
		// second win makes both true.
		case 2: return unlockManager.wonUSA > 1;
		// A flag rather than a count: this mission is done once conqueredSouthAmerica is set,
		// whatever the win counts are.
		case 3: return unlockManager.conqueredSouthAmerica;
		case 4: return unlockManager.wonHCModeUSA;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		// Each case calls Done with its own index; the ternary picks the completed key when true
		// and the open key otherwise.
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("04_M_USA_russia", "---")   : LocalizationManager.getLocalizedString("04_M_winx2", "---");
		case 3: return (Done(3)) ? LocalizationManager.getLocalizedString("04_M_USA_brazil", "---") : LocalizationManager.getLocalizedString("04_M_USA_SAmerica", "---");
		// The hardcore mission sits last in every list, here at index 4.
		case 4:	return (Done(4)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---") : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		// Reached only for an index outside 0 to 4.
		return string.Empty;
	}
}
/// <summary>
/// Same five-step shape as the USA list, reading the WE counters and the conqueredAfrica flag; only
/// the keys for missions 2 and 3 differ.
/// </summary>
public class MissionsWesternEurope: IMissions
{
	public int Size { get { return 5;} }

	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;

		switch (nr)
		{
		// Thresholds match the USA list: above 0 for played and won, above 1 for the second win.
		case 0: return unlockManager.playedWE > 0;
		case 1: return unlockManager.wonWE > 0;
		case 2: return unlockManager.wonWE > 1;
		case 3: return unlockManager.conqueredAfrica;
		case 4: return unlockManager.wonHCModeWE;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		// Missions 0, 1 and the hardcore one share their keys with every other list; only the
		// alliance-specific missions have their own keys.
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("04_M_EU_IndPak", "---")  : LocalizationManager.getLocalizedString("04_M_winx2", "---");
		case 3: return (Done(3)) ? LocalizationManager.getLocalizedString("04_M_EU_SAfrica", "---") : LocalizationManager.getLocalizedString("04_M_EU_ConAfr", "---");
		case 4:	return (Done(4)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---") : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Five missions like the USA list, reading the NK counters and the conqueredOzeania flag.
/// </summary>
public class MissionsNorthKorea: IMissions
{
	public int Size { get { return 5;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;
		
		switch (nr)
		{
		case 0: return unlockManager.playedNK > 0;
		case 1: return unlockManager.wonNK > 0;
		case 2: return unlockManager.wonNK > 1;
		case 3: return unlockManager.conqueredOzeania;
		case 4: return unlockManager.wonHCModeNK;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("04_M_NK_israel", "---")  : LocalizationManager.getLocalizedString("04_M_winx2", "---");
		case 3: return (Done(3)) ? LocalizationManager.getLocalizedString("04_M_NK_australia", "---") : LocalizationManager.getLocalizedString("04_M_NK_ConOze", "---");
		case 4:	return (Done(4)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---") : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Four missions: there is no conquest step, so the hardcore win moves up to index 3.
/// </summary>
public class MissionsRussia: IMissions
{
	public int Size { get { return 4;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;
		
		switch (nr)
		{
		case 0: return unlockManager.playedRussia > 0;
		case 1: return unlockManager.wonRussia > 0;
		case 2: return unlockManager.wonRussia > 1;
		case 3: return unlockManager.wonHCModeRussia;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		// Mission 2 uses the shared open key for a second win, paired with a Russia-specific
		// completed key.
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("04_M_RU_china", "---")  : LocalizationManager.getLocalizedString("04_M_winx2", "---");
		case 3:	return (Done(3)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---")  : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Four missions, where mission 2 is completed by the unlockedIran flag rather than by a second win
/// count.
/// </summary>
public class MissionsIndiaPakistan: IMissions
{
	public int Size { get { return 4;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;

		switch (nr)
		{
		case 0: return unlockManager.playedIP > 0;
		case 1: return unlockManager.wonIP > 0;
		// With this flag set, Done(2) is true even when wonIP is 0 or 1.
		case 2: return unlockManager.unlockedIran;
		case 3: return unlockManager.wonHCModeIP;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("04_M_IP_iran", "---")  : LocalizationManager.getLocalizedString("04_M_winx2", "---");
		case 3:	return (Done(3)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---") : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Three missions: play once, win once and a hardcore win; the Brasil, SouthAfrica, Australia,
/// China and Iran lists have the same shape with their own counters.
/// </summary>
public class MissionsIsrael: IMissions
{
	public int Size { get { return 3;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;
		
		switch (nr)
		{
		// playedIsrael is a count, so any value above zero marks the first mission done.
		case 0: return unlockManager.playedIsrael > 0;
		case 1: return unlockManager.wonIsrael > 0;
		case 2: return unlockManager.wonHCModeIsrael;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		// With only three missions the hardcore pair sits at index 2.
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---")  : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Same three-mission shape as Israel, using the Brazil counters.
/// </summary>
public class MissionsBrasil: IMissions
{
	public int Size { get { return 3;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;
		
		switch (nr)
		{
		case 0: return unlockManager.playedBrazil > 0;
		case 1: return unlockManager.wonBrazil > 0;
		case 2: return unlockManager.wonHCModeBrazil;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---")  : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Three missions on the SA counters.
/// </summary>
public class MissionsSouthAfrica: IMissions
{
	public int Size { get { return 3;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;
		
		switch (nr)
		{
		case 0: return unlockManager.playedSA > 0;
		case 1: return unlockManager.wonSA > 0;
		case 2: return unlockManager.wonHCModeSA;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---")  : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Three missions on the Australia counters; this class has no access modifier, so it is internal
/// to its assembly.
/// </summary>
class MissionsAustralia: IMissions
{
	public int Size { get { return 3;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;
		
		switch (nr)
		{
		case 0: return unlockManager.playedAustralia > 0;
		case 1: return unlockManager.wonAustralia > 0;
		case 2: return unlockManager.wonHCModeAustralia;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---")  : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Three missions on the China counters.
/// </summary>
public class MissionsChina: IMissions
{
	public int Size { get { return 3;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;
		
		switch (nr)
		{
		case 0: return unlockManager.playedChina > 0;
		case 1: return unlockManager.wonChina > 0;
		case 2: return unlockManager.wonHCModeChina;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---")    : LocalizationManager.getLocalizedString("04_M_win", "---");
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---")  : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Three missions on the Iran counters.
/// </summary>
public class MissionsIran: IMissions
{
	public int Size { get { return 3;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;
		
		switch (nr)
		{
		case 0: return unlockManager.playedIran > 0;
		case 1: return unlockManager.wonIran > 0;
		case 2: return unlockManager.wonHCModeIran;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("04_M_played", "---") : LocalizationManager.getLocalizedString("04_M_play", "---");
		case 1:	return (Done(1)) ? LocalizationManager.getLocalizedString("04_M_won", "---") : LocalizationManager.getLocalizedString("04_M_win", "---");
		case 2:	return (Done(2)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---") : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// A single mission, the hardcore win; no played or won counts are checked.
/// </summary>
public class MissionsKazakhstan: IMissions
{
	public int Size { get { return 1;} }
	
	public bool Done(int nr)
	{
		UnlockManager unlockManager = UnlockManager.Instance;

		switch (nr)
		{
		case 0: return unlockManager.wonHCModeKazakhstan;
		}
		return false;
	}
	public string Text(int nr)
	{
		switch (nr)
		{
		case 0:	return (Done(0)) ? LocalizationManager.getLocalizedString("v13_04_HC_won", "---") : LocalizationManager.getLocalizedString("v13_04_HC_win", "---");
		}
		return string.Empty;
	}
}
/// <summary>
/// Fallback with nothing to show: Size is 0, Done is false and Text is empty for any index.
/// </summary>
public class MissionsNoMission: IMissions
{
	public int Size { get { return 0;} }

	public bool Done(int nr)
	{
		return false;
	}
	public string Text(int nr)
	{
		return string.Empty;
	}
}
/// <summary>
/// Maps an alliance name to its mission list.
/// </summary>
public class Missions
{
	/// <summary>
	/// Every call builds a fresh instance; the mission classes hold no state of their own.
	/// </summary>
	public static IMissions For(AllianceName alliance)
	{
		switch (alliance)
		{
		case AllianceName.USA: 				return new MissionsUSA();
		case AllianceName.WesternEurope: 	return new MissionsWesternEurope();
		case AllianceName.NorthKorea: 		return new MissionsNorthKorea();
		case AllianceName.Russia: 			return new MissionsRussia();
		case AllianceName.IndiaPakistan: 	return new MissionsIndiaPakistan();
		case AllianceName.Israel: 			return new MissionsIsrael();
		case AllianceName.Brasil: 			return new MissionsBrasil();
		case AllianceName.SouthAfrica: 		return new MissionsSouthAfrica();
		case AllianceName.Australia: 		return new MissionsAustralia();
		case AllianceName.China: 			return new MissionsChina();
		case AllianceName.Iran: 			return new MissionsIran();
		case AllianceName.Kazakhstan: 		return new MissionsKazakhstan();
		}
		// Alliances without a case, such as NOTSET, get the empty list, so the result is never
		// null.
		return new MissionsNoMission();
	}
}
