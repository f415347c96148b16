namespace FirstStrike.Player
{
    /// <summary>
    /// Callers get an IPlayer without choosing a concrete human or computer type.
    /// </summary>
    public interface IPlayerFactory
    {
        /// <summary>
        /// Creates a new human or AI player.
        /// </summary>
        /// <returns>IPlayer object</returns>
        /// <param name="isHumanPlayer">Set TRUE if you want a human player</param>
        IPlayer CreatePlayer(bool isHumanPlayer);

    }
}
