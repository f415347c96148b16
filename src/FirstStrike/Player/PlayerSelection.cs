/*
 * Holds the player's setup choices in one shared instance: own alliance, number of computer
 * enemies, hardcore mode, two chosen super weapons, the researched weapon and the enemy alliance
 * list. Reset restores the defaults and replaces the list and the array with new ones, so
 * references taken earlier stop tracking later changes.
 */
using System.Collections.Generic;
using UnityEngine;
using static Models.UsedAlliances;

namespace FirstStrike.Player {
    public class PlayerSelection
    {
        public AllianceName AllianceName { get; set; }
        public int NumCPUEnemies  { get; set; }
        public bool HardcoreMode { get; set; }
        public SuperWeaponTypes[] ChosenWeapons {
            get { return _chosenSuperWeapons; }
            set { _chosenSuperWeapons = value; }
        }
        public SuperWeaponTypes ResearchedSuperWeapon { get; set; }

		/// <summary>
		/// Appends without checking, so the same alliance can appear twice.
		/// </summary>
		public void AddEnemyAllianceName( AllianceName enemyAllianceName ) {
			_enemyAllianceNameList.Add( enemyAllianceName );
		}

		public PlayerSelection() {
			Reset();
		}

		public void Reset() {
			AllianceName = AllianceName.NOTSET;
			NumCPUEnemies = 0;
			HardcoreMode = false;
            _chosenSuperWeapons = new SuperWeaponTypes[2];
			_enemyAllianceNameList = new List<AllianceName>();
            ResearchedSuperWeapon = SuperWeaponTypes.NONE;
		}

		private static readonly PlayerSelection instance = new PlayerSelection();
		public static PlayerSelection Instance {
			get {
				return instance;
			}
		}

		public List<AllianceName> EnemyAllianceNameList {
			get {
				return _enemyAllianceNameList;
			}
		}
			
		private List<AllianceName> _enemyAllianceNameList;
        private SuperWeaponTypes[] _chosenSuperWeapons = new SuperWeaponTypes[2];
	}
}
