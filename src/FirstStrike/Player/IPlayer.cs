using UnityEngine;

using Models;
using AI;
using static AI.Subcommandante;

namespace FirstStrike.Player
{
    /// <summary>
    /// One player per alliance, human or computer, driven through the same calls.
    /// </summary>
    public interface IPlayer
    {

        #region Initialisation

        /// <summary>
        /// Set the alliance the player will take control of.
        /// </summary>
        /// <param name="alliance">Alliance.</param>
        void InitWithAlliance(AllianceModel alliance);

        /// <summary>
        /// Convenience method for player handler initialisation.
        /// </summary>
        void SetUpGameModelHandlers();

        #endregion


        /// <summary>
        /// Stop the decision making process.
        /// </summary>
        void TearDown();

        /// <summary>
        /// Reset the player (including all his weapons.)
        /// </summary>
        void Reset();


        /// <summary>
        /// Perform an action.
        /// </summary>
        void Act();

        /// <summary>
        /// Distinguishes the human player from computer players sharing this interface.
        /// </summary>
        bool IsHuman{ get;}

        AllianceModel Alliance { get;}

        /// <summary>
        /// Decision map entry used by the player's decision making.
        /// </summary>
        DecisionMapEntry DME { get;}

        bool IsWeaponDisplayUnlocked{ get;}

        /// <summary>
        /// Reports the player's current command mode.
        /// </summary>
        CommandMode GetCommandMode();


        /// <summary>
        /// Reports first strike fired from alliance.
        /// </summary>
        /// <param name="alliance">Alliance.</param>
        void ReportFirstStrikeFrom(AllianceModel alliance);

        /// <summary>
        /// Raised when a weapon targets one of this player's nations, before impact.
        /// </summary>
        void ReportAttackWarning(NationModel targetNation, Weapon weapon);

        /// <summary>
        /// Unlocks the weapon display for this player, which sets IsWeaponDisplayUnlocked.
        /// </summary>
        void GlobalUnlockWeaponDisplay();

    }
}
