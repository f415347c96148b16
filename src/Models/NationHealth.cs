/*
 * Holds a nation's health, starting at AISettings.MAX_HEALTH, and raises HealthRecalculatedEvent
 * on every set. When an alliance is assigned, health resets to the tech tree maximum, or to half
 * of it if the nation was at zero or below.
 */
using UnityEngine;
using System;

using Models;
using AI;

namespace Models {
	public class NationHealth {
		private NationModel nationModel;
		private int _health;
		
		public NationHealth(NationModel nationModel) {
			this.nationModel = nationModel;
			_health = AISettings.MAX_HEALTH;
			this.nationModel.AllianceAssignedEvent += HandleAllianceAssignedEvent;
		}
		public event EventHandler HealthRecalculatedEvent;
		
		void HandleAllianceAssignedEvent(object sender, EventArgs e)
		{
			TechTree techTree = nationModel.Alliance.GetTechTree();
			if( _health <= 0) {
				// Example: MaxHealth 6 gives 3.0, so health becomes 3.
				Health = Mathf.RoundToInt( techTree.MaxHealth / 2.0f);
			} else {
				this.Health = techTree.MaxHealth;
			}
		}
		public void ReceiveDamage() {
			// Each hit removes one point and never goes below zero.
			Health = Mathf.Max(0, (_health - 1));
		}	
		public void RecalculateMaxHealth() {
			
		}		
		public int Health{
			get {
				return _health;
			}
			set {
				// The event fires on every assignment, even when the value is unchanged.
				_health = value;
				if(HealthRecalculatedEvent != null) {
					HealthRecalculatedEvent(this, new EventArgs());
				}
			}
		}
	}
}
