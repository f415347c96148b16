using System.Collections.Generic;
using Models;
using UnityEngine;

namespace AI
{
    /// <summary>
    /// Singleton register of the rockets and aircraft in flight, fed by the launchers, the
    /// explosions and the interceptors. It is cleared when a match initialises.
    /// </summary>
    public class RocketMap : GameStatusListener
    {
        private static readonly RocketMap instance = new RocketMap();
        private List<RocketMapEntry> map = new List<RocketMapEntry>();
        private List<Weapon> aircraft = new List<Weapon>();

        private RocketMap()
        {
        }

        public static RocketMap Instance
        {
            get { return instance; }
        }

        public void SetupGameModel(IGameModel gameModel)
        {
            SetupGameStatusListener(gameModel);
        }

        /// <summary>
        /// The live list: do not launch or remove rockets while enumerating it.
        /// </summary>
        public List<RocketMapEntry> Map
        {
            get { return map; }
        }

        /// <summary>
        /// Entries whose rocket was destroyed without being reported are dropped here as well.
        /// </summary>
        public void ReportRocketLaunch(NRocket rocket, NationModel firingNation, NationModel targetNation, Vector3 target)
        {
            map.RemoveAll(e => e.ReturnRocket == null);
            if (rocket == null || map.Exists(e => ReferenceEquals(e.ReturnRocket, rocket))) { return; }
            map.Add(new RocketMapEntry(rocket));
        }

        public void ReportRocketExplosion(NRocket rocket, bool reachedTargetPosition)
        {
            RemoveRocket(rocket);
        }

        public void RemoveRocket(NRocket rocket)
        {
            map.RemoveAll(e => ReferenceEquals(e.ReturnRocket, rocket));
        }

        public void RegisterAircraft(Weapon aircraft)
        {
            this.aircraft.RemoveAll(a => a == null);
            if (aircraft != null && !this.aircraft.Contains(aircraft))
            {
                this.aircraft.Add(aircraft);
            }
        }

        public void RemoveAircraft(Weapon aircraft)
        {
            this.aircraft.RemoveAll(a => ReferenceEquals(a, aircraft) || a == null);
        }

        protected override void HandleGameStateInit()
        {
            map.Clear();
            aircraft.Clear();
        }
    }
}
