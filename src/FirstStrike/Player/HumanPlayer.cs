/*
 * Player driven by the person at the device: it binds itself to the scene's HumanPlayerController,
 * relays commands to listeners through UserInteractionEvent, and forwards first-strike and
 * super-weapon requests to its Subcommandante. Act is not overridden, so it stays the empty base
 * method.
 */
using UnityEngine;
using System;
using Models;
using AI;
using static Models.UsedAlliances;

namespace FirstStrike.Player {

	
	public class HumanPlayer: NPlayer {
		private Controllers.HumanPlayerController controller;

        public HumanPlayer()
		{
            // Needs an active scene object named Player1Control that carries a
            // HumanPlayerController; the controller then gets this player as its model.
            controller = GameObject.Find("Player1Control").GetComponent<Controllers.HumanPlayerController>();
            controller.SetModel(this);
            _isWeaponDisplayUnlocked = true;
        }
		
		public class UserInteractionEventArgs : EventArgs {
			public PlayerView.Command UserCommand {get;set;}
		}
		public event EventHandler UserInteractionEvent;
		
		public override void InitWithAlliance (AllianceModel alliance)
		{
			base.InitWithAlliance(alliance);
		}

		public override void SetUpGameModelHandlers ()
		{		
			base.SetUpGameModelHandlers();
		}
		
		public override void TearDown ()
		{
			base.TearDown();
			ai.TearDown();
		}

		public void ReportPlayerAction(PlayerView.Command command)
		{
			// The event is raised only when something has subscribed.
			if (UserInteractionEvent != null)
			{
				UserInteractionEventArgs args = new UserInteractionEventArgs();
				args.UserCommand = command;
				UserInteractionEvent(this, args);
			}
		}
        public override bool IsHuman
        {
            get { return true; }
        }
        public void RequestFirstStrike( Vector3 hitpoint, NationModel epicenter ) {
            ai.RequestFirstStrike( hitpoint, epicenter, false);
        }

        public void RequestSuperWeapon(Vector3 hitpoint, NationModel epicenter)
        {
            ai.RequestSuperWeapon(hitpoint, epicenter, _alliance);
        }
	}
}
