using System.Collections.Generic;
using System.Linq;
using Models;

namespace AI
{
    /// <summary>
    /// The record of one attacked alliance: the unfriendly and friendly moves of every other
    /// alliance, and the retaliation stack they add up to.
    /// </summary>
    public class TitForTat
    {
        private class Offender
        {
            public int Unfriendly;
            public int Friendly;
            // Friendly moves since the last unfriendly one.
            public int CleanDraws;
            public int Stack;
        }

        private Dictionary<AllianceModel, Offender> offenders = new Dictionary<AllianceModel, Offender>();
        private int _cummulatedStack;

        public void AddDraw(bool unfriendly, AllianceModel drawingAlliance)
        {
            if (drawingAlliance == null) { return; }
            Offender o;
            if (!offenders.TryGetValue(drawingAlliance, out o))
            {
                o = new Offender();
                offenders.Add(drawingAlliance, o);
            }
            if (unfriendly)
            {
                o.Unfriendly++;
                o.CleanDraws = 0;
            }
            else
            {
                o.Friendly++;
                o.CleanDraws++;
            }
        }

        /// <summary>
        /// Parole first: TIT_FOR_TAT_PAROLE_CLEAN_DRAWS friendly moves in a row wipe an
        /// alliance's unfriendly count, and every TIT_FOR_TAT_PAROLE_DRAWS friendly moves scale it
        /// by TIT_FOR_TAT_PAROLE_FACTOR. Then each alliance stacks by its unfriendly count: from 1
        /// move TIT_FOR_TAT_TRIGGER_N1, from 3 N3, from 20 N20, from 100 N100. For example, 4
        /// unfriendly moves give 2; after 12 friendly ones they fall to 2, which gives 1.
        /// </summary>
        public void RecalculateStack()
        {
            int sum = 0;
            foreach (Offender o in offenders.Values)
            {
                if (o.CleanDraws >= AISettings.TIT_FOR_TAT_PAROLE_CLEAN_DRAWS)
                {
                    o.Unfriendly = 0;
                    o.Friendly = 0;
                    o.CleanDraws = 0;
                }
                while (o.Friendly >= AISettings.TIT_FOR_TAT_PAROLE_DRAWS)
                {
                    o.Friendly -= AISettings.TIT_FOR_TAT_PAROLE_DRAWS;
                    o.Unfriendly = (int)(o.Unfriendly * AISettings.TIT_FOR_TAT_PAROLE_FACTOR);
                }
                o.Stack = StackFor(o.Unfriendly);
                sum += o.Stack;
            }
            _cummulatedStack = sum;
        }

        private static int StackFor(int unfriendly)
        {
            if (unfriendly >= 100) { return AISettings.TIT_FOR_TAT_TRIGGER_N100; }
            if (unfriendly >= 20) { return AISettings.TIT_FOR_TAT_TRIGGER_N20; }
            if (unfriendly >= 3) { return AISettings.TIT_FOR_TAT_TRIGGER_N3; }
            if (unfriendly >= 1) { return AISettings.TIT_FOR_TAT_TRIGGER_N1; }
            return 0;
        }

        /// <summary>
        /// The alliance with the highest stack, more unfriendly moves breaking ties; null when no
        /// alliance has a stack.
        /// </summary>
        public AllianceModel GetMostEvilAlliance()
        {
            AllianceModel worst = null;
            Offender worstRecord = null;
            foreach (KeyValuePair<AllianceModel, Offender> entry in offenders)
            {
                Offender o = entry.Value;
                if (o.Stack <= 0) { continue; }
                if (worstRecord == null || o.Stack > worstRecord.Stack ||
                    (o.Stack == worstRecord.Stack && o.Unfriendly > worstRecord.Unfriendly))
                {
                    worst = entry.Key;
                    worstRecord = o;
                }
            }
            return worst;
        }

        /// <summary>
        /// A uniform pick among the alliances with a stack; null when there is none.
        /// </summary>
        public AllianceModel GetRandomAlliance()
        {
            List<AllianceModel> stacked = offenders.Where(e => e.Value.Stack > 0).Select(e => e.Key).ToList();
            if (stacked.Count == 0) { return null; }
            return stacked[Util.Rnd.Next(0, stacked.Count)];
        }

        public void CleanAllianceFromMap(AllianceModel alliance)
        {
            Offender o;
            if (alliance != null && offenders.TryGetValue(alliance, out o))
            {
                _cummulatedStack -= o.Stack;
                offenders.Remove(alliance);
            }
        }

        public void Reset()
        {
            offenders.Clear();
            _cummulatedStack = 0;
        }

        public int CummulatedStack
        {
            get { return _cummulatedStack; }
        }
    }
}
