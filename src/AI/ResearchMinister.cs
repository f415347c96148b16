/*
 * Agent that carries out research orders for its alliance. It listens to the tech tree's
 * superweapon updates and keeps a duplicate-free list of types that became researchable. Research
 * picks a random active nation. With probability AI_RESEARCH_SUPERWEAPON_PROBABILTY it starts a
 * random listed superweapon, and otherwise the nation researches a tech branch. A full tech tree
 * instead zeroes the research need and current settings and fails the order.
 */
using System.Collections.Generic;
using System.Linq;
using FirstStrike.Alerts;
using Localization;
using Models;
using UnityEngine;

namespace AI {
	public class ResearchMinister : Agent {
		List<SuperWeaponTypes> superWeaponAvailableToResearch;

		public ResearchMinister(Agent superior) : base(superior) { 
			Init();
		}

		protected override void Init() {
			base.Init();
			acceptedOrders = new List<Order.OrderType>() { Order.OrderType.Research };
			// This subscription is the only thing that fills superWeaponAvailableToResearch.
			techTree.SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
			superWeaponAvailableToResearch = new List<SuperWeaponTypes>();
		}

		public override void TearDown() {
			// Unhooks the handler added in Init so a torn-down minister stops collecting weapon
			// types.
			techTree.SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
			acceptedOrders.Clear();
			superWeaponAvailableToResearch = new List<SuperWeaponTypes>();
			base.TearDown();			
		}

		public override void Act() {
			currentOrder = orderQueue.GetNextOrder();
			switch(currentOrder.Type) {
				case Order.OrderType.Research: Research(); break;
				default: OnCurrentActFailed(); break;
			}
		}

		public void Research() {
			if(techTree.IsFull) {
				_aiSettings.ResearchNeed = 0.0f;
				_aiSettings.ResearchCurrent = 0.0f;
				OnCurrentActFailed(); return;
			}

			var nations = DME.Alliance.Nations.ToList();
			nations.Shuffle();

			NationModel nationModel = null;

			// Takes the first active entry of the shuffled list, so a random active nation does
			// the research.
			foreach(NationModel n in nations) {
				if(n.CurrentState == NationState.States.active) {
					nationModel = n;
					break;
				}
			}

			if(nationModel != null) {
				bool canResearchSuperWeapon = superWeaponAvailableToResearch.Count > 0;
				/* chance of researching superweapon */ 
				if(canResearchSuperWeapon && rnd.NextDouble() < AISettings.AI_RESEARCH_SUPERWEAPON_PROBABILTY) {
					/* decided to research random available superweapon */
					techTree.SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
					// The handler was removed just above, so once the list is cleared it stays
					// empty and this branch cannot run again until Init subscribes anew.
					// Random.Range with integers excludes the upper bound, so the index is always
					// valid.
					SuperWeaponTypes wt = superWeaponAvailableToResearch[Random.Range(0, superWeaponAvailableToResearch.Count)];
					_dme.Alliance.SuperWeaponManager.ResearchSuperWeapon(wt);
					// The weapon name, lower-cased, is the localization key, with "---" as the
					// fallback text.
					Shell.Instance.Menuswitcher.RequestAlert(new SuperWeaponResearchInProgressAlert(alliance.LocName, LocalizationManager.getLocalizedString(wt.ToString().ToLower(), "---")));
					superWeaponAvailableToResearch.Clear();
				}
				else {
					/* research low-level branches with higher probability */
					TechTree.Branches branch = TechTree.GetBranchEnumByInt(rnd.Next(0, 4));
					// While the missile branch is below level 3, half of all picks are overridden
					// to MISSILE.
					if(techTree.GetLevel(TechTree.Branches.MISSILE) < 3 && rnd.NextDouble() < 0.5) branch = TechTree.Branches.MISSILE;
					
					nationModel.Research(this, branch);
				}
				
				// The draw is reported whether a superweapon or a branch was chosen.
				decisionMap.ReportDraw(DecisionMap.DrawType.Research, DME.Alliance, null);
			}
			else {
				OnCurrentActFailed();
			}
		}

		void OnSuperWeaponUpdate(object sender, SuperWeaponUpdateArgs e) {
			if(e.WeaponState == TechTreeSuperWeapon.WeaponStates.CanResearch) {
				Debug.LogWarning(alliance.Name + " has a RESEARCH sw-update!! " + e.WeaponType); 
				// NONE is skipped, and a repeat update for a type already listed adds nothing.
				if(e.WeaponType != SuperWeaponTypes.NONE && !superWeaponAvailableToResearch.Contains(e.WeaponType)) {
					superWeaponAvailableToResearch.Add(e.WeaponType);
				}
			}
		}
	}
}
