namespace AI
{
    /// <summary>
    /// One rocket in flight. The rocket may have been destroyed since, so callers test it
    /// against null.
    /// </summary>
    public class RocketMapEntry
    {
        private readonly NRocket rocket;

        public RocketMapEntry(NRocket rocket)
        {
            this.rocket = rocket;
        }

        public NRocket ReturnRocket
        {
            get { return rocket; }
        }
    }
}
