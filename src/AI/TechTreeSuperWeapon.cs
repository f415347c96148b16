namespace AI
{
    /// <summary>
    /// One super weapon of an alliance's tech tree and the step it has reached.
    /// </summary>
    public class TechTreeSuperWeapon
    {
        public enum WeaponStates
        {
            Idle,
            CanResearch,
            CanBuild,
            CanUse
        }

        public TechTreeSuperWeapon(SuperWeaponTypes type)
        {
            Type = type;
            State = WeaponStates.Idle;
        }

        public SuperWeaponTypes Type { get; private set; }

        public WeaponStates State { get; set; }
    }
}
