/*
 * Drives a minister agent that turns Arm and Disarm orders into rocket builds, rocket disarming or
 * a super weapon build for its alliance. Init takes its settings, maps, DME and alliance from the
 * superior, accepts only Arm and Disarm orders, and subscribes to tech tree super weapon updates,
 * which only record a buildable weapon type. Act takes the next queued order and dispatches it.
 * Arm picks a random active nation and walks a fixed preference chain, falling back to Disarm or
 * to raising the expansion or research setting. Each rocket build or disarm is reported to the
 * decision map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models;
using UnityEngine;

namespace AI
{
    public class DefenseMinister : Agent
    {
        private SuperWeaponTypes superWeaponToBuild;

        // constructor
        public DefenseMinister(Agent superior)
        : base(superior)
        {
            // The superior must already be initialised when this constructor runs, since base.Init
            // copies its settings, maps, DME and alliance.
            Init();
        }

        // public init method
        protected override void Init()
        {
            base.Init();
            
            // SetOrder drops any order whose type is not in this list.
            acceptedOrders = new List<Order.OrderType>(){Order.OrderType.Arm,
                                                         Order.OrderType.Disarm};

            // The handler only stores the weapon type, and Arm reads it later.
            techTree.SuperWeaponUpdateEvent += OnSuperWeaponUpdate;

            superWeaponToBuild = SuperWeaponTypes.NONE;
        }

        public override void TearDown()
        { 
            // Unsubscribe before base.TearDown, which sets techTree to null.
            techTree.SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
                
            // With the list empty, later SetOrder calls ignore every order.
            acceptedOrders.Clear();

            superWeaponToBuild = SuperWeaponTypes.NONE;

            base.TearDown();
        }

        public override void Act()
        {
            // The queue returns the next order by priority, and its type decides which branch
            // runs.
            currentOrder = orderQueue.GetNextOrder();

            switch (currentOrder.Type)
            {
                case (Order.OrderType.Arm):
                {
                    Arm();

                    break;
                }

                case (Order.OrderType.Disarm):
                {
                    Disarm();

                    break;
                }
                default:
                {                    
                    // Reached for any order type other than Arm or Disarm.
                    OnCurrentActFailed();

                    break;
                }
            }            
        }

        private void Arm()
        {
            // get a list of nations and shuffle it
            List<NationModel> nationList = DME.Alliance.Nations.ToList();
            // Shuffling makes the first matching nation a random pick among those that qualify.
            nationList.Shuffle();

            // nations to build rocket in, chosen randomly
            NationModel nationToBuildRocketIn = null;
            
            // find a nation that can build a rocket
            foreach(NationModel nation in nationList)
            {
                // Only the first active nation that can build rockets is used, and the rest are
                // not checked.
                if (nation.CurrentState == NationState.States.active && nation.CanBuildRockets)
                {
                    nationToBuildRocketIn = nation;
                    break;
                }
            }

            // The branches are tried in order: a chance-based super weapon, then the
            // under-threshold chain that prefers a first cruise rocket, then ICBM, IRBM, disarming
            // or a fallback. Every branch needs a rocket-capable nation, even the super weapon,
            // which the alliance builds rather than this nation.
            if (nationToBuildRocketIn != null)
            {
                // compare to chance for building super weapon
                if (superWeaponToBuild > 0 && rnd.NextDouble() < AISettings.AI_BUILD_SUPERWEAPON_PROBABILITY){

                    // Runs only when a super weapon type above zero has been recorded and the
                    // random draw is below AI_BUILD_SUPERWEAPON_PROBABILITY. Resetting the type
                    // stops later Arm calls from building again until another CanBuild update
                    // arrives.
                    DME.Alliance.SuperWeaponManager.BuildSuperWeapon();
                    superWeaponToBuild = SuperWeaponTypes.NONE;
                }
                else if (DME.NumRocketsOfType[0] < UnityEngine.Mathf.Floor(DME.NumNations * AISettings.CRUISE_TO_NATION_FACTOR))
                {
                    // This chain runs while the count at index 0 of NumRocketsOfType is below
                    // floor(NumNations * CRUISE_TO_NATION_FACTOR). For example, 5 nations and a
                    // factor of 0.5 give floor(2.5) = 2. A cruise rocket is built only if the
                    // chosen nation has none.
                    if (nationToBuildRocketIn.NumWeaponsOfType(Weapon.WeaponType.Cruise) == 0)
                    {
                        nationToBuildRocketIn.BuildRocket(this, Weapon.WeaponType.Cruise);

                        decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
                    }

                    else if (nationToBuildRocketIn.CanBuildRocketOfType(Weapon.WeaponType.ICBM))
                    {
                        nationToBuildRocketIn.BuildRocket(this, Weapon.WeaponType.ICBM);

                        decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
                    }

                    else if (nationToBuildRocketIn.CanBuildRocketOfType(Weapon.WeaponType.IRBM))
                    {
                        nationToBuildRocketIn.BuildRocket(this, Weapon.WeaponType.IRBM);

                        decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
                    }

                    // more than one load rocket -> disarm rocket
                    else if (nationToBuildRocketIn.NumWeaponsOfType(Weapon.WeaponType.Cruise) > 1)
                    {
                        // Disarm shuffles again and may pick any active nation of the alliance,
                        // not necessarily this one.
                        Disarm();
                    }
                    else
                    {
                        // 50-50 chance of expanding instead
                        if (rnd.NextDouble() < 0.5)
                        {
                            // Neither rocket type can be built and the nation has at most one
                            // cruise rocket, so a coin flip sets the expansion or the research
                            // setting to 1.0 instead.
                            _aiSettings.ExpansionCurrent = 1.0f;
                            OnCurrentActFailed();
                        }
                        else
                        {
                            _aiSettings.ResearchCurrent = 1.0f;
                            OnCurrentActFailed();
                        }
                    }
                }
                else if (nationToBuildRocketIn.CanBuildRocketOfType(Weapon.WeaponType.ICBM))
                {
                    // Reached once the threshold count is met. Cruise rockets are no longer built
                    // here, only an ICBM, then an IRBM.
                    nationToBuildRocketIn.BuildRocket(this, Weapon.WeaponType.ICBM);

                    decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
                }

                else if (nationToBuildRocketIn.CanBuildRocketOfType(Weapon.WeaponType.IRBM))
                {
                    nationToBuildRocketIn.BuildRocket(this, Weapon.WeaponType.IRBM);

                    decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
                }

                // more than one load rocket -> disarm rocket
                else if (nationToBuildRocketIn.NumWeaponsOfType(Weapon.WeaponType.Cruise) > 1)
                {
                    Disarm();
                }
                else
                {
                    // 50-50 chance of expanding instead
                    if (rnd.NextDouble() < 0.5)
                    {
                        _aiSettings.ExpansionCurrent = 1.0f;
                        OnCurrentActFailed();
                    }
                    else 
                    {
                        _aiSettings.ResearchCurrent = 1.0f;  
                        OnCurrentActFailed();
                    }                                     
                }
            }
            else
            {
                // No active nation can build rockets, so the same coin flip between expansion and
                // research applies.
                if (rnd.NextDouble() < 0.5)
                {
                    _aiSettings.ExpansionCurrent = 1.0f;
                    OnCurrentActFailed();
                }
                else
                {
                    _aiSettings.ResearchCurrent = 1.0f;  
                    OnCurrentActFailed();
                }
            }
        }

        private void Disarm()
        {
            // get a alist of nations and shuffle it
            List<NationModel> nationList = DME.Alliance.Nations.ToList();
            nationList.Shuffle();

            // nations to disarm rocket in, chosen randomly
            NationModel nationToDisarmIn = null;
            // A nation with more than one cruise rocket ends the search at once and takes
            // precedence over the rocket count.
            NationModel nationWithFirstStrikeWeapon = null;
            int maxRocketsFound = 0;

            // find a nation to disarm a rocket in
            foreach(NationModel nation in nationList)
            {
                if (nation.CurrentState == NationState.States.active)
                {
                    if (nation.NumWeaponsOfType(Weapon.WeaponType.Cruise) > 1)
                    {
                        nationWithFirstStrikeWeapon = nation;
                        break;
                    }
                    else
                    {
                        // The strict comparison, starting from 0, means a nation without rockets
                        // is never chosen. On ties the earlier nation in the shuffled order wins,
                        // so totals 3, 5, 5 pick the first nation with 5.
                        if (nation.TotalRockets > maxRocketsFound)
                        {
                            maxRocketsFound = nation.TotalRockets;
                            nationToDisarmIn = nation;
                        }
                    }
                }
            }

            if (nationWithFirstStrikeWeapon != null)
            {
                nationWithFirstStrikeWeapon.DisarmRocket(this, Weapon.WeaponType.Cruise);

                decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance);
            }
            else if (nationToDisarmIn != null)
            {
                // The strongest type held is disarmed first: ICBM, then IRBM, then cruise.
                if (nationToDisarmIn.HasWeaponOfType(Weapon.WeaponType.ICBM))
                {
                    nationToDisarmIn.DisarmRocket(this, Weapon.WeaponType.ICBM);

                    decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance);
                }
                else if (nationToDisarmIn.HasWeaponOfType(Weapon.WeaponType.IRBM))
                {
                    nationToDisarmIn.DisarmRocket(this, Weapon.WeaponType.IRBM);

                    decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance);
                }
                else if (nationToDisarmIn.HasWeaponOfType(Weapon.WeaponType.Cruise))
                {
                    nationToDisarmIn.DisarmRocket(this, Weapon.WeaponType.Cruise);

                    decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance);
                }
                else
                {
                    OnCurrentActFailed();
                }
            }
            else // do something else
            {
                // No active nation holds any rocket.
                OnCurrentActFailed();
            }
        }

        private void OnSuperWeaponUpdate(object sender, SuperWeaponUpdateArgs e)
        {
            // Other weapon states leave the recorded type unchanged, so a type set earlier stays
            // until Arm builds it.
            if (e.WeaponState == TechTreeSuperWeapon.WeaponStates.CanBuild)
            {
                superWeaponToBuild = e.WeaponType;
            }
        }
    }
} // end namespace
