/*
 * Keeps one shared record of every AI-controlled alliance and uses it to choose whom an AI attacks
 * and to track hostile or friendly moves between alliances. A DecisionMapEntry per registered
 * alliance holds the stats (attacks, expansions, health, nations, rockets) that the enemy choosers
 * sort by. A TitForTat record per alliance that has been targeted collects the draws that other
 * alliances made, and ReportDraw routes each move into those records. The single instance must be
 * given a game model through SetupGameModel so that a game-init event clears both collections
 * before a new game.
 */
using Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AI
{
    public class DecisionMap : GameStatusListener
    {
        /// <summary>
        /// The only instance, created eagerly; the private constructor keeps callers on Instance.
        /// </summary>
        private static readonly DecisionMap instance = new DecisionMap();
        private List<DecisionMapEntry> map;
        /// <summary>
        /// Keyed by the alliance that was hit: each value logs draws that other alliances made, as
        /// seen from that key's side.
        /// </summary>
        private Dictionary<AllianceModel, TitForTat> tftDict;

        private DecisionMap()
        {
            Init();
        }

        public void SetupGameModel(IGameModel gameModel)
        {
            SetupGameStatusListener(gameModel);
        }

        private void Init()
        {
            map = new List<DecisionMapEntry>();
            tftDict = new Dictionary<AllianceModel, TitForTat>();
        }

        /// <summary>
        /// Entries are removed from the front one at a time rather than inside a foreach, because
        /// changing a List or Dictionary while enumerating it throws. Each entry's own Reset runs
        /// before it leaves the collection.
        /// </summary>
        private void Reset()
        {
            while (map.Count > 0)
            {
                map.ElementAt(0).Reset();
                map.RemoveAt(0);
            }
            map.TrimExcess();
            while (tftDict.Keys.Count > 0)
            {
                AllianceModel keyToRemove = tftDict.Keys.ElementAt(0);
                tftDict[keyToRemove].Reset();
                tftDict.Remove(keyToRemove);
            }
            tftDict.Clear();
        }

        /// <summary>
        /// The returned object is always the one built here; it is added only when Contains finds
        /// no equal entry already in the list.
        /// </summary>
        public DecisionMapEntry RegisterAI(AllianceModel alliance)
        {
            DecisionMapEntry entry = new DecisionMapEntry(alliance);
            if (!map.Contains(entry))
            {
                map.Add(entry);
            }
            return entry;
        }

        /// <summary>
        /// Alliances are matched by reference here, and only the first matching entry is removed.
        /// </summary>
        public void CleanAIFromMap(AllianceModel alliance)
        {
            DecisionMapEntry removeEntry = null;
            foreach (DecisionMapEntry entry in map)
            {
                if (entry.Alliance == alliance)
                {
                    removeEntry = entry;
                    break;
                }
            }
            if (removeEntry != null)
            {
                removeEntry.Reset();
                map.Remove(removeEntry);
            }

            // The bloc's own TitForTat record is deleted. Every other record has that bloc purged.
            AllianceModel removeFromDictKey = null;
            // The key is only noted inside the loop and removed afterwards, since removing from a
            // Dictionary during its enumeration throws.
            foreach (KeyValuePair<AllianceModel, TitForTat> entry in tftDict)
            {
                if (entry.Key == alliance)
                {
                    removeFromDictKey = entry.Key;
                }
                else
                {
                    entry.Value.CleanAllianceFromMap(alliance);
                }
            }
            if (removeFromDictKey != null)
            {
                tftDict.Remove(removeFromDictKey);
            }
        }

        /// <summary>
        /// Every entry's stats are refreshed before any TitForTat stack is recalculated.
        /// </summary>
        public void Recalculate()
        {
            foreach (DecisionMapEntry entry in map)
            {
                entry.Recalculate();
            }

            foreach (KeyValuePair<AllianceModel, TitForTat> entry in tftDict)
            {
                entry.Value.RecalculateStack();
            }
        }

        //get enemy nation to attack
        public NationModel GetEnemyNationToAttack(AllianceModel alliance, AllianceModel focusOn = null)
        {
            System.Random decRand = new System.Random();
            int decision = decRand.Next(0, 100);
            AllianceModel enemy = null;

            // A focus target skips the weighted choice: its nations are copied and shuffled, and
            // the first one not destroyed is returned, or null if all are destroyed. A focus
            // alliance with no nations ends in the final null return.
            if (focusOn != null)
            {
                List<NationModel> accessibleNations = new List<NationModel>(focusOn.Nations);
                accessibleNations.Shuffle();
                if (accessibleNations.Count > 0)
                {
                    return accessibleNations.FirstOrDefault(n => !n.CurrentState.Equals(NationState.States.destroyed));
                }
            }
            else
            {
                // The nine weights line up with switch cases 0 to 8, so adding or reordering a
                // setting means changing the switch the same way.
                int chosenOption = Util.WeightedRandomIndex(
                    new float[]{
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ATTACKING,   //attack
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_EXPANDING,   //exp
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ROCKTES,   //rockets++
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_ROCKTES,   //rockets--
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_NATIONS,   //nations++
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_NATIONS,   //nations--
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_HEALTHIEST,   //health++
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_UNHEALTHIEST,    //health--
                    AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_RANDOM    //random
            });

                switch (chosenOption)
                {
                    case 0: //attack
                        enemy = GetMostAttackingEnemy(alliance);
                        break;
                    case 1: //exp
                        enemy = GetMostExpandingEnemy(alliance);
                        break;
                    case 2: //rockets++
                        enemy = GetMostRocketPossessingEnemy(alliance);
                        break;
                    case 3: //rockets--
                        enemy = GetLeastRocketPossessingEnemy(alliance);
                        break;
                    case 4: //nations++
                        enemy = GetMostNationPossessingEnemy(alliance);
                        break;
                    case 5: //nations--
                        enemy = GetLeastNationPossessingEnemy(alliance);
                        break;
                    case 6: //health++
                        enemy = GetHealthiestEnemy(alliance);
                        break;
                    case 7:  //health--
                        enemy = GetUnhealthiestEnemy(alliance);
                        break;
                    case 8: //random
                        enemy = GetRandomEnemy(alliance);
                        break;
                    // Any index outside 0 to 8 falls back to a random enemy.
                    default:
                        enemy = GetRandomEnemy(alliance);
                        break;
                }
            }
            // A null enemy, for example when this alliance is the only one in the map, yields no
            // target.
            if (enemy != null)
            {
                bool runDecision = true;
                // When both sides have the same average health, the attack goes ahead only about
                // half the time: Next(0, 100) returns 50 to 99 in 50 of its 100 values, and those
                // cancel it.
                if (alliance.DME.HealthAverage == enemy.DME.HealthAverage)
                {
                    if (decRand.Next(0, 100) >= 50)
                    {
                        runDecision = false;
                    }
                }

                if (runDecision)
                {
                    // The enemy's nations are shuffled and any one of them is returned, or null if
                    // it has none.
                    List<NationModel> accessibleNations = enemy.Nations.ToList<NationModel>();
                    accessibleNations.Shuffle();
                    if (accessibleNations.Count > 0)
                    {
                        return accessibleNations.FirstOrDefault();
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        public AllianceModel GetMostAttackingEnemy(AllianceModel alliance)
        {
            return RunDMEComparerWith(alliance, (e1, e2) => e1.AttacksOverall.CompareTo(e2.AttacksOverall));
        }

        public AllianceModel GetMostExpandingEnemy(AllianceModel alliance)
        {
            return RunDMEComparerWith(alliance, (e1, e2) => e1.ExpansionsOverall.CompareTo(e2.ExpansionsOverall));
        }

        public AllianceModel GetHealthiestEnemy(AllianceModel alliance)
        {
            return RunDMEComparerWith(alliance, (e1, e2) => e1.HealthAverage.CompareTo(e2.HealthAverage));
        }

        public AllianceModel GetUnhealthiestEnemy(AllianceModel alliance)
        {
            return RunDMEComparerWith(alliance, (e1, e2) => e2.HealthAverage.CompareTo(e1.HealthAverage));
        }

        public AllianceModel GetMostNationPossessingEnemy(AllianceModel alliance)
        {
            return RunDMEComparerWith(alliance, (e1, e2) => e1.NumNations.CompareTo(e2.NumNations));
        }

        public AllianceModel GetLeastNationPossessingEnemy(AllianceModel alliance)
        {
            return RunDMEComparerWith(alliance, (e1, e2) => e2.NumNations.CompareTo(e1.NumNations));
        }

        public AllianceModel GetMostRocketPossessingEnemy(AllianceModel alliance)
        {
            return RunDMEComparerWith(alliance, (e1, e2) => e1.NumRocketsTotal.CompareTo(e2.NumRocketsTotal));
        }

        public AllianceModel GetLeastRocketPossessingEnemy(AllianceModel alliance)
        {
            return RunDMEComparerWith(alliance, (e1, e2) => e2.NumRocketsTotal.CompareTo(e1.NumRocketsTotal));
        }

        /// <summary>
        /// Sorts a copy ascending by comp and takes the last entry that is not the asking alliance,
        /// so it returns the largest value under comp. With NumNations of 7 (self), 5 and 3,
        /// ascending order is 3, 5, 7, and skipping self gives the alliance with 5. The reversed
        /// comparers sort descending (7, 5, 3) and so yield the smallest, here 3. Ties end in an
        /// arbitrary order because List.Sort is not stable. The result is null when no other
        /// alliance is registered.
        /// </summary>
        private AllianceModel RunDMEComparerWith(AllianceModel alliance, Func<DecisionMapEntry, DecisionMapEntry, int> comp)
        {
            List<DecisionMapEntry> sortMap = map.ToList<DecisionMapEntry>();
            sortMap.Sort((e1, e2) => comp.Invoke(e1, e2));
            if (sortMap.Count > 0)
            {
                DecisionMapEntry latest = sortMap.LastOrDefault(e => !e.Alliance.Equals(alliance));
                if (latest != null)
                {
                    return latest.Alliance;
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// The list is copied before shuffling so the shared map keeps its order.
        /// </summary>
        private AllianceModel GetRandomEnemy(AllianceModel alliance)
        {
            List<DecisionMapEntry> randomMap = map.ToList<DecisionMapEntry>();
            randomMap.Shuffle();
            DecisionMapEntry random = randomMap.FirstOrDefault(e => !e.Alliance.Equals(alliance));
            if (random != null)
            {
                return random.Alliance;
            }
            return null;
        }

        /// <summary>
        /// Moves that hit another alliance go to ReportUnfriendlyDraw with that target. Disarm and
        /// Research count as friendly toward everyone. Defensive moves are not recorded.
        /// BuildRocket and Expand pass no affected alliance, so ReportUnfriendlyDraw records
        /// nothing for them.
        /// </summary>
        public void ReportDraw(DrawType type, AllianceModel drawingAlliance, AllianceModel affectedAlliance = null)
        {
            switch (type)
            {
                case DrawType.Attack:
                    ReportUnfriendlyDraw(drawingAlliance, affectedAlliance);
                    break;
                case DrawType.BuildRocket:
                    ReportUnfriendlyDraw(drawingAlliance);
                    break;
                case DrawType.CounterStrike:
                    //dont add to map
                    break;
                case DrawType.Defend:
                    //dont add to map
                    break;
                case DrawType.Disarm:
                    ReportFriendlyDraw(drawingAlliance);
                    break;
                case DrawType.Expand:
                    ReportUnfriendlyDraw(drawingAlliance);
                    break;
                case DrawType.FirstStrike:
                    ReportUnfriendlyDraw(drawingAlliance, affectedAlliance);
                    break;
                case DrawType.Research:
                    ReportFriendlyDraw(drawingAlliance);
                    break;
                case DrawType.TSARUse:
                    ReportUnfriendlyDraw(drawingAlliance, affectedAlliance);
                    break;
                case DrawType.StealthUse:
                    ReportUnfriendlyDraw(drawingAlliance, affectedAlliance);
                    break;
                case DrawType.CobaltUse:
                    ReportUnfriendlyDraw(drawingAlliance, affectedAlliance);
                    break;
                case DrawType.IronDomeUse:
                    //dont add to map
                    break;
                case DrawType.ParatrooperUse:
                    ReportUnfriendlyDraw(drawingAlliance, affectedAlliance);
                    break;
                case DrawType.SateliteUse:
                    ReportUnfriendlyDraw(drawingAlliance, affectedAlliance);
                    break;
                case DrawType.HyperSonicUse:
                    ReportUnfriendlyDraw(drawingAlliance, affectedAlliance);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only records that already exist receive the friendly draw; none is created here. The
        /// drawing alliance's own record is skipped.
        /// </summary>
        private void ReportFriendlyDraw(AllianceModel drawingAlliance)
        {
            foreach (KeyValuePair<AllianceModel, TitForTat> entry in tftDict)
            {
                if (entry.Key != drawingAlliance)
                {
                    entry.Value.AddDraw(false, drawingAlliance);
                }
            }
        }

        /// <summary>
        /// The victim's record is created the first time it is hit, and the hostile draw is then
        /// logged against the alliance that made it.
        /// </summary>
        private void ReportUnfriendlyDraw(AllianceModel drawingAlliance, AllianceModel affectedAlliance = null)
        {
            if (affectedAlliance != null && !tftDict.ContainsKey(affectedAlliance))
            {
                tftDict.Add(affectedAlliance, new TitForTat());
            }

            if (affectedAlliance != null)
            {
                tftDict[affectedAlliance].AddDraw(true, drawingAlliance);
            }
        }

        /// <summary>
        /// Returns null for an alliance that has never been hit by an unfriendly draw, or whose
        /// record was removed by CleanAIFromMap or a reset.
        /// </summary>
        public TitForTat GetTitForTatEntries(AllianceModel alliance)
        {
            if (tftDict.ContainsKey(alliance))
            {
                return tftDict[alliance];
            }
            else
            {
                return null;
            }
        }

        public static DecisionMap Instance
        {
            get
            {
                return instance;
            }
        }
        public int MapCount
        {
            get
            {
                return map.Count;
            }
        }
        /// <summary>
        /// A new game starts from empty collections, so alliances must register again after each
        /// game init.
        /// </summary>
        protected override void HandleGameStateInit()
        {
            Reset();
        }

        protected override void HandleGameStateStarted()
        {

        }

        /// <summary>
        /// The kinds of move that ReportDraw can classify as hostile, friendly or not recorded.
        /// </summary>
        public enum DrawType
        {
            BuildRocket,
            Disarm,
            Attack,
            Defend,
            FirstStrike,
            CounterStrike,
            Expand,
            Research,
            TSARUse,
            StealthUse,
            CobaltUse,
            IronDomeUse,
            ParatrooperUse,
            SateliteUse,
            HyperSonicUse
        }


    }
}
