using System;

namespace AI
{
    /// <summary>
    /// Tells the listeners of TechTree.TechTreeUpdateEvent what a tech level change affects.
    /// </summary>
    public class TechTreeUpdateArgs : EventArgs
    {
        public enum UpdateTypes
        {
            GlobalUnlockWeaponDisplay,
            FogOfWarEnd,
            RecalculateWeaponBarCapacity,
            RecalculateMaxHealth,
            RefreshWeaponBarDisplay,
            HUDHighlightAvailable
        }

        public UpdateTypes Type { get; set; }
    }
}
