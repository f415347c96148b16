/*
 * Returns a new HumanPlayer when isHumanPlayer is true and a new AIPlayer otherwise.
 */
using FirstStrike.Player;

namespace FirstStrike.Player {
    public class PlayerFactory : IPlayerFactory {
        public IPlayer CreatePlayer(bool isHumanPlayer) {
            if (isHumanPlayer) {
                return new HumanPlayer();
            } else {
                return new AIPlayer();
            }
        }
    }
}
