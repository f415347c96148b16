using System.Collections.Generic;
using System.Linq;
using Models;
using UnityEngine;

namespace AI
{
    /// <summary>
    /// Handles the military orders of its Subcommandante: Attack, Defend, AutoDefend, FirstStrike
    /// and CounterStrike; any other order type reaching Act is reported as a failed act.
    /// </summary>
    public class General : Agent
    {
        // Set after an offensive super weapon use and cleared by the next super weapon update,
        // so a weapon still in flight (bomber, infiltrators) is not sent twice.
        private bool superWeaponAway;

        public General(Agent superior)
        : base(superior)
        {
            Init();
        }

        protected override void Init()
        {
            base.Init();
            acceptedOrders = new List<Order.OrderType>(){Order.OrderType.Attack,
                                                         Order.OrderType.Defend,
                                                         Order.OrderType.AutoDefend,
                                                         Order.OrderType.FirstStrike,
                                                         Order.OrderType.CounterStrike};
            techTree.SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
            superWeaponAway = false;
        }

        public override void TearDown()
        {
            techTree.SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
            acceptedOrders.Clear();
            base.TearDown();
        }

        private Subcommandante Commander
        {
            get { return (Subcommandante)superior; }
        }

        public override void Act()
        {
            currentOrder = orderQueue.GetNextOrder();

            switch (currentOrder.Type)
            {
                case Order.OrderType.Attack: Attack(currentOrder.FocusOn); break;
                case Order.OrderType.Defend: Defend(); break;
                case Order.OrderType.AutoDefend: AutoDefend(currentOrder.nationInNeed, currentOrder.attackingWeapon); break;
                case Order.OrderType.FirstStrike: FirstStrike(currentOrder.FocusOn); break;
                case Order.OrderType.CounterStrike: CounterStrike(currentOrder.FocusOn); break;
                default: OnCurrentActFailed(); break;
            }
        }

        /// <summary>
        /// One rocket from a random active nation that can reach the chosen enemy nation, or, with
        /// AI_USE_SUPERWEAPON_PROBABILITY, the ready super weapon instead. Without a target the
        /// side turns to expansion; without a nation in reach it turns to arming.
        /// </summary>
        private void Attack(AllianceModel focusOn)
        {
            NationModel target = decisionMap.GetEnemyNationToAttack(alliance, focusOn);
            if (target == null)
            {
                _aiSettings.ExpansionCurrent = 1.0f;
                OnCurrentActFailed();
                return;
            }
            if (TryOffensiveSuperWeapon(target)) { return; }

            List<NationModel> nations = alliance.Nations.ToList();
            nations.Shuffle();
            NationModel launcher = nations.FirstOrDefault(n => n.CurrentState == NationState.States.active && n.CheckAttackPossibility(target.Position));
            if (launcher != null && launcher.RequestRocketLaunch(this, target.Position, target))
            {
                decisionMap.ReportDraw(DecisionMap.DrawType.Attack, alliance, target.Alliance);
            }
            else if (launcher == null)
            {
                _aiSettings.ArmCurrent = 1.0f;
                OnCurrentActFailed();
            }
        }

        /// <summary>
        /// Manual defence: a random active nation that sees an enemy rocket or aircraft in reach
        /// intercepts the nearest one.
        /// </summary>
        private void Defend()
        {
            List<NationModel> nations = alliance.Nations.ToList();
            nations.Shuffle();
            NationModel defender = nations.FirstOrDefault(n => n.CurrentState == NationState.States.active && n.CheckForEnemyRocket());
            if (defender == null)
            {
                OnCurrentActFailed();
                return;
            }
            defender.RequestQuickDefend();
            decisionMap.ReportDraw(DecisionMap.DrawType.Defend, alliance);
        }

        /// <summary>
        /// Intercepts the warned weapon from the threatened nation, or else from another active
        /// nation of ours with a cruise missile within interception reach (REACH_CRUISE x
        /// INTERCEPTION_REACH_FACTOR = 42). A weapon with more lives than
        /// AI_AUTO_DEFENSE_SUPERWEAPON_TRIGGER (a super weapon) also raises the dome.
        /// </summary>
        private void AutoDefend(NationModel nationInNeed, Weapon weapon)
        {
            if (weapon == null || weapon.IsFlaggedForInterception)
            {
                OnCurrentActFailed();
                return;
            }
            if (weapon.Health > AISettings.AI_AUTO_DEFENSE_SUPERWEAPON_TRIGGER)
            {
                CheckForDefensiveSuperWeapon();
            }

            NationModel defender = null;
            if (nationInNeed != null && nationInNeed.Alliance == alliance && CanIntercept(nationInNeed))
            {
                defender = nationInNeed;
            }
            else
            {
                float reach = AISettings.REACH_CRUISE * AISettings.INTERCEPTION_REACH_FACTOR;
                Vector3 threat = weapon.transform.position;
                List<NationModel> nations = alliance.Nations.ToList();
                nations.Shuffle();
                defender = nations.FirstOrDefault(n => CanIntercept(n) && (threat - n.Position).magnitude < reach);
            }
            if (defender == null)
            {
                OnCurrentActFailed();
                return;
            }
            defender.RequestInterceptorLaunch(this, weapon);
            decisionMap.ReportDraw(DecisionMap.DrawType.Defend, alliance);
        }

        /// <summary>
        /// Auto-defence for the human's nation: one interceptor from the threatened nation, unless
        /// the weapon is gone or already taken care of.
        /// </summary>
        public void PlayerAutoDefend(NationModel targetNation, Weapon weapon)
        {
            if (targetNation == null || weapon == null || weapon.IsFlaggedForInterception) { return; }
            targetNation.RequestInterceptorLaunch(null, weapon);
        }

        /// <summary>
        /// A salvo from every nation in reach of an enemy nation (of focusOn when given). It
        /// needs AI_STANDARD_FIRST_STRIKE_MIN_ROCKET_COUNT rockets; the ready super weapon may
        /// open it.
        /// </summary>
        private void FirstStrike(AllianceModel focusOn)
        {
            if (DME.NumRocketsTotal < AISettings.AI_STANDARD_FIRST_STRIKE_MIN_ROCKET_COUNT)
            {
                _aiSettings.ArmCurrent = 1.0f;
                OnCurrentActFailed();
                return;
            }
            NationModel epicenter = decisionMap.GetEnemyNationToAttack(alliance, focusOn);
            if (epicenter == null || !CanAnyNationReach(epicenter.Position))
            {
                OnCurrentActFailed();
                return;
            }
            TryOffensiveSuperWeapon(epicenter);
            Commander.RequestFirstStrike(epicenter);
            decisionMap.ReportDraw(DecisionMap.DrawType.FirstStrike, alliance, epicenter.Alliance);
        }

        /// <summary>
        /// Without focusOn this answers a first strike on us (Subcommandante.
        /// firstStrikeAttackingAlliance): it happens with AI_COUNTERSTRIKE_REACTION_PROB. With
        /// focusOn (the bandwagon) it is already decided. Either way the salvo leaves
        /// AI_COUNTERSTRIKE_REACTION_TIME seconds later.
        /// </summary>
        private void CounterStrike(AllianceModel focusOn)
        {
            AllianceModel enemy = focusOn;
            if (enemy == null)
            {
                if (rnd.NextDouble() >= AISettings.AI_COUNTERSTRIKE_REACTION_PROB) { return; }
                enemy = Commander.firstStrikeAttackingAlliance;
            }
            if (enemy == alliance)
            {
                OnCurrentActFailed();
                return;
            }
            if (Shell.Instance != null)
            {
                Shell.Instance.CallDelayed(() => ExecuteCounterStrike(enemy), AISettings.AI_COUNTERSTRIKE_REACTION_TIME);
            }
            else
            {
                ExecuteCounterStrike(enemy);
            }
        }

        private void ExecuteCounterStrike(AllianceModel enemy)
        {
            // The match may have ended or this general been torn down meanwhile.
            if (alliance == null || alliance.Nations.Count == 0) { return; }
            if (enemy != null && enemy.Nations.Count == 0) { return; }
            NationModel epicenter = decisionMap.GetEnemyNationToAttack(alliance, enemy);
            if (epicenter == null || epicenter.Alliance == alliance) { return; }
            Commander.RequestCounterStrike(epicenter);
            decisionMap.ReportDraw(DecisionMap.DrawType.CounterStrike, alliance, epicenter.Alliance);
        }

        /// <summary>
        /// Raises the iron dome over our nations when it is the chosen super weapon and ready.
        /// </summary>
        public void CheckForDefensiveSuperWeapon()
        {
            if (!alliance.IsAI || alliance.SuperWeaponManager == null) { return; }
            if (techTree.ChosenSuperWeapon != SuperWeaponTypes.IRONDOME ||
                techTree.GetSuperWeaponState(SuperWeaponTypes.IRONDOME) != TechTreeSuperWeapon.WeaponStates.CanUse)
            {
                return;
            }
            Commander.RequestDefensiveSuperWeapon(alliance);
            alliance.SuperWeaponManager.ConfirmSuperWeaponUse();
            decisionMap.ReportDraw(DecisionMap.DrawType.IronDomeUse, alliance);
        }

        /// <summary>
        /// With AI_USE_SUPERWEAPON_PROBABILITY, sends the ready offensive super weapon at the
        /// target, confirming the use as the human's menu does.
        /// </summary>
        private bool TryOffensiveSuperWeapon(NationModel target)
        {
            SuperWeaponTypes type = techTree.ChosenSuperWeapon;
            if (superWeaponAway || type == SuperWeaponTypes.NONE || type == SuperWeaponTypes.IRONDOME ||
                alliance.SuperWeaponManager == null ||
                techTree.GetSuperWeaponState(type) != TechTreeSuperWeapon.WeaponStates.CanUse ||
                rnd.NextDouble() >= AISettings.AI_USE_SUPERWEAPON_PROBABILITY)
            {
                return false;
            }
            superWeaponAway = true;
            Commander.RequestSuperWeapon(target.Position, target, alliance);
            alliance.SuperWeaponManager.ConfirmSuperWeaponUse();
            decisionMap.ReportDraw(DrawTypeOf(type), alliance, target.Alliance);
            return true;
        }

        private static bool CanIntercept(NationModel n)
        {
            return n.CurrentState == NationState.States.active && n.HasWeaponOfType(Weapon.WeaponType.Cruise);
        }

        private bool CanAnyNationReach(Vector3 point)
        {
            return alliance.Nations.Any(n => n.CurrentState == NationState.States.active && n.CheckAttackPossibility(point));
        }

        private static DecisionMap.DrawType DrawTypeOf(SuperWeaponTypes type)
        {
            switch (type)
            {
                case SuperWeaponTypes.TSAR: return DecisionMap.DrawType.TSARUse;
                case SuperWeaponTypes.STEALTHBOMBER: return DecisionMap.DrawType.StealthUse;
                case SuperWeaponTypes.COBALT: return DecisionMap.DrawType.CobaltUse;
                case SuperWeaponTypes.INFILTRATORS: return DecisionMap.DrawType.ParatrooperUse;
                case SuperWeaponTypes.SATELLITE: return DecisionMap.DrawType.SateliteUse;
                case SuperWeaponTypes.HYPERSONIC: return DecisionMap.DrawType.HyperSonicUse;
                default: return DecisionMap.DrawType.IronDomeUse;
            }
        }

        private void OnSuperWeaponUpdate(object sender, SuperWeaponUpdateArgs e)
        {
            superWeaponAway = false;
        }
    }
}
