/*
 * Keeps play and win counters, achievement flags and alliance unlocks in one shared instance, and
 * stores them through CydaNix.PlayerPrefsCommon. LoadState merges the stored values into memory,
 * keeping the larger count or OR-ing the flag. It then derives the unlock and milestone flags and
 * recomputes the completion percentage. SaveState writes everything back and fires UnlockEvent
 * when a stored win count of 1 is replaced by 2, before it flushes and recomputes the percentage.
 * Derived unlock flags are recomputed only in LoadState, so values changed since the last load
 * feed the percentage with the older derivations.
 */
using System;
using UnityEngine;
using static Models.UsedAlliances;
using System.Linq;

public sealed class UnlockManager
{

	public int played = 0;
	public int won = 0;
	public int lost = 0;

	//playupdate
	public int playedUSA = 0;
	public int playedWE = 0;
	public int playedNK = 0;
	public int playedRussia = 0;
	public int playedIP = 0;
	public int playedIsrael = 0;
	public int playedBrazil = 0;
	public int playedSA = 0;
	public int playedAustralia = 0;
	public int playedChina = 0;
	public int playedIran = 0;

	//wonupdate
    public int wonUSA = 0;
    public int wonWE = 0;
	public int wonNK = 0;
	public int wonRussia = 0;
	public int wonIP = 0;
	public int wonIsrael = 0;
	public int wonBrazil = 0;
	public int wonSA = 0;
	public int wonAustralia = 0;
	public int wonChina = 0;
	public int wonIran = 0;
	
    /// <summary>
    /// Continent flags are set once by CheckContinentConquer and OR-merged on load; LoadState
    /// copies them into unlockedBrazil, unlockedSA and unlockedAustralia.
    /// </summary>
    public bool conqueredSouthAmerica;
    public bool conqueredAfrica;
	public bool conqueredOzeania;
    /// <summary>
    /// LoadState forces USA, WesternEurope and Kazakhstan to true and derives most of the others
    /// from win counters or continent flags.
    /// </summary>
    public bool unlockedUSA;
    public bool unlockedWesternEurope;
    public bool unlockedNorthKorea;
    public bool unlockedRussia;
    public bool unlockedBrazil;
    public bool unlockedSA;
    public bool unlockedIndia;
    public bool unlockedIsrael;
    public bool unlockedAustralia;
	public bool unlockedChina;
    public bool unlockedIran = false;
    public bool unlockedKazakhstan;
	
	/// <summary>
	/// Gates China in IsAllianceUnlocked; it is set through GrantAccessToMailLockedAlliance, which
	/// persists it, and LoadState OR-merges it back.
	/// </summary>
	public bool hasAccessToMailLockedAlliance = false;
	/// <summary>
	/// These three are recomputed from other fields in LoadState or, for the true ending, OR-merged
	/// from storage.
	/// </summary>
	public bool unlockedAllCountries;
	public bool wonAllCountries;
	public bool foundTrueEnding;    
    public bool wonAgainstEight;
    public bool wonAgainstNine;
    public bool wonAgainstTen;
    public bool decipheredMessage;
    public bool played10games;
	public bool played20games;
	public bool played50games;
	
	/// <summary>
	/// Hard-mode wins are read straight from storage in LoadState, not merged, so a true value held
	/// only in memory is replaced by the stored one.
	/// </summary>
	public bool wonHCModeUSA;
	public bool wonHCModeWE;
	public bool wonHCModeNK;
	public bool wonHCModeRussia;
	public bool wonHCModeIP;
	public bool wonHCModeIsrael;
	public bool wonHCModeBrazil;
	public bool wonHCModeSA;
	public bool wonHCModeAustralia;
	public bool wonHCModeChina;
	public bool wonHCModeIran;
	public bool wonHCModeKazakhstan;
	
	/// <summary>
	/// Default to true and are read only by IsSuperWeaponUnlocked; nothing shown loads or saves
	/// them.
	/// </summary>
	public bool unlockedIronDome = true;
	public bool unlockedCobalt = true;
	public bool unlockedParatrooper = true;
	public bool unlockedSatelite = true;
	public bool unlockedHyperSonic = true;
	
	public bool usedTwitter;
    public bool usedFacebook;
	
	public bool lookedAtCredits;

	public bool[] unlockarray = new bool[11];
	/// <summary>
	/// On load the longer of the stored and in-memory strings is kept, so the value can grow but is
	/// not shortened by loading.
	/// </summary>
	public string decryptedChars = string.Empty;
	
    /// <summary>
    /// Built once when the type initialises; the private constructor means Instance is the only way
    /// to reach it.
    /// </summary>
    private static readonly UnlockManager _instance = new UnlockManager();
    /// <summary>
    /// Raised with the alliance that became available, both on a second win (SaveState) and on a
    /// continent conquest; each raise is skipped when there are no subscribers.
    /// </summary>
    public event EventHandler<UnlockArgs> UnlockEvent;

    /// <summary>
    /// A missing key reads as 0, so it is false; any stored value above zero counts as true.
    /// </summary>
    public bool GetBool(string key)
    {
        return CydaNix.PlayerPrefsCommon.GetInt(key, 0) > 0;
    }

    /// <summary>
    /// Stores 1 or 0 so GetBool can read the key back as an int.
    /// </summary>
    public void SetBool(string key, bool val)
    {
        CydaNix.PlayerPrefsCommon.SetInt(key, val ? 1 : 0);
    }

    private UnlockManager()
    {
    }

    public static UnlockManager Instance { get { return _instance; } }

    /// <summary>
    /// Merges storage into memory instead of replacing it: counters take the maximum and flags are
    /// OR-ed. For example, stored wonUSA 1 with 2 in memory keeps 2. Derived flags are computed
    /// only after all counters and conquest flags are merged.
    /// </summary>
    public void LoadState()
    {
		playedUSA = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedUSA", 0), playedUSA);
		playedWE = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedWE", 0), playedWE);
		playedNK = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedNK", 0), playedNK);
		playedRussia = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedRussia", 0), playedRussia);
		playedIP = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedIP", 0), playedIP);
		playedIsrael = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedIsrael", 0), playedIsrael);
		playedBrazil = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedBrazil", 0), playedBrazil);
		playedSA = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedSA", 0), playedSA);
		playedAustralia = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedAustralia", 0), playedAustralia);
		playedChina = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedChina", 0), playedChina);
		playedIran = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("playedIran", 0), playedIran);
		wonUSA = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonUSA", 0), wonUSA);
        wonWE = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonWE", 0), wonWE);
		wonNK = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonNK", 0), wonNK);
		wonRussia = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonRussia", 0), wonRussia);
		wonIP = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonIP", 0), wonIP);
		wonIsrael = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonIsrael", 0), wonIsrael);
		wonBrazil = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonBrazil", 0), wonBrazil);
		wonSA = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonSA", 0), wonSA);
		wonAustralia = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonAustralia", 0), wonAustralia);
		wonChina = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonChina", 0), wonChina);
		wonIran = Math.Max(CydaNix.PlayerPrefsCommon.GetInt("wonIran", 0), wonIran);
        conqueredSouthAmerica = GetBool("conqueredSouthAmerica") || conqueredSouthAmerica;
        conqueredAfrica = GetBool("conqueredAfrica") || conqueredAfrica;
        conqueredOzeania = GetBool("conqueredOzeania") || conqueredOzeania;
       
		// These three are always available, which is why GetNumOfUnlockedAlliances starts its
		// count at 3.
		unlockedUSA = true;
        unlockedWesternEurope = true;
		unlockedKazakhstan = true;
		
		
		// The grant that SaveState writes is read back, as the conquered flags are.
		hasAccessToMailLockedAlliance = GetBool("hasAccessToMailLockedAlliance") || hasAccessToMailLockedAlliance;
		// Unlocking needs at least two wins with the prerequisite alliance: wonUSA 1 gives false
		// and 2 gives true. This matches the transition to 2 that makes SaveState fire the event.
		unlockedRussia = wonUSA > 1;
        unlockedIndia = wonWE > 1;
        // Israel is derived from China wins, not from Israel's own counters.
        unlockedIsrael = wonChina > 1;
        unlockedBrazil = conqueredSouthAmerica;
        unlockedSA = conqueredAfrica;
        unlockedAustralia = conqueredOzeania;
        unlockedNorthKorea = wonRussia > 1;
        unlockedIran = wonIP > 1;
		
		// The thresholds are strict, so exactly 10 games leaves played10games false and 11 sets
		// it; trnum is the sum of all eleven played counters.
		int trnum = NrOfGames();
		played10games = trnum > 10;
		played20games = trnum > 20;
		played50games = trnum > 50;
		
		// Covers the eight alliances that are derived here; the three always-unlocked ones and
		// China are not part of it.
		unlockedAllCountries = unlockedRussia && unlockedIndia && unlockedIsrael && unlockedBrazil && unlockedSA && unlockedAustralia && unlockedNorthKorea && unlockedIran;
		// Needs at least one win with each of the eleven alliances that have a win counter;
		// Kazakhstan has no counter and is not required.
		wonAllCountries = wonUSA > 0 && wonWE > 0 && wonChina > 0 && wonRussia > 0 && wonIP > 0 && wonIsrael > 0 && wonBrazil > 0 && wonSA > 0 && wonAustralia > 0 && wonNK > 0 && wonIran > 0;
		foundTrueEnding = GetBool("foundTrueEnding") || foundTrueEnding;
		
		wonAgainstEight = GetBool("wonAgainstEight") || wonAgainstEight;
		wonAgainstNine = GetBool("wonAgainstNine") || wonAgainstNine;
		wonAgainstTen = GetBool("wonAgainstTen") || wonAgainstTen;
		decipheredMessage = GetBool("decipheredMessage") || decipheredMessage;
		
		// When the newer key has never been written, the value under "decode" is read and logged;
		// it does not change decryptedChars.
		if (!CydaNix.PlayerPrefsCommon.HasKey("decryptedChars"))
		{
			Debug.Log("one time crypto migration");
			string legacyDecode = CydaNix.PlayerPrefsCommon.GetString("decode", string.Empty);
			
			Debug.Log("legacyDecode: " + legacyDecode);
		}
		
		// When the key is absent, the current in-memory string is the default, so the comparison
		// below leaves it unchanged.
		string possiblyNewer = CydaNix.PlayerPrefsCommon.GetString("decryptedChars", decryptedChars);

		// Only a strictly longer stored string replaces memory; on equal length the in-memory
		// value is kept.
		if (possiblyNewer.Length > decryptedChars.Length)
		{
			decryptedChars = possiblyNewer;
		}
		
		wonHCModeUSA = GetBool("wonHCModeUSA");
		wonHCModeWE = GetBool("wonHCModeWE");
		wonHCModeNK = GetBool("wonHCModeNK");
		wonHCModeRussia = GetBool("wonHCModeRussia");
		wonHCModeIP = GetBool("wonHCModeIP");
		wonHCModeIsrael = GetBool("wonHCModeIsrael");
		wonHCModeBrazil = GetBool("wonHCModeBrazil");
		wonHCModeSA = GetBool("wonHCModeSA");
		wonHCModeAustralia = GetBool("wonHCModeAustralia");
		wonHCModeChina = GetBool("wonHCModeChina");
		wonHCModeIran = GetBool("wonHCModeIran");
		wonHCModeKazakhstan = GetBool("wonHCModeKazakhstan");
		
		
		// Runs last so the percentage sees the freshly derived flags.
		calculateTotalPercentage();
    }

    /// <summary>
    /// Writes counters, flags and the string, then flushes once with Save; unlock flags such as
    /// unlockedRussia are not recomputed here.
    /// </summary>
    public void SaveState()
    {
		Debug.Log("Setting state in unlockmanager");
		
        CydaNix.PlayerPrefsCommon.SetInt("playedUSA", playedUSA);
        CydaNix.PlayerPrefsCommon.SetInt("playedWE", playedWE);
        CydaNix.PlayerPrefsCommon.SetInt("playedNK", playedNK);
        CydaNix.PlayerPrefsCommon.SetInt("playedRussia", playedRussia);
        CydaNix.PlayerPrefsCommon.SetInt("playedIP", playedIP);
        CydaNix.PlayerPrefsCommon.SetInt("playedIsrael", playedIsrael);
        CydaNix.PlayerPrefsCommon.SetInt("playedBrazil", playedBrazil);
        CydaNix.PlayerPrefsCommon.SetInt("playedSA", playedSA);
        CydaNix.PlayerPrefsCommon.SetInt("playedAustralia", playedAustralia);
        CydaNix.PlayerPrefsCommon.SetInt("playedChina", playedChina);
        CydaNix.PlayerPrefsCommon.SetInt("playedIran", playedIran);
		
		// Reads the stored value before overwriting it, so the event fires only when storage still
		// holds 1 and memory holds exactly 2. After the write both are 2 and later saves stay
		// silent. Moving this check below the SetInt would make it never fire.
		if (wonUSA == 2 && CydaNix.PlayerPrefsCommon.GetInt("wonUSA", 0) == 1)
		{
			if (UnlockEvent != null) {
				var args = new UnlockArgs();
				args.AllianceName = AllianceName.Russia;
				UnlockEvent(this, args);
			}
		}
        CydaNix.PlayerPrefsCommon.SetInt("wonUSA", wonUSA);
        
		// The same pattern maps further second wins to their unlocks: WesternEurope to
		// IndiaPakistan, China to Israel, Russia to NorthKorea and IndiaPakistan to Iran, matching
		// the derivations in LoadState.
		if (wonWE == 2 && CydaNix.PlayerPrefsCommon.GetInt("wonWE", 0) == 1)
		{
			if (UnlockEvent != null) {
				var args = new UnlockArgs();
				args.AllianceName = AllianceName.IndiaPakistan;
				UnlockEvent(this, args);
			}
		}
		CydaNix.PlayerPrefsCommon.SetInt("wonWE", wonWE);
		
		if (wonChina == 2 && CydaNix.PlayerPrefsCommon.GetInt("wonChina", 0) == 1)
		{
			if (UnlockEvent != null) {
				var args = new UnlockArgs();
				args.AllianceName = AllianceName.Israel;
				UnlockEvent(this, args);
			}
		}
		CydaNix.PlayerPrefsCommon.SetInt("wonChina", wonChina);
		
		if (wonRussia == 2 && CydaNix.PlayerPrefsCommon.GetInt("wonRussia", 0) == 1)
		{
			if (UnlockEvent != null) {
				var args = new UnlockArgs();
				args.AllianceName = AllianceName.NorthKorea;
				UnlockEvent(this, args);
			}
		}
		CydaNix.PlayerPrefsCommon.SetInt("wonRussia", wonRussia);
		
		if (wonIP == 2 && CydaNix.PlayerPrefsCommon.GetInt("wonIP", 0) == 1)
		{
			if (UnlockEvent != null) {
				var args = new UnlockArgs();
				args.AllianceName = AllianceName.Iran;
				UnlockEvent(this, args);
			}
		}
		CydaNix.PlayerPrefsCommon.SetInt("wonIP", wonIP);
        
		// These win counters unlock nothing, so they are written without an event check.
		CydaNix.PlayerPrefsCommon.SetInt("wonIsrael", wonIsrael);
		CydaNix.PlayerPrefsCommon.SetInt("wonBrazil", wonBrazil);
		CydaNix.PlayerPrefsCommon.SetInt("wonSA", wonSA);
		CydaNix.PlayerPrefsCommon.SetInt("wonAustralia", wonAustralia);
		CydaNix.PlayerPrefsCommon.SetInt("wonNK", wonNK);
		CydaNix.PlayerPrefsCommon.SetInt("wonIran", wonIran);
		
        SetBool("conqueredSouthAmerica", conqueredSouthAmerica);
        SetBool("conqueredAfrica", conqueredAfrica);
        SetBool("conqueredOzeania", conqueredOzeania);
		
		SetBool("foundTrueEnding", foundTrueEnding);
		
		SetBool("wonAgainstEight", wonAgainstEight);
		SetBool("wonAgainstNine", wonAgainstNine);
		SetBool("wonAgainstTen", wonAgainstTen);
		SetBool("decipheredMessage", decipheredMessage);
		
		SetBool("hasAccessToMailLockedAlliance", hasAccessToMailLockedAlliance);
		
		SetBool("wonHCModeUSA", wonHCModeUSA);
		SetBool("wonHCModeWE", wonHCModeWE);
		SetBool("wonHCModeNK", wonHCModeNK);
		SetBool("wonHCModeRussia", wonHCModeRussia);
		SetBool("wonHCModeIP", wonHCModeIP);
		SetBool("wonHCModeIsrael", wonHCModeIsrael);
		SetBool("wonHCModeBrazil", wonHCModeBrazil);
		SetBool("wonHCModeSA", wonHCModeSA);
		SetBool("wonHCModeAustralia", wonHCModeAustralia);
		SetBool("wonHCModeChina", wonHCModeChina);
		SetBool("wonHCModeIran", wonHCModeIran);
		SetBool("wonHCModeKazakhstan", wonHCModeKazakhstan);

		CydaNix.PlayerPrefsCommon.SetString("decryptedChars", decryptedChars);
		
		// Flushes the pending writes in one step after all keys are set.
		CydaNix.PlayerPrefsCommon.Save();
		
		// Recomputed from the current fields, which include unlock flags last derived by
		// LoadState.
		calculateTotalPercentage();
    }

    /// <summary>
    /// Value added for each achieved item. There are 52 checks, and 52 × 1.923 = 99.996, which
    /// rounds to 100.0 when everything is achieved.
    /// </summary>
    private float incrementPrecentage = 1.923f;
    public float totalpercentage = 0;

    /// <summary>
    /// Sums one increment per satisfied check, in the same 52 items that CheckGoalFinish indexes 0
    /// to 51, then rounds to one decimal.
    /// </summary>
    private void calculateTotalPercentage()
    {
        totalpercentage = 0;

        if (playedUSA > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonUSA > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedRussia)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedBrazil)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedWE > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonWE > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedSA)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedIndia)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedNK > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonNK > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedIsrael)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedAustralia)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedRussia > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonRussia > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedChina)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedIP > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonIP > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedIran)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedIsrael > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonIsrael > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedBrazil > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonBrazil > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedSA > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonSA > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedAustralia > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonAustralia > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedChina > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonChina > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (playedIran > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonIran > 0)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (unlockedAllCountries)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonAllCountries)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (foundTrueEnding)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonAgainstEight)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonAgainstNine)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (wonAgainstTen)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (decipheredMessage)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (played10games)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (played20games)
            totalpercentage = totalpercentage + incrementPrecentage;

        if (played50games)
            totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeUSA)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeWE)
			totalpercentage = totalpercentage + incrementPrecentage;
 			
		if (wonHCModeNK)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeRussia)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeIP)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeIsrael)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeBrazil)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeSA)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeAustralia)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeChina)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeIran)
			totalpercentage = totalpercentage + incrementPrecentage;
			
		if (wonHCModeKazakhstan)
			totalpercentage = totalpercentage + incrementPrecentage;
        // Rounding to one decimal: 3 items give 5.769, which ×10 is 57.69, rounds to 58 and ÷10
        // gives 5.8.
        totalpercentage = totalpercentage * 10;
        totalpercentage = Mathf.Round(totalpercentage);
        totalpercentage = totalpercentage / 10;

    }

    /// <summary>
    /// True when nr is a valid line index for the alliance's mission set, that is below its Size; a
    /// negative nr also passes.
    /// </summary>
    public bool CheckLineAvailability(int nr, AllianceName alliance)
	{
		return (nr < Missions.For(alliance).Size);
	}

    /// <summary>
    /// Returns the same Size used as the bound in CheckLineAvailability.
    /// </summary>
    public int CheckNrOfLineAvailability(AllianceName alliance)
    {
		return Missions.For(alliance).Size;
    }
	
	/// <summary>
	/// Saves only on the first grant, so repeated calls do not rewrite storage.
	/// </summary>
	public void GrantAccessToMailLockedAlliance()
	{
		if(!hasAccessToMailLockedAlliance)
		{
			hasAccessToMailLockedAlliance = true;
			SaveState();
		}
	} 	

    /// <summary>
    /// Maps a goal index to its flag or counter test; indexes outside 0 to 51 return false. The
    /// items are the same ones counted in calculateTotalPercentage.
    /// </summary>
    public bool CheckGoalFinish(int mission)
    {
        
        switch (mission)
        {
            case 0:
                return unlockedRussia;
            case 1:
                return unlockedBrazil;
			case 2:
                return unlockedIndia;
            case 3:
                return unlockedSA;
            case 4:
                return unlockedIsrael;
            case 5:
                return unlockedAustralia;
            case 6:
                return unlockedChina;
			case 7:
                return unlockedIran;
			case 8:
                return unlockedAllCountries;
            case 9:
                return wonAllCountries;
            case 10:
                return wonAgainstEight;
            case 11:
                return wonAgainstNine;
            case 12:
                return wonAgainstTen;
            case 13:
                return decipheredMessage;
            case 14:
                return played10games;
            case 15:
                return played20games;
            case 16:
                return played50games;
			case 17:
                return foundTrueEnding;
			case 18:
                return playedUSA > 0;
            case 19:
                return wonUSA > 0;
			case 20:
                return playedWE > 0;
            case 21:
                return wonWE > 0;
			case 22:
                return playedNK > 0;
            case 23:
                return wonNK > 0;
			case 24:
                return playedRussia > 0;
            case 25:
                return wonRussia > 0;
			case 26:
                return playedIP > 0;
            case 27:
                return wonIP > 0;		
			case 28:
                return playedIsrael > 0;
            case 29:
                return wonIsrael > 0;
			case 30:
                return playedChina > 0;
            case 31:
                return wonChina > 0;
			case 32:
                return playedIran > 0;
            case 33:
                return wonIran > 0;
			case 34:
                return playedBrazil > 0;
            case 35:
                return wonBrazil > 0;
			case 36:
                return playedSA > 0;
            case 37:
                return wonSA > 0;
			case 38:
                return playedAustralia > 0;
            case 39:
                return wonAustralia > 0;
			case 40:
                return wonHCModeUSA;
			case 41:
                return wonHCModeWE;
			case 42:
                return wonHCModeNK;
			case 43:
                return wonHCModeRussia;
			case 44:
                return wonHCModeIP;
			case 45:
                return wonHCModeIsrael;
			case 46:
                return wonHCModeBrazil;
			case 47:
                return wonHCModeSA;
			case 48:
                return wonHCModeAustralia;
			case 49:
                return wonHCModeChina;
			case 50:
                return wonHCModeIran;
			case 51:
                return wonHCModeKazakhstan;
			
            default: return false;
        }

    }

    /// <summary>
    /// Delegates the done state of line nr to the alliance's mission set.
    /// </summary>
    public bool CheckLineDone(int nr, AllianceName alliance)
    {
		return Missions.For(alliance).Done(nr);
    }

    /// <summary>
    /// Delegates the text of line nr to the alliance's mission set.
    /// </summary>
    public string CheckLineMessage(int nr, AllianceName alliance)
    {
		return Missions.For(alliance).Text(nr);
    }
 
    /// <summary>
    /// Only USA, WesternEurope and China can trigger a conquest, each for one continent object. The
    /// flag is set and saved before the event is raised, so listeners see the persisted state.
    /// </summary>
    public void CheckContinentConquer(Models.NationModel targetNation)
    {
        switch (targetNation.Alliance.Name)
        {
            case AllianceName.USA:
                // Checking the flag first skips the scan of nation views once the continent has
                // been taken.
                if(!conqueredSouthAmerica && HasConqueredAllNationsOf(targetNation, "02_Continent_SA"))
                {
                    conqueredSouthAmerica = true;
					SaveState();
                    
                    if (UnlockEvent != null)
                    {
                        var args = new UnlockArgs();
                        args.AllianceName = AllianceName.Brasil;
                        UnlockEvent(this, args);
                    }
                }
            break;
            case AllianceName.WesternEurope:
                if (!conqueredAfrica && HasConqueredAllNationsOf(targetNation, "04_Continent_AF"))
                {
                    conqueredAfrica = true;
					SaveState();
					
                    if (UnlockEvent != null)
                    {
                        var args = new UnlockArgs();
                        args.AllianceName = AllianceName.SouthAfrica;
                        UnlockEvent(this, args);
                    }
                }
            break;
            case AllianceName.China:
                if (!conqueredOzeania && HasConqueredAllNationsOf(targetNation, "07_Continent_OZ"))
                {
                    conqueredOzeania = true;
					SaveState();
					
                    if (UnlockEvent != null)
                    {
                        var args = new UnlockArgs();
                        args.AllianceName = AllianceName.Australia;
                        UnlockEvent(this, args);
                    }
                }
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Returns true only when the target's parent object has the given name and every NationView
    /// under that parent belongs to the target's alliance. A nation under a differently named
    /// parent gives false. When no NationView is found under the parent, the loop is skipped and
    /// the result is true.
    /// </summary>
    private bool HasConqueredAllNationsOf(Models.NationModel targetNation, string gameObjectName)
    {
        if (targetNation.Transform.parent.name == gameObjectName)
        {
            var nationViews = targetNation.Transform.parent.GetComponentsInChildren<NationView>();

            foreach(var nation in nationViews)
            {
                //If someone else owns the continent return false
                if( nation.model.Alliance != targetNation.Alliance)
                {
                    return false;
                }
            }

            //Someone has conquered this continent
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// China is governed by the mail-access grant rather than by a win-derived flag; alliance names
    /// not listed here are reported as locked.
    /// </summary>
    public bool IsAllianceUnlocked(AllianceName allianceName)
    {
        switch (allianceName)
        {
            case AllianceName.USA :
                return unlockedUSA;
            case AllianceName.WesternEurope:
                return unlockedWesternEurope;
            case AllianceName.NorthKorea:
                return unlockedNorthKorea;
            case AllianceName.Russia:
                return unlockedRussia;
            case AllianceName.IndiaPakistan:
                return unlockedIndia;
            case AllianceName.Israel:
                return unlockedIsrael;
            case AllianceName.Brasil:
                return unlockedBrazil;
            case AllianceName.SouthAfrica:
                return unlockedSA;
            case AllianceName.Australia:
                return unlockedAustralia;
			case AllianceName.China:
                return hasAccessToMailLockedAlliance;
			case AllianceName.Iran:
				return unlockedIran;
            case AllianceName.Kazakhstan:
                return unlockedKazakhstan;
            default:
                return false;
        }
    }

    /// <summary>
    /// TSAR and STEALTHBOMBER are always available; the others follow fields that default to true,
    /// and unknown types are locked.
    /// </summary>
    public bool IsSuperWeaponUnlocked(SuperWeaponTypes weaponType)
    {
        switch (weaponType)
        {
            case SuperWeaponTypes.TSAR:
                return true;
            case SuperWeaponTypes.STEALTHBOMBER:               
                return true;
            case SuperWeaponTypes.COBALT:
                return unlockedCobalt;
            case SuperWeaponTypes.IRONDOME:
                return unlockedIronDome;
            case SuperWeaponTypes.INFILTRATORS:
                return unlockedParatrooper;
            case SuperWeaponTypes.SATELLITE:
			return unlockedSatelite;
            case SuperWeaponTypes.HYPERSONIC:
			return unlockedHyperSonic;
			default: return false;
        }
    }

    /// <summary>
    /// Starts at 3 for USA, WesternEurope and Kazakhstan and adds one per derived unlock, so the
    /// result ranges from 3 to 11; China is not counted.
    /// </summary>
    public int GetNumOfUnlockedAlliances()
    {
        int alliances = 3;
        if (unlockedRussia)
            alliances = alliances + 1;

        if (unlockedIndia)
            alliances = alliances + 1;

        if (unlockedIsrael)
            alliances = alliances + 1;

        if (unlockedBrazil)
            alliances = alliances + 1;

        if (unlockedSA)
            alliances = alliances + 1;

        if (unlockedAustralia)
            alliances = alliances + 1;

        if (unlockedNorthKorea)
            alliances = alliances + 1;

        if (unlockedIran)
            alliances = alliances + 1;
        return alliances;
    }
	
	/// <summary>
	/// Total games over all eleven played counters; LoadState uses it for the 10, 20 and 50 game
	/// milestones.
	/// </summary>
	public int NrOfGames() {
		int nr = 0;
		nr += playedUSA;
		nr += playedWE;
		nr += playedNK;
		nr += playedRussia;
		nr += playedIP;
		nr += playedIsrael;
		nr += playedBrazil;
		nr += playedSA;
		nr += playedAustralia;
		nr += playedChina;
		nr += playedIran;
		return nr;
	}
}

/// <summary>
/// Event data for UnlockEvent, naming the alliance that was just made available.
/// </summary>
public class UnlockArgs : EventArgs {
 
    public AllianceName AllianceName { get; set; }
} 
