/*
 * Counts weapons per type for one nation and caps the three rocket types by a capacity derived
 * from health and the alliance tech tree. Capacity is recalculated whenever the nation's health is
 * recalculated. On an alliance assignment whose name matches the legacy alliance name, saved
 * counts are restored.
 */
using UnityEngine;
using System;

using Models;
using AI;

namespace Models {
	public class NationArsenal {
		private NationModel nationModel;
		private int[] startNumOfWeapons;
		private int startRocketCapacity;
		private int rocketCapacity;
		/// <summary>
		/// Indexed by (int)WeaponType and sized to the number of enum names.
		/// </summary>
		private int[] numOfWeapons = new int[Enum.GetNames(typeof(Weapon.WeaponType)).Length];
		
		public NationArsenal(NationModel nationModel) {
			this.nationModel = nationModel;			
			// Assumes NationHealth already exists on the nation model.
			this.nationModel.NationHealth.HealthRecalculatedEvent += HandleHealthRecalculatedEvent;
			this.nationModel.AllianceAssignedEvent += HandleAllianceAssignedEvent;
		}
		
		public int[] NumOfWeaponsToBuild {
			get; set;
		}	
		public int[] NumOfWeaponsToDebuild {
			get; set;
		}	
		
		private void HandleAllianceAssignedEvent(object sender, EventArgs e)
		{
			// Legacy counts are restored only on a name match, and the handler then unsubscribes,
			// so the restore happens at most once. Without a match it keeps listening.
			if(nationModel.GetLegacyAllianceName() == nationModel.Alliance.Name) {
				numOfWeapons = nationModel.GetLegacyNumOfWeapons();
				
				nationModel.AllianceAssignedEvent -= HandleAllianceAssignedEvent;
			} 
		}
		
		void HandleHealthRecalculatedEvent (object sender, EventArgs e)
		{
			RecalculateCapacity();
		}
		
		public void AddWeapon(Weapon.WeaponType type) {
			// Types with value 0 to 2 are gated by rocket capacity, and a gated add at full
			// capacity is silently dropped. Higher values are added without limit.
			if((int)type <= 2 ) {
				if(TotalRockets < MaxRocketCapacity) {
					numOfWeapons[(int)type] += 1;
				}
				
			} else {
				numOfWeapons[(int)type] += 1;	
			}
		}		
		public void  RemoveWeapon(Weapon.WeaponType type) {
			// Count is clamped so it never goes below zero.
			numOfWeapons[(int)type] --;
			if(numOfWeapons[(int)type] < 0) {
				numOfWeapons[(int)type] = 0;
			}
		}
		
		public bool HasWeaponOfType(Weapon.WeaponType type) {
			return NumWeaponsOfType(type) > 0;
		}
		
		public int NumWeaponsOfType(Weapon.WeaponType type) {
			return numOfWeapons[(int) type];
		}
		
		public void Clear() {
			int all = Enum.GetNames(typeof(Weapon.WeaponType)).Length;
			// Sized to every weapon type, as the initial array.
			numOfWeapons = new int[all];
			RecalculateCapacity();
		}
		
		public int TotalRockets {
			get {
			 return NumWeaponsOfType(Weapon.WeaponType.Cruise) +				
					NumWeaponsOfType(Weapon.WeaponType.IRBM) +
					NumWeaponsOfType(Weapon.WeaponType.ICBM);
			}
		}
		public int MaxRocketCapacity {
			get; set;
		}
		public bool CanBuildRockets {
			get {
				return TotalRockets < MaxRocketCapacity;
			}
		}
		
		/// <summary>
		/// Cruise needs only free capacity; IRBM and ICBM also need their tech tree unlock, and any
		/// other type returns false.
		/// </summary>
		public bool CanBuildRocketOfType(Weapon.WeaponType type) {
			if(CanBuildRockets) {
				TechTree techTree = nationModel.Alliance.GetTechTree();
				bool ret = false;
				switch(type) {
					case Weapon.WeaponType.Cruise: 
						ret = true;				
						break;
					case Weapon.WeaponType.IRBM: 
						ret = techTree.Irbmunlock;				
						break;
					case Weapon.WeaponType.ICBM: 
						ret = techTree.Icbmunlock;				
						break;
					default:
						ret = false;
						break;
				}
				return ret;
			}
			return false;
		}
		
		public void RecalculateCapacity() {
			// Does nothing until an alliance is assigned.
			if(nationModel.Alliance != null) {
				TechTree techTree = nationModel.Alliance.GetTechTree();
				if(nationModel.Health == techTree.MaxHealth) {
					MaxRocketCapacity = techTree.MaxRocketCapacity;
				} else if (nationModel.Health > 0){
					// Example with MaxRocketCapacity 10 and MaxHealth 4: at Health 2,
					// floor(10/4*2)=5, plus 1 gives 6; at Health 1, floor(2.5)=2, plus 1 gives 3.
					MaxRocketCapacity = Mathf.Min(techTree.MaxRocketCapacity, Mathf.FloorToInt((float)techTree.MaxRocketCapacity / (float)techTree.MaxHealth * nationModel.Health) + 1);
				} else {
					// At zero or negative health, capacity drops to zero and the counts of every
					// weapon type are wiped.
					MaxRocketCapacity = 0;
					int all = System.Enum.GetNames(typeof(Weapon.WeaponType)).Length;
					numOfWeapons = new int[all];
				}				
				// Trims one rocket at a time, ICBM first, then IRBM, then Cruise, until the total
				// fits. It is skipped when capacity is zero, since the counts were already
				// cleared.
				while(TotalRockets > MaxRocketCapacity && MaxRocketCapacity > 0) {
					if( NumWeaponsOfType(Weapon.WeaponType.ICBM) > 0) {
						RemoveWeapon(Weapon.WeaponType.ICBM);
					} else if( NumWeaponsOfType(Weapon.WeaponType.IRBM) > 0) {
						RemoveWeapon(Weapon.WeaponType.IRBM);
					} else if( NumWeaponsOfType(Weapon.WeaponType.Cruise) > 0) {
						RemoveWeapon(Weapon.WeaponType.Cruise);
					}
				}
			
				nationModel.UpdateWeaponBar();
			}
		}
	}
}
