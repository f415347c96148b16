/*
 * Process-wide singleton that records which alliance names have been claimed. UseAlliance adds a
 * name and returns true only the first time; a duplicate returns false until Reset starts a new
 * empty list.
 */
using System;
using System.Collections.Generic;

namespace Models 
{
	public sealed class UsedAlliances
	{
		private UsedAlliances()
		{
			Reset();
		}
		
		/// <summary>
		/// Created with the type; the constructor's Reset supplies the list.
		/// </summary>
		private static readonly UsedAlliances _instance = new UsedAlliances();
		
		public static UsedAlliances GetInstance()
		{
			return _instance;
		}

		public enum AllianceName
		{
			NOTSET,
			USA,
			WesternEurope,
			NorthKorea,
			Russia,
			IndiaPakistan,
			SouthAfrica,
			China,
			Brasil,
			Australia,
			Israel,
			Iran,
			Kazakhstan
		}
		
		List<AllianceName> _usedAlliances;

		public bool UseAlliance(AllianceName allianceName)
		{
			if(_usedAlliances.Contains(allianceName)) return false;
			_usedAlliances.Add(allianceName);
			return true;
		}

		public void Reset()
		{
			_usedAlliances = new List<AllianceName>();
		}

		public List<AllianceName> List
		{
			get {return _usedAlliances;}
		}
	}

}
