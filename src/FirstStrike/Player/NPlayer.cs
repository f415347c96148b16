/*
 * Shared base for both player kinds: it owns one Subcommandante per player, holds the assigned
 * alliance and the weapon-display flag, and forwards attack warnings, decision data and command
 * mode to the Subcommandante. InitWithAlliance must come before anything that reads Alliance, and
 * Reset clears the alliance so a new one can be assigned.
 */
using System;
using UnityEngine;
using Models;
using AI;
using static Models.UsedAlliances;
using FirstStrike;

namespace FirstStrike.Player {
    public abstract class NPlayer : IPlayer {
        protected AllianceModel _alliance;

        protected AI.Subcommandante ai;
        public abstract bool IsHuman { get; }
        protected bool _isWeaponDisplayUnlocked;

        public NPlayer() {
            ai = new AI.Subcommandante();
        }
        public virtual void InitWithAlliance(AllianceModel alliance) {
            // An alliance can be set only once; calling again without Reset throws, and the
            // Subcommandante is not re-initialized.
            if (_alliance != null) {
                throw new Exception("You are trying to asssign alliance " + alliance.Name + " to NPlayer, but it has already an assigned alliance");
            }
            _alliance = alliance;
            ai.InitWithAlliance(_alliance);
        }
        public virtual void SetUpGameModelHandlers() { }
        public virtual void TearDown() { }
        /// <summary>
        /// Clears only the alliance; the Subcommandante and the weapon-display flag keep their
        /// state.
        /// </summary>
        public virtual void Reset() {
            _alliance = null;
        }
        public virtual void Act() { }
        public virtual void ReportFirstStrikeFrom(AllianceModel alliance) { }

        public virtual void ReportAttackWarning(NationModel targetNation, Weapon weapon)
        {
            ai.ReportAttackWarning(targetNation, weapon);
        }

        public AllianceModel Alliance {
            get { return _alliance; }
        }
        public DecisionMapEntry DME
        {
            get { return ai.DME; }
        }
        public Subcommandante.CommandMode GetCommandMode() { return ai.GetCommandMode(); }

        public void GlobalUnlockWeaponDisplay() {
            _isWeaponDisplayUnlocked = true;
        }
        public bool IsWeaponDisplayUnlocked {
            get {
                return _isWeaponDisplayUnlocked;
            }
        }
    }
}
