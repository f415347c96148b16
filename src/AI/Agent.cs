using AI;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AI
{
    // agents all have things in common. 
    public class Agent
    {   
        // if this is the highest level in the hierarchy this should be empty
        // since this is simply a network, ministers dont have to report to presidents ect.
        // its just a nice way to guide decisions performed by agents in the future.
        protected Agent superior;

        // random to use
        protected System.Random rnd; 

        // acts upon different types of orders as prioritized
        protected OrderQueue orderQueue;

        // current order being executed
        protected Order currentOrder;

        // ai settings from the overarching agent
        protected AISettings _aiSettings;

        // order types this agent accepts
        protected List<Order.OrderType> acceptedOrders;

        // decisionmap contains reports about all agents
        protected DecisionMap decisionMap;

        // contains the current agents corresponding decisionmap, which was crated under the hood on initialization
        protected DecisionMapEntry _dme;

        // contains the rockets in the scene. This is manually updated when rockets are created or destroyed. This is not possible with ICBMs in flight.
        protected RocketMap rocketMap;
        
        // the alliance reference
        protected AllianceModel alliance;

        // the game reference
        protected IGameModel game;

        // technology reference
        protected TechTree techTree;

        /// <summary>
        /// The superior, when given, supplies settings, maps, decision entry and alliance in Init,
        /// so it must be fully initialised before this agent calls Init.
        /// </summary>
        public Agent(Agent superior = null)
        {
            this.superior = superior;   
        }

        ~Agent()
        {}

        // derived agents must call Init, before every other method 
        // This is mainly to avoid a fully empty class, that doesnt have any intialization
        // when derived agents are constructed
        protected virtual void Init()
        {
            // ai settings, decisionmap and rocketmap should not be null in delived classes
            if (superior == null)
            {
                // A top-level agent owns fresh settings and shares the singleton maps; its
                // decision entry and alliance stay unset here, so alliance must already be
                // assigned before the tech tree lookup below.
                _aiSettings = new AISettings();
                decisionMap = DecisionMap.Instance;
                rocketMap = RocketMap.Instance;
            }
            else
            {
                // Subordinates share the superior's settings object, so writes such as
                // ExpansionCurrent made by a subordinate change the superior's settings too.
                _aiSettings = superior._aiSettings;
                decisionMap = superior.decisionMap;
                rocketMap = superior.rocketMap;
                _dme = superior.DME;
                alliance = superior.alliance;
            }
            
            // technology
            techTree = alliance.GetTechTree();

            // at the lowest level the input to a network comes from, the input is most likely a uniform random number generator.
            rnd = new System.Random(); 

            // queue with orders to be performed by the agents, insert order depending on relative priority
            orderQueue = new OrderQueue();
        }

        // derived agents must call TearDown
        public virtual void TearDown()
        {
            // Clear runs before the reference is dropped, so TearDown must not be called twice or
            // before Init.
            orderQueue.Clear();
            orderQueue = null;
            techTree = null;
            decisionMap = null;
            rocketMap = null;
            _dme = null;
            alliance = null;
        }

        // insert an order at the proper position in the ordequeue 
        public void SetOrder(Order order)
        {
            // Orders of a type not in acceptedOrders are dropped silently; acceptedOrders must be
            // set by the derived Init before any order arrives.
            if (acceptedOrders.Contains(order.Type))
            {
                orderQueue.InsertOrder(order);
            }
        }

        // public act method
        public virtual void Act()
        {
        }

        // called when the current order cant get carried out
        public void OnCurrentActFailed()
        {
        }

        /// <summary>
        /// Shared with the superior when there is one, not a copy.
        /// </summary>
        public AISettings SettingsFromAI
        {
            get { return _aiSettings; }
        }
        
        public DecisionMapEntry DME
        {
            get { return _dme; }
        }
    }
} // end namespace
