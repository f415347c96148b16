/*
 * Agent that carries out expansion orders: each Act takes the next order from its queue and either
 * runs Expand or fails the act. Expand looks through the superior Subcommandante's alliance
 * nations in random order. It wants an active nation that borders a neighbour with no alliance
 * whose state is idle or destroyed. It then expands that nation into one such neighbour and
 * reports an Expand draw to the decision map. When no expansion happens, it raises arm and attack
 * current settings to 1.0 before failing.
 */
using System.Collections.Generic;
using System.Linq;
using FirstStrike.Alerts;
using Localization;
using Models;
using UnityEngine;

namespace AI {
	public class InteriorMinister : Agent {
		public InteriorMinister(Agent superior) : base(superior) {
			Init();
		}

		protected override void Init() {
			base.Init();
			// Only Expand is listed as accepted, and Act fails any other order type it dequeues.
			acceptedOrders = new List<Order.OrderType>() { Order.OrderType.Expand };
		}

		public override void TearDown() {			
			acceptedOrders.Clear();
			base.TearDown();
		}


		public override void Act() {
			// An empty queue yields a None order, which falls to the default branch and fails.
			currentOrder = orderQueue.GetNextOrder();
			switch(currentOrder.Type) {
				case Order.OrderType.Expand: Expand(); break;
				default: OnCurrentActFailed(); break;
			}
		}

		public void Expand() {
			var nations = ((Subcommandante)superior).DME.Alliance.Nations.ToList();
			nations.Shuffle();
			NationModel nationModel = null;
			
			foreach(NationModel n in nations) {
				if(n.CurrentState == NationState.States.active) {
					NationModel neighborModel = null;
					foreach(NationView m in n.AllNeighbors) {
						neighborModel = m.GetModel();
						if(neighborModel.Alliance == null && (neighborModel.CurrentState == NationState.States.idle || neighborModel.CurrentState == NationState.States.destroyed)) {
							nationModel = n;
							// goto leaves both loops at once, so the first qualifying nation in
							// shuffled order is kept.
							goto outloop;
						}
					}	
				}
			}
			outloop:;

			if(nationModel != null) {
				var neighbors = nationModel.AllNeighbors;
				neighbors.Shuffle();
				if(neighbors.Count > 0) {
					// Picks at random among the free neighbours, of which the search above found one.
					var nationView = neighbors.FirstOrDefault(n => n.GetModel().Alliance == null && (n.GetModel().CurrentState == NationState.States.idle || n.GetModel().CurrentState == NationState.States.destroyed));
					var targetModel = nationView != null ? nationView.GetModel() : null;
					if(targetModel != null) {
						nationModel.ExpandTo(this, targetModel);
						decisionMap.ReportDraw(DecisionMap.DrawType.Expand, DME.Alliance, null);
					}
					else {
						OnCurrentActFailed();
					}
				}
				else {
					// With no neighbours at all, only the attack setting is pushed to full before
					// failing.
					_aiSettings.AttackCurrent = 1.0f;
					OnCurrentActFailed();
				}
			}
			else {
				// No alliance nation can expand, so both arm and attack current values are set to
				// 1.0.
				_aiSettings.ArmCurrent = 1.0f;
				_aiSettings.AttackCurrent = 1.0f;
				OnCurrentActFailed();
			}				
		}
	}
}
