/*
 * Runs one alliance's AI turn by turn. Act first lets CheckModeChange switch modes based on how
 * many nations the alliance holds. It then runs the current mode's behaviour, which usually rolls
 * a random number against weights from _aiSettings and hands the resulting order to the defense,
 * interior or research minister or the general, all created in Init. The expected lifecycle is
 * InitWithAlliance, then SetUpGameModelHandlers, with TearDown undoing both. Strikes leave through
 * RequestFirstStrike, which launches from every capable nation and broadcasts on a static event
 * that all instances share, so other AIs may join in. Incoming threats arrive through
 * ReportFirstStrikeFrom and ReportAttackWarning.
 */
using UnityEngine;
using System;
using System.Linq;
using Models;

namespace AI
{
    /// <summary>
    /// Implements IMenuSwitcherRelaySender through MenuSwitcherRelayEvent, which RequestFirstStrike
    /// raises to ask for an alert; the instance registers itself with the relay in
    /// SetUpGameModelHandlers.
    /// </summary>
    public class Subcommandante : Agent, IMenuSwitcherRelaySender
    {
        /////////////////////////////////////// FIELDS ////////////////////////////////////
        public int index;
        /// <summary>
        /// CheckModeChange only moves Standard or TitForTat into Surrender or Crazy; every other
        /// change comes from the game model's global mode events, Reset, or TitForTat falling back
        /// to Standard.
        /// </summary>
        public enum CommandMode
        {
            StandByAtBeginning, TowardsTrueEnding, Standard, TitForTat, Crazy, Surrender
        }
        private CommandMode _commandMode;
        private DefenseMinister defenseMinister;
        private InteriorMinister interiorMinister;
        private ResearchMinister researchMinister;
        private General general;

        /// <summary>
        /// Set by ReportFirstStrikeFrom before the counter strike order is handed to the general.
        /// </summary>
        public AllianceModel firstStrikeAttackingAlliance;
        /// <summary>
        /// Latched true once the alliance's scaled nation share passes the upper crazy trigger;
        /// only after that can dropping below the lower trigger switch to Crazy.
        /// </summary>
        private bool isWorldLeader;
        /// <summary>
        /// The same latch for surrender, but on the raw nation count.
        /// </summary>
        private bool wasBig;
        public SuperWeaponBaseBuilder superWeaponBaseBuilder;

        //////////////////////////////////// Initializers ////////////////////////////////
        public Subcommandante()
            : base(null)
        {
            // Starting mode; CheckModeChange never leaves it, so it ends only through a global
            // mode event.
            _commandMode = CommandMode.StandByAtBeginning;
        }
        public void InitWithAlliance(AllianceModel alliance)
        {
            this.alliance = alliance;
            // Init needs alliance set first, because it registers that alliance with the decision
            // map.
            Init();
        }
        protected override void Init()
        {
            base.Init();
            // Registration returns this alliance's entry, kept in _dme and read later through DME.
            _dme = decisionMap.RegisterAI(alliance);
            isWorldLeader = false;
            wasBig = false;
            BuildOrderChain();

            // Looked up by object name each time Init runs; both super weapon requests forward to
            // it.
            superWeaponBaseBuilder = GameObject.Find("SuperWeaponBaseBuilder").GetComponent<SuperWeaponBaseBuilder>();
            // The event is static, so every initialized instance joins one shared subscriber list
            // and hears strikes raised by any other instance.
            JumpOnFirstStrikeBandwagonEvent += new EventHandler<JumpOnFirstStrikeBandwagonArgs>(HandleJumpOnFirstStrikeBandwagonEvent);
        }
        /// <summary>
        /// subscribe to the game model's command mode events and the menu switcher relay
        /// </summary>
        public void SetUpGameModelHandlers()
        {
            // Must run after InitWithAlliance, because the game model is fetched from the
            // alliance.
            this.game = alliance.GetGameModel();
            game.GlobalStandardCommandModeEvent += new EventHandler(HandleGlobalStandardCommandModeEvent);
            game.GlobalTowardsTrueEndingCommandModeEvent += new EventHandler(HandleGlobalTowardsTrueEndingCommandModeEvent);
            game.GetMenuSwitcherRelay().RegisterSender(this);
        }
        public override void TearDown()
        {
            // Game model handlers are unhooked only for AI alliances; TearDownGameModelHandlers
            // relies on game, which only SetUpGameModelHandlers assigns.
            if (alliance.IsAI)
            {
                TearDownGameModelHandlers();
            }
            // Runs before alliance is cleared, since the map is cleaned by alliance.
            decisionMap.CleanAIFromMap(alliance);
            isWorldLeader = false;
            wasBig = false;
            DestroyOrderChain();
            superWeaponBaseBuilder = null;
            alliance = null;
            // A freshly created delegate still removes the earlier subscription, because delegates
            // compare equal by target and method.
            JumpOnFirstStrikeBandwagonEvent -= new EventHandler<JumpOnFirstStrikeBandwagonArgs>(HandleJumpOnFirstStrikeBandwagonEvent);
            base.TearDown();
        }
        private void TearDownGameModelHandlers()
        {
            game.GetMenuSwitcherRelay().UnregisterSender(this);
            game.GlobalStandardCommandModeEvent -= new EventHandler(HandleGlobalStandardCommandModeEvent);
            game.GlobalTowardsTrueEndingCommandModeEvent -= new EventHandler(HandleGlobalTowardsTrueEndingCommandModeEvent);
            game = null;
        }


        //////////////////////////////////// Event Methods ////////////////////////////////
        public event EventHandler<MenuSwitcherRelayArgs> MenuSwitcherRelayEvent;
        private static event EventHandler<JumpOnFirstStrikeBandwagonArgs> JumpOnFirstStrikeBandwagonEvent;

        #region EventHandlers and Invokers

        ///////////// COMING FROM GAME MODEL ////////////
        private void HandleGlobalStandardCommandModeEvent(object sender, EventArgs e)
        {
            // Global mode events override whatever mode this instance is in, including Crazy and
            // Surrender.
            _commandMode = CommandMode.Standard;
        }
        private void HandleGlobalTowardsTrueEndingCommandModeEvent(object sender, EventArgs e)
        {
            _commandMode = CommandMode.TowardsTrueEnding;
        }
        private void HandleJumpOnFirstStrikeBandwagonEvent(object sender, JumpOnFirstStrikeBandwagonArgs e)
        {
            // Human alliances, the striker and its victim never join in.
            if (!alliance.IsAI || e.AttackingAlliance == alliance || e.AttackedAlliance == alliance) { return; }
            
            // If this alliance's current target already belongs to the victim, it counter strikes
            // the victim at once.
            NationModel epicenter = decisionMap.GetEnemyNationToAttack(alliance);
            if ((epicenter != null) && (epicenter.Alliance == e.AttackedAlliance))
            {
                Order order = new Order(Order.OrderType.CounterStrike, Order.OrderPrio.High);
                order.FocusOn = e.AttackedAlliance;
                general.SetOrder(order);
                general.Act();
                return;
            }

            // An alliance whose current target is someone else does nothing; only alliances
            // without a target may join, and only with the bandwagon probability.
            if (epicenter == null)
            {
                if (rnd.NextDouble() < AISettings.AI_JUMP_ON_FIRST_STRIKE_BANDWAGON_PROBABILTIY)
                {
                    Order order = new Order(Order.OrderType.CounterStrike, Order.OrderPrio.High);
                    // The rolls are independent: about 33% focus the attacker, about 44% (0.667 ×
                    // 0.666) the victim, and about 22% fall through to a fresh target lookup.
                    if (rnd.NextDouble() < 0.333333f)
                    { order.FocusOn = e.AttackingAlliance; }
                    else if (rnd.NextDouble() < 0.666666f)
                    { order.FocusOn = e.AttackedAlliance; }
                    else
                    {
                        // If this lookup still returns null, the order goes out without a FocusOn.
                        epicenter = decisionMap.GetEnemyNationToAttack(alliance);
                        if (epicenter != null)
                        {
                            order.FocusOn = epicenter.Alliance;
                        }
                    }
                    general.SetOrder(order);
                    general.Act();
                }
            }
        }
        #endregion
        /////////////////////////////////// Logic Methods /////////////////////////////////
        public void Reset()
        {
            _commandMode = CommandMode.StandByAtBeginning;
            isWorldLeader = false;
            wasBig = false;
        }

        ///////////////////////////////// Build Order Chain ///////////////////////////////
        private void BuildOrderChain()
        {
            // All four are created with this instance and torn down together in DestroyOrderChain.
            defenseMinister = new DefenseMinister(this);
            general = new General(this);
            interiorMinister = new InteriorMinister(this);
            researchMinister = new ResearchMinister(this);
        }
        private void DestroyOrderChain()
        {
            defenseMinister.TearDown();
            general.TearDown();
            interiorMinister.TearDown();
            researchMinister.TearDown();
        }
        public void Act()
        {
            // Mode checks come first, so a switch to Surrender or Crazy is acted on in this same
            // call.
            CheckModeChange();

            switch (_commandMode)
            {
                case CommandMode.StandByAtBeginning: ActStandByAtBeginning(); break;
                case CommandMode.TowardsTrueEnding: ActTowardsTrueEnding(); break;
                case CommandMode.Standard: ActStandard(); break;
                case CommandMode.TitForTat: ActTitForTat(); break;
                case CommandMode.Crazy: ActCrazy(); break;
                case CommandMode.Surrender: ActSurrender(); break;
                default: break;
            }
            _aiSettings.Recalculate();
        }

        ////////////////////////////////// Custom Behaviour ///////////////////////////////
        private void ActStandByAtBeginning()
        {
            // Fixed split of one roll in [0,1): below 0.4 idles, the next 0.3 researches, the last
            // 0.3 expands; e.g. 0.55 minus 0.4 gives 0.15, which is below 0.3, so research.
            double needed = rnd.NextDouble();

            if (needed < 0.4f){return;}
            needed -= 0.4f;

            if (needed < 0.3f)
            {
                researchMinister.SetOrder(new Order(Order.OrderType.Research, Order.OrderPrio.Default));
                researchMinister.Act();
                return;
            }
            needed -= 0.3f;

            if (needed < 0.3f)
            {
                interiorMinister.SetOrder(new Order(Order.OrderType.Expand, Order.OrderPrio.Default));
                interiorMinister.Act();
                return;
            }
        }

        private void ActTowardsTrueEnding()
        {

            // Disarms when the player holds no rockets, or when this alliance has more rockets per
            // nation than the player; e.g. 12 rockets over 4 nations (3) against 10 over 5 (2)
            // disarms. Otherwise the turn does nothing.
            DecisionMapEntry playerDME = game.GetPlayerAlliance().DME;
            bool makePeace = false;
            if (playerDME.NumRocketsTotal == 0)
            {
                makePeace = true;
            }
            else
            {
                float MyRocketRatio = ((float)DME.NumRocketsTotal / (float)DME.NumNations);
                float PlayerRocketRatio = ((float)playerDME.NumRocketsTotal / (float)playerDME.NumNations);
                Debug.Log(MyRocketRatio + " > " + PlayerRocketRatio);
                if (MyRocketRatio > PlayerRocketRatio)
                {
                    makePeace = true;
                }
            }
            Debug.Log(alliance.Name + " -> disarm");
            if (makePeace)
            {
                defenseMinister.SetOrder(new Order(Order.OrderType.Disarm, Order.OrderPrio.Default));
                defenseMinister.Act();
                return;
            }
        }

        private void ActStandard()
        {
            // A spontaneous first strike replaces the whole turn.
            if (DecideOnSpontaneousFirstStrike()) { return; }

            // One roll walks through cumulative bands of the normalized weights in the order
            // attack, arm, expand, research, disarm; with Attack 0.2 and Arm 0.3, a roll of 0.35
            // drops to 0.15 after the attack band and lands in arm. A roll beyond the summed
            // weights gives no order.
            double needed = rnd.NextDouble();

            if (needed < _aiSettings.AttackNormalized)
            {
                general.SetOrder(new Order(Order.OrderType.Attack, Order.OrderPrio.Default));
                general.Act();
                return;
            }
            needed -= _aiSettings.AttackNormalized;


            if (needed < _aiSettings.ArmNormalized)
            {
                defenseMinister.SetOrder(new Order(Order.OrderType.Arm, Order.OrderPrio.Default));
                defenseMinister.Act();
                return;
            }
            needed -= _aiSettings.ArmNormalized;


            if (needed < _aiSettings.ExpansionNormalized)
            {
                interiorMinister.SetOrder(new Order(Order.OrderType.Expand, Order.OrderPrio.Default));
                interiorMinister.Act();
                return;
            }
            needed -= _aiSettings.ExpansionNormalized;

            if (needed < _aiSettings.ResearchNormalized)
            {
                researchMinister.SetOrder(new Order(Order.OrderType.Research, Order.OrderPrio.Default));
                researchMinister.Act();
                return;
            }
            needed -= _aiSettings.ResearchNormalized;

            if (needed < _aiSettings.DisarmNormalized)
            {
                defenseMinister.SetOrder(new Order(Order.OrderType.Disarm, Order.OrderPrio.Default));
                defenseMinister.Act();
                return;
            }
        }

        private void ActTitForTat()
        {
            // A spontaneous first strike also ends tit-for-tat.
            if (DecideOnSpontaneousFirstStrike()) { _commandMode = CommandMode.Standard; return; }
            // Retaliation lasts while the decision map reports a positive accumulated stack; with
            // no entry or an empty stack, the mode drops to Standard and plays a standard turn
            // right away.
            TitForTat hit = decisionMap.GetTitForTatEntries(alliance);
            if (hit != null)
            {
                if (hit.CummulatedStack > 0)
                {
                    Order order = new Order(Order.OrderType.Attack, Order.OrderPrio.High);
                    // About two thirds of retaliations target the alliance the entry ranks most
                    // evil, the rest a random alliance from it.
                    if (rnd.NextDouble() < 0.6666f)
                    {
                        order.FocusOn = hit.GetMostEvilAlliance();
                    }
                    else
                    {
                        order.FocusOn = hit.GetRandomAlliance();
                    }
                    general.SetOrder(order);
                    general.Act();
                }
                else { _commandMode = CommandMode.Standard; ActStandard(); }
            }
            else { _commandMode = CommandMode.Standard; ActStandard(); }
        }

        private void ActCrazy()
        {
            // Each Crazy turn either fires a first strike or sets all five current weights to
            // fresh random values and then plays a standard turn with them, which may itself add a
            // spontaneous first strike.
            if (rnd.NextDouble() < AISettings.AI_CRAZY_PROBABILITY_FIRSTSTRIKE)
            {
                general.SetOrder(new Order(Order.OrderType.FirstStrike, Order.OrderPrio.High));
                general.Act();
                return;
            }
            _aiSettings.ArmCurrent = (float)rnd.NextDouble();
            _aiSettings.AttackCurrent = (float)rnd.NextDouble();
            _aiSettings.DisarmCurrent = (float)rnd.NextDouble();
            _aiSettings.ExpansionCurrent = (float)rnd.NextDouble();
            _aiSettings.ResearchCurrent = (float)rnd.NextDouble();
            _aiSettings.Recalculate();
            ActStandard();
        }

        private void ActSurrender()
        {
            // Runs on every Act while in Surrender, since CheckModeChange never leaves that mode.
            SurrenderNow();
        }

        ////////////////////////////// MODE ENTERING LOGIC //////////////////////////////
        private void CheckModeChange()
        {
            switch (_commandMode)
            {
                case CommandMode.StandByAtBeginning: break;
                case CommandMode.TowardsTrueEnding: break;
                case CommandMode.Standard:
                    // Surrender is checked before Crazy, so an alliance meeting both conditions
                    // surrenders.
                    if (CheckForSurrender()) { break; }
                    if (CheckForCrazy()) { break; }
                    CheckEnterTFT();
                    break;
                case CommandMode.TitForTat:
                    if (CheckForSurrender()) { break; }
                    if (CheckForCrazy()) { break; }
                    break;
                case CommandMode.Crazy: break;
                case CommandMode.Surrender: break;
            }
        }

        /// <summary>
        /// Check the random chance of entering TfT and set mode if necessary
        /// </summary>
        private bool CheckEnterTFT()
        {
            return false;
        }
        private bool CheckForCrazy()
        {
            // The nation count is divided by 112.0f over the number of alliances; with 4 alliances
            // the divisor is 28, so 42 nations give 1.5. Crossing the upper trigger only sets the
            // latch and returns false, and a later drop below the lower trigger enters Crazy.
            if (!(isWorldLeader) && DME.Alliance.Nations.Count / (112.0f / game.GetAlliancesList().Count) > AISettings.CRAZY_UPPER_TRIGGER)
            {
                isWorldLeader = true;
            }
            else if (isWorldLeader && DME.Alliance.Nations.Count / (112.0f / game.GetAlliancesList().Count) < AISettings.CRAZY_LOWER_TRIGGER)
            {
                this._commandMode = CommandMode.Crazy;
                return true;
            }

            return false;
        }
        private bool CheckForSurrender()
        {
            // A two-step latch on the raw count: reaching the upper trigger marks the alliance as
            // once big, and only after that can shrinking to the lower trigger or below make it
            // surrender.
            if (!(wasBig) && DME.Alliance.Nations.Count >= AISettings.AI_SURRENDER_UPPER_TRIGGER)
            {
                wasBig = true;
            }
            else if (wasBig && DME.Alliance.Nations.Count <= AISettings.AI_SURRENDER_LOWER_TRIGGER)
            {
                this._commandMode = CommandMode.Surrender;
                return true;
            }

            return false;
        }




        /////////////////////////////////// ACTION METHODS ////////////////////////////////
        private void RequestDefence()
        {
            general.SetOrder(new Order(Order.OrderType.Defend, Order.OrderPrio.High));
            general.Act();
        }

        private void RequestAutoDefence(NationModel nation, Weapon weapon)
        {
            Order order = new Order(Order.OrderType.AutoDefend, Order.OrderPrio.High);

            order.nationInNeed = nation;
            order.attackingWeapon = weapon;
            general.SetOrder(order);
            general.Act();
        }


        /// <summary>
        /// Every active nation of this alliance that can reach the hit point launches one rocket,
        /// so hits counts launches rather than impacts.
        /// </summary>
        public void RequestFirstStrike(Vector3 hitpoint, NationModel epicenter, bool isCounterStrike = false)
        {

            LookUpTextureColor lutc = GameObject.FindGameObjectWithTag("cdg").GetComponent<LookUpTextureColor>();
            int hits = 0;
            foreach (NationModel attacker in this.DME.Alliance.Nations)
            {
                if (attacker.CheckAttackPossibility(hitpoint) && attacker.CurrentState == NationState.States.active)
                {
                    // A temporary object finds each missile's target: it faces the world origin
                    // from the hit point, shifts sideways by a random offset between -10 and 5 on
                    // both local axes, faces the origin again, and its position becomes the
                    // target.
                    GameObject recentralizer = new GameObject();
                    recentralizer.name = "firststrikeball";
                    recentralizer.transform.position = hitpoint;
                    recentralizer.transform.LookAt(Vector3.zero);
                    recentralizer.transform.Translate(
                        (15f * UnityEngine.Random.value) - 10f,
                        (15f * UnityEngine.Random.value) - 10f,
                        0f
                    );
                    recentralizer.transform.LookAt(Vector3.zero);
                    Vector3 missileTarget = recentralizer.transform.position;
                    // Stepping one unit back, away from the origin, gives the point whose colour
                    // lookup picks the start nation; the hit nation is used when the lookup finds
                    // none.
                    recentralizer.transform.Translate(new Vector3(0, 0, -1));


                    NationModel startEpicenter = lutc.MakeRocketColorCast(recentralizer.transform.position);
                    if (startEpicenter == null)
                    {
                        startEpicenter = epicenter;
                    }
                    // Human launches pass no commander; AI launches pass this instance.
                    attacker.RequestRocketLaunch(alliance.IsHuman ? null : this, missileTarget, startEpicenter);
                    hits++;
                    GameObject.Destroy(recentralizer);
                }
            }
            if (alliance.IsHuman)
            {
                DME.RecalculateRealtimeRocketArsenalOnFirstStrikePlayer(hits);
            }

            // The alert goes out only when more than one rocket launched and someone listens on
            // the relay.
            if (hits > 1 && MenuSwitcherRelayEvent != null)
            {
                MenuSwitcherRelayArgs args = new MenuSwitcherRelayArgs();
                args.Type = MenuSwitcherRelayArgs.RelayTypes.RequestAlert;
                String attackingAllianceLocalizedName = alliance.LocName;
                args.Alert = new FirstStrike.Alerts.FirstStrikeAlert(attackingAllianceLocalizedName);
                MenuSwitcherRelayEvent(this, args);
            }

            // Nothing is reported when no rocket launched or there is no epicenter. Counter
            // strikes skip both the victim report and the bandwagon broadcast, so a retaliation
            // does not set off further retaliations.
            if (epicenter != null && hits > 0)
            {
                // whoever got hit considers the attacker an enemy
                if (epicenter.Alliance != null && !(isCounterStrike))
                {
                    epicenter.Alliance.ReportFirstStrikeFrom(alliance);
                }

                // inform other alliances that they should maybe strike back somewhere
                if (!isCounterStrike && JumpOnFirstStrikeBandwagonEvent != null)
                {
                    JumpOnFirstStrikeBandwagonArgs args = new JumpOnFirstStrikeBandwagonArgs();
                    args.AttackingAlliance = alliance;
                    args.AttackedAlliance = epicenter.Alliance;
                    JumpOnFirstStrikeBandwagonEvent(this, args);
                }
            }
        }

        //wrapper for easier event handling
        public void RequestFirstStrike(NationModel epicenter)
        {
            RequestFirstStrike(epicenter.Position, epicenter);
        }

        //wrapper for easier event handling including dedicated counterstrike handling
        public void RequestCounterStrike(NationModel epicenter)
        {
            RequestFirstStrike(epicenter.Position, epicenter, true);
        }

        public void RequestSuperWeapon(Vector3 hitpoint, NationModel epicenter, AllianceModel alliance)
        {
            // Both super weapon requests go straight to the builder found in Init, so Init must
            // have run.
            superWeaponBaseBuilder.RequestSuperWeapon(hitpoint, epicenter, alliance);
        }

        public void RequestDefensiveSuperWeapon(AllianceModel alliance)
        {
            superWeaponBaseBuilder.RequestDefensiveSuperWeapon(alliance);
        }

        public void ReportFirstStrikeFrom(AllianceModel attackingAlliance)
        {
            // The defensive super weapon check happens before the counter strike order.
            general.CheckForDefensiveSuperWeapon();
            firstStrikeAttackingAlliance = attackingAlliance;
            general.SetOrder(new Order(Order.OrderType.CounterStrike, Order.OrderPrio.High));
            general.Act();
        }

        bool tutorialisdone;
        public void ReportAttackWarning(Models.NationModel targetNation, Weapon weapon)
        {
            // The tutorial pages appear at most once per instance and only for a human alliance;
            // AI instances just set the flag.
            if (!tutorialisdone)
            {
                if (alliance.IsHuman)
                {
                    Tutorial.Instance.ShowTutorial(new int[] { 8, 9 }, true);
                    tutorialisdone = true;
                }
                else
                {
                    tutorialisdone = true;
                }
            }
            if (techTree.AttackWarningsEnabled)
            {
                targetNation.ReceiveAttackWarning(weapon);
            }

            if(alliance.IsHuman){
                // Auto defence needs the tech, an active target nation and at least one cruise
                // weapon there. Humans go through the general's player path, AI through an
                // AutoDefend order, and an AI without it may still request a manual defence by
                // chance.
                if (techTree.AutoDefenseEnabled && targetNation.CurrentState == Models.NationState.States.active && targetNation.Arsenal.NumWeaponsOfType(Weapon.WeaponType.Cruise) > 0)
                {
                    general.PlayerAutoDefend(targetNation, weapon);
                }
            }
            else
            {
                if (techTree.AutoDefenseEnabled && targetNation.CurrentState == Models.NationState.States.active && targetNation.Arsenal.NumWeaponsOfType(Weapon.WeaponType.Cruise) > 0)
                {
                    RequestAutoDefence(targetNation, weapon);
                }
                else if (rnd.NextDouble() < AISettings.AI_AUTO_DEFENSE_MANUAL_PROBABILTY)
                {
                    RequestDefence();
                }
            }
        }

        /// <summary>
        /// Randomly request a first strike, just for fun (unpredictable aggression).
        /// </summary>
        /// <returns>
        /// True if a first strike is decided and requested.
        /// False if not.
        /// </returns>
        private bool DecideOnSpontaneousFirstStrike()
        {
            // The roll and the minimum rocket count must both pass; a winning roll with too few
            // rockets still returns false and lets the normal turn go on.
            if (rnd.NextDouble() < AISettings.AI_STANDARD_FIRST_STRIKE_PROBABILITY)
            {
                if(DME.NumRocketsTotal >= AISettings.AI_STANDARD_FIRST_STRIKE_MIN_ROCKET_COUNT){
                    general.SetOrder(new Order(Order.OrderType.FirstStrike, Order.OrderPrio.High));
                    general.Act();
                    return true;
                }
                return false;
            }
            return false;
        }

        private void SurrenderNow()
        {
            alliance.Surrender();
        }
        public CommandMode GetCommandMode()
        {
            return this._commandMode;
        }

        /// <summary>
        /// posx needs at least five entries, read in the order arm, attack, expansion, research,
        /// disarm.
        /// </summary>
        public void SetParameters(double[] posx)
        {
            _aiSettings.ArmNeed = (float)posx[0];
            _aiSettings.AttackNeed = (float)posx[1];
            _aiSettings.ExpansionNeed = (float)posx[2];
            _aiSettings.ResearchNeed = (float)posx[3];
            _aiSettings.DisarmNeed = (float)posx[4];
            _aiSettings.Recalculate();
        }

        ////////////////////////// TEST /////////////////////////////////////
        private string _TMPisAttacking = string.Empty;
        public string IsAttacking
        {
            get { return _TMPisAttacking; }
            set { _TMPisAttacking = value; }
        }
    }

    /// <summary>
    /// Event when any alliance gets attacked and the rest of the alliances should react.
    /// </summary>
    public class JumpOnFirstStrikeBandwagonArgs : EventArgs
    {
        public JumpOnFirstStrikeBandwagonArgs() { }
        public AllianceModel AttackingAlliance { get; set; }
        public AllianceModel AttackedAlliance { get; set; }
    }
}
