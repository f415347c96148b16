using System;

namespace AI
{
    /// <summary>
    /// Raised by a DecisionMapEntry when its alliance's rocket total changes.
    /// </summary>
    public class NumOfWeaponsChangedArgs : EventArgs
    {
        /// <summary>
        /// The alliance's new rocket total (cruise, IRBM and ICBM).
        /// </summary>
        public int NumWeapons { get; set; }
    }
}
