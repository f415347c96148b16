/*
 * Holds the AI's tuning constants and, for each instance, five weighted needs: arm, attack,
 * expansion, research and disarm. Each need is kept as three values: a target Need clamped to
 * 0..1, a Current value that drifts toward it, and a Normalized share of the five Currents. The
 * constructor seeds each Current from its Need and normalizes. Each later Recalculate call moves
 * every Current 15% of the way to its Need, rounds it to two decimals and normalizes again.
 * Setting a Current directly also rounds and renormalizes, while setting a Need changes nothing
 * visible until the next Recalculate.
 */
using System;

using Models;

using UnityEngine;

namespace AI
{
    /// <summary>
    /// Constants are compiled into the code that reads them, while the static arrays and
    /// dictionaries are single objects shared by every AISettings instance, so changing an entry
    /// affects all of them.
    /// </summary>
    public class AISettings
    {
        public const float AI_INITAL_ACTION_DELAY_MIN = 1f;

        public const float AI_INITAL_ACTION_DELAY_MAX = 5f;

        /// <summary>
        /// Read together with AI_INTERACTION_INTERVAL_MAX by index: index 0 spans 2 to 4.5 and
        /// index 1 spans 0.2 to 0.4, so both arrays have two entries.
        /// </summary>
        public static readonly float[] AI_INTERACTION_INTERVAL_MIN = new float[] { 2f, 0.2f };

        public static readonly float[] AI_INTERACTION_INTERVAL_MAX = new float[] { 4.5f, 0.4f };

        public const float AI_INTERACTION_FEATHER = 0.25f;

        public const float AI_AUTO_DEFENSE_MANUAL_PROBABILTY = 0.1f;

        public const int AI_AUTO_DEFENSE_SUPERWEAPON_TRIGGER = 1;

        public const float CRUISE_TO_NATION_FACTOR = 0.5f;

        public const int AI_SURRENDER_UPPER_TRIGGER = 7;

        public const int AI_SURRENDER_LOWER_TRIGGER = 2;

        public const float INTERCEPTION_REACH_FACTOR = 1.2f;

        public const float REACH_CRUISE = 35.0f;

        public const float REACH_IRBM = 52.0f;

        public const float REACH_ICBM = 76.0f;

        public const float ROCKET_FLY_TIME = 5.0f;

        public const float DECISION_MAP_RECALC_INTERVAL = 5.0f;

        public const float WAIT_AFTER_LAUNCH_TIME = 30.0f;

        public const float FAST_PLAY_TIMESCALE = 3.0f;

        public const float COBALT_DURATION = 45.0f;

        public const float IRONDOME_DURATION = 45.0f;

        public const int MAX_HEALTH = 12;

        public const int ORDER_STACK_LENGTHS = 3;

        public const int MAX_LOCKED_ALLIANCES = 2;

        /// <summary>
        /// Lists the same twelve alliances as ALLIANCE_GEO_ORDER in a different order; unlike that
        /// field it is not readonly, so the whole array can be replaced, and in both arrays single
        /// elements can be reassigned.
        /// </summary>
        public static UsedAlliances.AllianceName[] ALLIANCE_ORDER = new UsedAlliances.AllianceName[] {
            UsedAlliances.AllianceName.USA,
            UsedAlliances.AllianceName.WesternEurope,
            UsedAlliances.AllianceName.NorthKorea,
            UsedAlliances.AllianceName.Russia,
            UsedAlliances.AllianceName.IndiaPakistan,
            UsedAlliances.AllianceName.Israel,
            UsedAlliances.AllianceName.Brasil,
            UsedAlliances.AllianceName.SouthAfrica,
            UsedAlliances.AllianceName.Australia,
            UsedAlliances.AllianceName.China,
            UsedAlliances.AllianceName.Iran,
            UsedAlliances.AllianceName.Kazakhstan
        };

        public static readonly UsedAlliances.AllianceName[] ALLIANCE_GEO_ORDER =

        {
            UsedAlliances.AllianceName.USA,
            UsedAlliances.AllianceName.Brasil,
            UsedAlliances.AllianceName.WesternEurope,
            UsedAlliances.AllianceName.SouthAfrica,
            UsedAlliances.AllianceName.Israel,
            UsedAlliances.AllianceName.Iran,
            UsedAlliances.AllianceName.Russia,
            UsedAlliances.AllianceName.Kazakhstan,
            UsedAlliances.AllianceName.IndiaPakistan,
            UsedAlliances.AllianceName.China,
            UsedAlliances.AllianceName.NorthKorea,
            UsedAlliances.AllianceName.Australia
        };

        public const bool USE_TIT_FOR_TAT = false;

        public const int TIT_FOR_TAT_TRIGGER_N1 = 1;

        public const int TIT_FOR_TAT_TRIGGER_N3 = 2;

        public const int TIT_FOR_TAT_TRIGGER_N20 = 5;

        public const int TIT_FOR_TAT_TRIGGER_N100 = 12;

        public const float FIRST_STRIKE_RADIUS = 10.0f;

        public const int TIT_FOR_TAT_PAROLE_DRAWS = 12;

        public const int TIT_FOR_TAT_PAROLE_CLEAN_DRAWS = 32;

        public const float TIT_FOR_TAT_PAROLE_FACTOR = 0.6f;

        /// <summary>
        /// Starting target for the disarm need; at 0 the disarm share starts at 0. Writing this
        /// public field directly skips the 0..1 clamp that DisarmNeed applies.
        /// </summary>
        public float _disarmNeed = 0.0f;

        public const float COUNTER_STRIKE_REACTION_TIME = 1.5f;

        public const float AI_STANDARD_FIRST_STRIKE_PROBABILITY = 0.01f;

        public const int AI_STANDARD_FIRST_STRIKE_MIN_ROCKET_COUNT = 5;

        public const bool AI_USE_JUMP_ON_FIRST_STRIKE_BANDWAGON = true;

        public const float AI_JUMP_ON_FIRST_STRIKE_BANDWAGON_PROBABILTIY = 0.5f;

        public const float AI_COUNTERSTRIKE_REACTION_PROB = 0.80f;

        public const float AI_COUNTERSTRIKE_REACTION_TIME = 2.0f;

        public const float AI_COUNTERSTRIKE_NUM_NATIONS_TRIGGER = 0.2f;

        public const float CRAZY_UPPER_TRIGGER = 2f;

        public const float CRAZY_LOWER_TRIGGER = 0.2f;

        public const float AI_CRAZY_PROBABILITY_FIRSTSTRIKE = 0.05f;

        /// <summary>
        /// The nine attack chooser weights below add up to 3.2, not 1.
        /// </summary>
        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ATTACKING = 0.6f;

        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_EXPANDING = 0.4f;

        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ROCKTES = 0.2f;

        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_ROCKTES = 0.5f;

        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_NATIONS = 0.6f;

        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_NATIONS = 0.2f;

        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_HEALTHIEST = 0.1f;

        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_UNHEALTHIEST = 0.4f;

        public const float AI_DECISIIONMAP_ATTACK_CHOOSER_RANDOM = 0.2f;

        public const int MIN_ROCKETS_NEEDED_FOR_FIRSTSTRIKE = 9;

        public const int SEVERITY_OF_TSAR_USE_IN_DM = 10;

        public const int SEVERITY_OF_SATELITE_USE_IN_DM = 7;

        public const int SEVERITY_OF_PARATROOPER_USE_IN_DM = 3;

        public const int SEVERITY_OF_COBALT_USE_IN_DM = 5;

        public const int SEVERITY_OF_HYPERSONIC_USE_IN_DM = 5;

        public const float HUD_HIGHLIGHTING_COOLDOWN = 60f;

        public const float HUD_FIRSTSTRIKE_COOLDOWN = 15f;

        /// <summary>
        /// Fraction of the gap between a Need and its Current that one Recalculate call closes.
        /// </summary>
        private const float NEED_COOLDOWN = 0.15f;

        /// <summary>
        /// Starting targets: with 0.8, 0.7, 0.1, 0.1 and disarm 0 the constructor's sum is 1.7,
        /// giving shares of about 0.47, 0.41, 0.06, 0.06 and 0.
        /// </summary>
        public float _armNeed = 0.8f;

        public float _attackNeed = 0.7f;

        public float _expansionNeed = 0.1f;

        public float _researchNeed = 0.1f;

        public const float AI_RESEARCH_SUPERWEAPON_PROBABILTY = 0.25f;

        public const float AI_BUILD_SUPERWEAPON_PROBABILITY = 0.25f;

        public const float AI_USE_SUPERWEAPON_PROBABILITY = 0.25f;

        /// <summary>
        /// Seven SuperWeaponTypes keys, all set to 120; looking up a type that is not in the
        /// dictionary through the indexer throws KeyNotFoundException.
        /// </summary>
        public static System.Collections.Generic.Dictionary<SuperWeaponTypes, float> TIME_TO_RESEARCH_SUPERWEAPON =
            new System.Collections.Generic.Dictionary<SuperWeaponTypes, float> {
                {SuperWeaponTypes.TSAR, 120f},
                {SuperWeaponTypes.STEALTHBOMBER, 120f},
                {SuperWeaponTypes.COBALT, 120f},
                {SuperWeaponTypes.IRONDOME, 120f},
                {SuperWeaponTypes.INFILTRATORS, 120f},
                {SuperWeaponTypes.SATELLITE, 120f},
                {SuperWeaponTypes.HYPERSONIC, 120f}
            };

        /// <summary>
        /// Same seven keys as the research table but with per-type values: IRONDOME 90, TSAR 45,
        /// the rest 30.
        /// </summary>
        public static System.Collections.Generic.Dictionary<SuperWeaponTypes, float> TIME_TO_BUILD_SUPERWEAPON =
            new System.Collections.Generic.Dictionary<SuperWeaponTypes, float> {
                {SuperWeaponTypes.TSAR, 45f},
                {SuperWeaponTypes.STEALTHBOMBER, 30f},
                {SuperWeaponTypes.COBALT, 30f},
                {SuperWeaponTypes.IRONDOME, 90f},
                {SuperWeaponTypes.INFILTRATORS, 30f},
                {SuperWeaponTypes.SATELLITE, 30f},
                {SuperWeaponTypes.HYPERSONIC, 30f}
            };

        /// <summary>
        /// Smoothed need values, each paired with its share of the five-way sum; the shares change
        /// only when Normalize runs.
        /// </summary>
        private float _armCurrent = 0.0f;

        private float _armNormalized = 0.0f;

        private float _attackCurrent = 0.0f;

        private float _attackNormalized = 0.0f;

        private float _expansionCurrent = 0.0f;

        private float _expansionNormalized = 0.0f;

        private float _researchCurrent = 0.0f;

        private float _researchNormalized = 0.0f;

        private float _disarmCurrent = 0.0f;

        private float _disarmNormalized = 0.0f;

        /// <summary>
        /// Seeds each Current with its Need so the smoothed values start at their targets instead
        /// of climbing up from 0, then computes the shares.
        /// </summary>
        public AISettings()
        {
            this._armCurrent = this.ArmNeed;
            this._attackCurrent = this.AttackNeed;
            this._expansionCurrent = this.ExpansionNeed;
            this._researchCurrent = this.ResearchNeed;
            this._disarmCurrent = this.DisarmNeed;
            this.Normalize();
        }

        public void Normalize()
        {
            // Sum of all five Currents; if all are 0, every share becomes NaN (float 0/0),
            // otherwise the five shares add up to 1 within float rounding.
            var sum = this._armCurrent + this._attackCurrent + this._expansionCurrent + this._researchCurrent
                      + this._disarmCurrent;
            this._armNormalized = this._armCurrent / sum;
            this._attackNormalized = this._attackCurrent / sum;
            this._expansionNormalized = this._expansionCurrent / sum;
            this._researchNormalized = this._researchCurrent / sum;
            this._disarmNormalized = this._disarmCurrent / sum;
        }

        /// <summary>
        /// Each call is one smoothing step, so repeated calls bring every Current geometrically
        /// closer to its Need.
        /// </summary>
        public void Recalculate()
        {

            // Example: Current 0.8 with Need 0.2 gives 0.8 + (0.2 - 0.8) * 0.15 = 0.71, then
            // 0.6235 rounded to 0.62 on the next call.
            this._armCurrent += (this.ArmNeed - this._armCurrent) * AISettings.NEED_COOLDOWN;
            // Rounding to two decimals also halts the approach early: a gap of 0.02 gives a step
            // of 0.003, which rounds away, so a Current can rest a few hundredths short of its
            // Need.
            this._armCurrent = (float)Math.Round(this._armCurrent, 2);

            this._attackCurrent += (this.AttackNeed - this._attackCurrent) * AISettings.NEED_COOLDOWN;
            this._attackCurrent = (float)Math.Round(this._attackCurrent, 2);

            this._expansionCurrent += (this.ExpansionNeed - this._expansionCurrent) * AISettings.NEED_COOLDOWN;
            this._expansionCurrent = (float)Math.Round(this._expansionCurrent, 2);

            this._researchCurrent += (this.ResearchNeed - this._researchCurrent) * AISettings.NEED_COOLDOWN;
            this._researchCurrent = (float)Math.Round(this._researchCurrent, 2);

            this._disarmCurrent += (this.DisarmNeed - this._disarmCurrent) * AISettings.NEED_COOLDOWN;
            this._disarmCurrent = (float)Math.Round(this._disarmCurrent, 2);

            // Shares are recomputed once after all five updates, so they describe one consistent
            // set of Currents.
            this.Normalize();
        }

        /// <summary>
        /// Share of this need among the five Currents, as of the last Normalize.
        /// </summary>
        public float ArmNormalized
        {
            get
            {
                return this._armNormalized;
            }
        }

        public float AttackNormalized
        {
            get
            {
                return this._attackNormalized;
            }
        }

        public float ExpansionNormalized
        {
            get
            {
                return this._expansionNormalized;
            }
        }

        public float ResearchNormalized
        {
            get
            {
                return this._researchNormalized;
            }
        }

        public float DisarmNormalized
        {
            get
            {
                return this._disarmNormalized;
            }
        }

        /// <summary>
        /// Unlike Recalculate, the setter jumps straight to the given value instead of stepping
        /// toward the Need.
        /// </summary>
        public float ArmCurrent
        {
            get
            {
                return this._armCurrent;
            }
            set
            {
                // The value passes through Extensions.LimitToNeed, is rounded to two decimals like
                // Recalculate's results, and the shares are refreshed at once so the Normalized
                // properties match.
                this._armCurrent = (float)Math.Round(Extensions.LimitToNeed(value), 2);
                this.Normalize();
            }
        }

        /// <summary>
        /// Same LimitToNeed, rounding and renormalizing as ArmCurrent.
        /// </summary>
        public float AttackCurrent
        {
            get
            {
                return this._attackCurrent;
            }
            set
            {
                this._attackCurrent = (float)Math.Round(Extensions.LimitToNeed(value), 2);
                this.Normalize();
            }
        }

        /// <summary>
        /// Same handling as ArmCurrent; raising disarm here shrinks the other four shares in the
        /// same call.
        /// </summary>
        public float DisarmCurrent
        {
            get
            {
                return this._disarmCurrent;
            }
            set
            {
                this._disarmCurrent = (float)Math.Round(Extensions.LimitToNeed(value), 2);
                this.Normalize();
            }
        }

        /// <summary>
        /// Same handling as ArmCurrent.
        /// </summary>
        public float ExpansionCurrent
        {
            get
            {
                return this._expansionCurrent;
            }

            set
            {
                this._expansionCurrent = (float)Math.Round(Extensions.LimitToNeed(value), 2);
                this.Normalize();
            }
        }

        /// <summary>
        /// Same handling as ArmCurrent.
        /// </summary>
        public float ResearchCurrent
        {
            get
            {
                return this._researchCurrent;
            }

            set
            {
                this._researchCurrent = (float)Math.Round(Extensions.LimitToNeed(value), 2);
                this.Normalize();
            }
        }

        /// <summary>
        /// Target that ArmCurrent drifts toward during Recalculate.
        /// </summary>
        public float ArmNeed
        {
            get
            {
                return this._armNeed;
            }

            set
            {
                // Clamps to 0..1, e.g. 1.4 stores 1 and -0.2 stores 0. Neither Current nor the
                // shares change here; they follow only through later Recalculate calls.
                if (value > 1)
                {
                    value = 1f;
                }

                if (value < 0)
                {
                    value = 0f;
                }

                this._armNeed = value;
            }
        }

        /// <summary>
        /// Clamped to 0..1 like ArmNeed, with no immediate effect on the shares.
        /// </summary>
        public float AttackNeed
        {
            get
            {
                return this._attackNeed;
            }

            set
            {
                if (value > 1)
                {
                    value = 1f;
                }

                if (value < 0)
                {
                    value = 0f;
                }

                this._attackNeed = value;
            }
        }

        /// <summary>
        /// Clamped to 0..1 like ArmNeed, with no immediate effect on the shares.
        /// </summary>
        public float ExpansionNeed
        {
            get
            {
                return this._expansionNeed;
            }

            set
            {
                if (value > 1)
                {
                    value = 1f;
                }

                if (value < 0)
                {
                    value = 0f;
                }

                this._expansionNeed = value;
            }
        }

        /// <summary>
        /// Clamped to 0..1 like ArmNeed, with no immediate effect on the shares.
        /// </summary>
        public float ResearchNeed
        {
            get
            {
                return this._researchNeed;
            }

            set
            {
                if (value > 1)
                {
                    value = 1f;
                }

                if (value < 0)
                {
                    value = 0f;
                }

                this._researchNeed = value;
            }
        }

        /// <summary>
        /// Clamped to 0..1 like ArmNeed; raising it from its starting 0 gives disarm a share only
        /// as Recalculate steps DisarmCurrent upward, e.g. to 0.15 after one call with a target of
        /// 1.
        /// </summary>
        public float DisarmNeed
        {
            get
            {
                return this._disarmNeed;
            }

            set
            {
                if (value > 1)
                {
                    value = 1f;
                }

                if (value < 0)
                {
                    value = 0f;
                }

                this._disarmNeed = value;
            }
        }
    }
}
