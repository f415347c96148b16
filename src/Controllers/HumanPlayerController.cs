/*
 * Holds the human player's model, which must be given through SetModel, and hands out that model
 * and its alliance's tech tree; the tech-tree lookup throws until a model has been set.
 */
using UnityEngine;
using System;
using FirstStrike.Player;

namespace Controllers {
	public class HumanPlayerController : MonoBehaviour {
		private PlayerView view;
		private HumanPlayer model;
		
		private void Start() {
			// second best method
			view = transform.GetComponentInParent<PlayerView>();
		}
		
		public void SetModel(HumanPlayer model) {
			this.model = model;
		}
		
		public AI.TechTree GetTechTree() {
			if(model!=null) {
				return model.Alliance.GetTechTree();
			}
			throw(new System.Exception("No model set!"));
		}
		public HumanPlayer GetHumanPlayer () {
			return model;
		}
	}
}
