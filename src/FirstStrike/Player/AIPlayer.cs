/*
 * Computer-controlled player that hands its turn, setup, teardown and first-strike reports to the
 * Subcommandante created by NPlayer, after running the base step where there is one. IsHuman is
 * false, which lets callers tell it apart from HumanPlayer.
 */
using UnityEngine;
using Models;
using AI;
using static Models.UsedAlliances;

namespace FirstStrike.Player {
    public class AIPlayer: NPlayer {

        public AIPlayer ()
        {
        }

        public override void InitWithAlliance (AllianceModel alliance)
        {
            base.InitWithAlliance(alliance);
        }

        public override void SetUpGameModelHandlers ()
        {
            base.SetUpGameModelHandlers();
            ai.SetUpGameModelHandlers();
        }

        public override void TearDown ()
        {
            base.TearDown();
            ai.TearDown();
        }

        public override void Act ()
        {
            ai.Act();
        }

        public override void ReportFirstStrikeFrom (AllianceModel alliance)
        {
            ai.ReportFirstStrikeFrom (alliance);
        }

        public override bool IsHuman
        {
            get { return false; }
        }
    }
}
