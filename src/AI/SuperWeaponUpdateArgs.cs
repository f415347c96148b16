using System;

namespace AI
{
    /// <summary>
    /// Raised by TechTree.SuperWeaponUpdateEvent with the weapon and the state it is in now.
    /// </summary>
    public class SuperWeaponUpdateArgs : EventArgs
    {
        public SuperWeaponTypes WeaponType { get; set; }

        public TechTreeSuperWeapon.WeaponStates WeaponState { get; set; }
    }
}
