using System;
using System.Collections.Generic;

using FirstStrike.Player;
using Models;

namespace AI
{
    /// <summary>
    /// Research levels (0 to 5) of one alliance, what they unlock, and the alliance's super weapons.
    /// MISSILE: 1 IRBM, 2 ICBM, 3 cruise upgrade, 4 IRBM upgrade, 5 ICBM upgrade.
    /// RECON: 1 attack warnings, 2 HUD highlight, 3 target lines, 4 enemy weapon display, 5 no fog.
    /// DEFENSE: rocket capacity 5 + level, auto defence from 2.
    /// LOGISTICS: every time 10% shorter per level, dual cruise build from 3.
    /// Branch values are the digits of the research buttons (ResearchRequest1 to 4).
    /// </summary>
    public class TechTree : GameStatusListener
    {
        public enum Branches
        {
            NOT_SET = 0,
            MISSILE = 1,
            RECON = 2,
            DEFENSE = 3,
            LOGISTICS = 4
        }

        private const int MAX_LEVEL = 5;

        private const int BASE_ROCKET_CAPACITY = 5;
        private const float TIME_TO_BUILD_CRUISE = 10f;
        private const float TIME_TO_BUILD_IRBM = 15f;
        private const float TIME_TO_BUILD_ICBM = 20f;
        private const float TIME_TO_DESTROY = 10f;
        private const float TIME_TO_AQUIRE = 10f;
        private const float TIME_TO_RESEARCH = 20f;
        private const float TIME_SCALE_IN_MENU = 0.5f;
        private const float SPEEDUP_PER_LEVEL = 0.1f;

        // Index order of GetBranchEnumByInt and of the start levels.
        private static readonly Branches[] researchBranches = { Branches.MISSILE, Branches.RECON, Branches.DEFENSE, Branches.LOGISTICS };

        public event EventHandler<TechTreeUpdateArgs> TechTreeUpdateEvent;
        public event EventHandler<SuperWeaponUpdateArgs> SuperWeaponUpdateEvent;

        private readonly AllianceModel alliance;
        private Dictionary<Branches, int> levels;
        // Researches running per branch, so IsFull counts levels already on the way.
        private Dictionary<Branches, int> locks;

        public TechTree(AllianceModel alliance)
        {
            this.alliance = alliance;
            Reset();
        }

        public void SetUpGameModelHandlers()
        {
            SetupGameStatusListener(alliance.GetGameModel());
        }

        public void TearDownGameModelHandlers()
        {
            if (gm != null)
            {
                TearDownGameStatusListener();
            }
        }

        public void Reset()
        {
            levels = new Dictionary<Branches, int>();
            locks = new Dictionary<Branches, int>();
            foreach (Branches branch in researchBranches)
            {
                levels[branch] = 0;
                locks[branch] = 0;
            }
            SuperWeapons = new Dictionary<SuperWeaponTypes, TechTreeSuperWeapon>();
            ChosenSuperWeapon = SuperWeaponTypes.NONE;
        }

        /// <summary>
        /// The alliance's two super weapons become researchable when the match starts: the human's
        /// are the ones chosen in PlayerSelection, a computer alliance draws two at random.
        /// </summary>
        protected override void HandleGameStateStarted()
        {
            foreach (SuperWeaponTypes type in PickSuperWeapons())
            {
                if (type != SuperWeaponTypes.NONE && !SuperWeapons.ContainsKey(type))
                {
                    SuperWeapons[type] = new TechTreeSuperWeapon(type);
                    SetSuperWeaponState(type, TechTreeSuperWeapon.WeaponStates.CanResearch);
                }
            }
        }

        private SuperWeaponTypes[] PickSuperWeapons()
        {
            if (IsHumanAlliance)
            {
                return PlayerSelection.Instance.ChosenWeapons;
            }
            int count = Enum.GetValues(typeof(SuperWeaponTypes)).Length;
            int first = UnityEngine.Random.Range(1, count);
            int second = UnityEngine.Random.Range(1, count - 1);
            if (second >= first)
            {
                second++;
            }
            return new SuperWeaponTypes[] { (SuperWeaponTypes)first, (SuperWeaponTypes)second };
        }

        public AllianceModel GetAlliance()
        {
            return alliance;
        }

        private bool IsHumanAlliance
        {
            get { return alliance.GetPlayer() != null && alliance.IsHuman; }
        }

        #region levels
        public static Branches GetBranchEnumByInt(int index)
        {
            return index >= 0 && index < researchBranches.Length ? researchBranches[index] : Branches.NOT_SET;
        }

        public int GetLevel(Branches branch)
        {
            int level;
            return levels.TryGetValue(branch, out level) ? level : 0;
        }

        public void LockBranch(Branches branch)
        {
            if (locks.ContainsKey(branch))
            {
                locks[branch]++;
            }
        }

        public void ReleaseBranch(Branches branch)
        {
            if (locks.ContainsKey(branch) && locks[branch] > 0)
            {
                locks[branch]--;
            }
        }

        /// <summary>
        /// A finished research releases its lock and raises the branch one level, up to MAX_LEVEL.
        /// </summary>
        public void UpdateResearch(Branches branch)
        {
            ReleaseBranch(branch);
            RaiseLevel(branch);
        }

        /// <summary>
        /// Raises each branch to its start level (index order as GetBranchEnumByInt), one level at
        /// a time so every step's update is raised. Levels are never lowered; null does nothing.
        /// </summary>
        public void FastForwardLevelsTo(int[] startLevels)
        {
            if (startLevels == null)
            {
                return;
            }
            for (int i = 0; i < startLevels.Length && i < researchBranches.Length; i++)
            {
                while (GetLevel(researchBranches[i]) < Math.Min(startLevels[i], MAX_LEVEL))
                {
                    RaiseLevel(researchBranches[i]);
                }
            }
        }

        /// <summary>
        /// True when every branch is at MAX_LEVEL, counting researches under way, and no super
        /// weapon is left waiting for its research.
        /// </summary>
        public bool IsFull
        {
            get
            {
                foreach (Branches branch in researchBranches)
                {
                    if (levels[branch] + locks[branch] < MAX_LEVEL)
                    {
                        return false;
                    }
                }
                if (ChosenSuperWeapon != SuperWeaponTypes.NONE
                    || (alliance.SuperWeaponManager != null && alliance.SuperWeaponManager.AssignedType != SuperWeaponTypes.NONE))
                {
                    return true;
                }
                foreach (TechTreeSuperWeapon superWeapon in SuperWeapons.Values)
                {
                    if (superWeapon.State == TechTreeSuperWeapon.WeaponStates.CanResearch)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        private void RaiseLevel(Branches branch)
        {
            if (!levels.ContainsKey(branch) || levels[branch] >= MAX_LEVEL)
            {
                return;
            }
            int level = ++levels[branch];
            switch (branch)
            {
                case Branches.MISSILE:
                    RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.RefreshWeaponBarDisplay);
                    break;
                case Branches.DEFENSE:
                    RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.RecalculateMaxHealth);
                    RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.RecalculateWeaponBarCapacity);
                    break;
                case Branches.RECON:
                    if (level == 2)
                    {
                        RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.HUDHighlightAvailable);
                    }
                    // Seeing the enemy's weapons and the end of the fog only concern the human.
                    else if (level == 4 && IsHumanAlliance)
                    {
                        RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.GlobalUnlockWeaponDisplay);
                    }
                    else if (level == 5 && IsHumanAlliance)
                    {
                        RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes.FogOfWarEnd);
                    }
                    break;
            }
        }

        private void RaiseTechTreeUpdate(TechTreeUpdateArgs.UpdateTypes type)
        {
            if (TechTreeUpdateEvent != null)
            {
                TechTreeUpdateEvent(this, new TechTreeUpdateArgs { Type = type });
            }
        }
        #endregion

        #region level effects
        public int MaxHealth
        {
            get { return AISettings.MAX_HEALTH; }
        }

        public int MaxRocketCapacity
        {
            get { return BASE_ROCKET_CAPACITY + GetLevel(Branches.DEFENSE); }
        }

        public bool Irbmunlock { get { return GetLevel(Branches.MISSILE) >= 1; } }

        public bool Icbmunlock { get { return GetLevel(Branches.MISSILE) >= 2; } }

        public bool Cruiseupgrade { get { return GetLevel(Branches.MISSILE) >= 3; } }

        public bool Irbmupgrade { get { return GetLevel(Branches.MISSILE) >= 4; } }

        public bool Icbmupgrade { get { return GetLevel(Branches.MISSILE) >= 5; } }

        public bool AttackWarningsEnabled { get { return GetLevel(Branches.RECON) >= 1; } }

        public bool Drawtargetlines { get { return GetLevel(Branches.RECON) >= 3; } }

        public bool AutoDefenseEnabled { get { return GetLevel(Branches.DEFENSE) >= 2; } }

        public bool Dualcruisebuild { get { return GetLevel(Branches.LOGISTICS) >= 3; } }

        public bool GetWeaponUpgrade(Weapon.WeaponType weaponType)
        {
            switch (weaponType)
            {
                case Weapon.WeaponType.Cruise: return Cruiseupgrade;
                case Weapon.WeaponType.IRBM: return Irbmupgrade;
                case Weapon.WeaponType.ICBM: return Icbmupgrade;
                default: return false;
            }
        }

        private float TimeFactor
        {
            get { return 1f - SPEEDUP_PER_LEVEL * GetLevel(Branches.LOGISTICS); }
        }

        public float GetTimeToBuildRocket(Weapon.WeaponType weaponType)
        {
            float time = TIME_TO_BUILD_CRUISE;
            if (weaponType == Weapon.WeaponType.IRBM)
            {
                time = TIME_TO_BUILD_IRBM;
            }
            else if (weaponType == Weapon.WeaponType.ICBM)
            {
                time = TIME_TO_BUILD_ICBM;
            }
            return time * TimeFactor;
        }

        public float TimeToDestroy { get { return TIME_TO_DESTROY * TimeFactor; } }

        public float TimeToAquire { get { return TIME_TO_AQUIRE * TimeFactor; } }

        public float TimeToResearch { get { return TIME_TO_RESEARCH * TimeFactor; } }

        /// <summary>
        /// Time scale while the radial menu is open: 0.5 at level 0 down to 0.25 at level 5.
        /// </summary>
        public float TimeScaleInMenu { get { return TIME_SCALE_IN_MENU * TimeFactor; } }
        #endregion

        #region super weapons
        /// <summary>
        /// The researched super weapon; NONE until one is researched.
        /// </summary>
        public SuperWeaponTypes ChosenSuperWeapon { get; private set; }

        public Dictionary<SuperWeaponTypes, TechTreeSuperWeapon> SuperWeapons { get; private set; }

        /// <summary>
        /// Idle for a type the alliance does not have.
        /// </summary>
        public TechTreeSuperWeapon.WeaponStates GetSuperWeaponState(SuperWeaponTypes type)
        {
            TechTreeSuperWeapon superWeapon;
            return SuperWeapons.TryGetValue(type, out superWeapon) ? superWeapon.State : TechTreeSuperWeapon.WeaponStates.Idle;
        }

        /// <summary>
        /// Raises SuperWeaponUpdateEvent with the weapon's current state, without changing it.
        /// </summary>
        public void TriggerSuperWeaponStateChange(TechTreeSuperWeapon superWeapon)
        {
            if (SuperWeaponUpdateEvent != null)
            {
                SuperWeaponUpdateArgs args = new SuperWeaponUpdateArgs();
                args.WeaponType = superWeapon.Type;
                args.WeaponState = superWeapon.State;
                SuperWeaponUpdateEvent(this, args);
            }
        }

        /// <summary>
        /// The researched weapon becomes the chosen one and can be built; the other one can no
        /// longer be researched and goes back to Idle (raised first, so the last event is the
        /// chosen weapon's).
        /// </summary>
        public void OnResearchedSuperWeapon(SuperWeaponTypes type)
        {
            ChosenSuperWeapon = type;
            foreach (TechTreeSuperWeapon other in new List<TechTreeSuperWeapon>(SuperWeapons.Values))
            {
                if (other.Type != type && other.State != TechTreeSuperWeapon.WeaponStates.Idle)
                {
                    SetSuperWeaponState(other.Type, TechTreeSuperWeapon.WeaponStates.Idle);
                }
            }
            SetSuperWeaponState(type, TechTreeSuperWeapon.WeaponStates.CanBuild);
        }

        public void OnBuiltSuperWeapon(SuperWeaponTypes type)
        {
            SetSuperWeaponState(type, TechTreeSuperWeapon.WeaponStates.CanUse);
        }

        /// <summary>
        /// A used weapon has to be built again.
        /// </summary>
        public void OnUsedSuperWeapon(SuperWeaponTypes type)
        {
            SetSuperWeaponState(type, TechTreeSuperWeapon.WeaponStates.CanBuild);
        }

        private void SetSuperWeaponState(SuperWeaponTypes type, TechTreeSuperWeapon.WeaponStates state)
        {
            TechTreeSuperWeapon superWeapon;
            if (SuperWeapons.TryGetValue(type, out superWeapon))
            {
                superWeapon.State = state;
                TriggerSuperWeaponStateChange(superWeapon);
            }
        }
        #endregion
    }
}
