using System;
using Models;
using UnityEngine;

namespace AI
{
    /// <summary>
    /// One alliance's figures for the AI. They are recomputed from the alliance's nations when
    /// read or recalculated after SetDirtyFlag (or after the nation count changed); a change of
    /// the rocket total raises NumOfWeaponsChangedEvent. Two entries of one alliance are equal.
    /// </summary>
    public class DecisionMapEntry
    {
        private readonly AllianceModel _alliance;
        private bool dirty;
        private int numNations;
        private int numRocketsTotal;
        private int[] numRocketsOfType;
        private float healthAverage;
        private int attacksOverall;
        private int expansionsOverall;
        private Vector3 naiveMedianPos;

        public event EventHandler<NumOfWeaponsChangedArgs> NumOfWeaponsChangedEvent;

        public DecisionMapEntry(AllianceModel alliance)
        {
            _alliance = alliance;
            Reset();
        }

        /// <summary>
        /// Zeroes the figures; the next read or Recalculate computes them again.
        /// </summary>
        public void Reset()
        {
            numNations = 0;
            numRocketsTotal = 0;
            numRocketsOfType = new int[3];
            healthAverage = 0f;
            attacksOverall = 0;
            expansionsOverall = 0;
            naiveMedianPos = Vector3.zero;
            dirty = true;
        }

        public void SetDirtyFlag()
        {
            dirty = true;
        }

        /// <summary>
        /// Nations that lose their alliance do not mark it dirty, so a changed nation count also
        /// triggers the recomputation.
        /// </summary>
        public void Recalculate()
        {
            if (dirty || (_alliance != null && _alliance.Nations.Count != numNations))
            {
                Compute();
            }
        }

        /// <summary>
        /// The human's rockets leave the arsenal at launch but the entry is only marked dirty when
        /// the launch cooldown ends; this takes the salvo's rockets off the total at once.
        /// </summary>
        public void RecalculateRealtimeRocketArsenalOnFirstStrikePlayer(int hits)
        {
            if (dirty)
            {
                // A fresh count already reflects the launched rockets.
                Compute();
                return;
            }
            SetRocketsTotal(Math.Max(0, numRocketsTotal - hits));
        }

        private void Compute()
        {
            dirty = false;
            int[] ofType = new int[3];
            int nations = 0, health = 0, attacks = 0, expansions = 0;
            Vector3 posSum = Vector3.zero;
            if (_alliance != null)
            {
                foreach (NationModel n in _alliance.Nations)
                {
                    nations++;
                    ofType[(int)Weapon.WeaponType.Cruise] += n.NumWeaponsOfType(Weapon.WeaponType.Cruise);
                    ofType[(int)Weapon.WeaponType.IRBM] += n.NumWeaponsOfType(Weapon.WeaponType.IRBM);
                    ofType[(int)Weapon.WeaponType.ICBM] += n.NumWeaponsOfType(Weapon.WeaponType.ICBM);
                    health += n.Health;
                    attacks += n.NumAttacksOverall;
                    expansions += n.NumExpansions;
                    posSum += n.Position;
                }
            }
            numNations = nations;
            numRocketsOfType = ofType;
            healthAverage = nations > 0 ? (float)health / nations : 0f;
            attacksOverall = attacks;
            expansionsOverall = expansions;
            naiveMedianPos = nations > 0 ? posSum / nations : Vector3.zero;
            SetRocketsTotal(ofType[0] + ofType[1] + ofType[2]);
        }

        private void SetRocketsTotal(int total)
        {
            if (total == numRocketsTotal) { return; }
            numRocketsTotal = total;
            if (NumOfWeaponsChangedEvent != null)
            {
                NumOfWeaponsChangedArgs args = new NumOfWeaponsChangedArgs();
                args.NumWeapons = total;
                NumOfWeaponsChangedEvent(this, args);
            }
        }

        private void Refresh()
        {
            if (dirty) { Compute(); }
        }

        public AllianceModel Alliance
        {
            get { return _alliance; }
        }

        public int NumNations
        {
            get { Refresh(); return numNations; }
        }

        public int NumRocketsTotal
        {
            get { Refresh(); return numRocketsTotal; }
        }

        /// <summary>
        /// Indexed by Weapon.WeaponType: 0 cruise, 1 IRBM, 2 ICBM.
        /// </summary>
        public int[] NumRocketsOfType
        {
            get { Refresh(); return numRocketsOfType; }
        }

        public float HealthAverage
        {
            get { Refresh(); return healthAverage; }
        }

        public int AttacksOverall
        {
            get { Refresh(); return attacksOverall; }
        }

        public int ExpansionsOverall
        {
            get { Refresh(); return expansionsOverall; }
        }

        /// <summary>
        /// Mean position of the alliance's nations (zero without nations).
        /// </summary>
        public Vector3 NaiveMedianPos
        {
            get { Refresh(); return naiveMedianPos; }
        }

        public override bool Equals(object obj)
        {
            DecisionMapEntry other = obj as DecisionMapEntry;
            return other != null && Equals(other._alliance, _alliance);
        }

        public override int GetHashCode()
        {
            return _alliance == null ? 0 : _alliance.GetHashCode();
        }
    }
}
