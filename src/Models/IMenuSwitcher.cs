/*
 * Menu switcher contract: true-ending and game-over won or lost animations, plus general and
 * surrender alert requests.
 */
using UnityEngine;

using FirstStrike.Alerts;

namespace Models
{
    public interface IMenuSwitcher
    {
        void ShowTrueEndingAnimation();

        void ShowGamoverLostAnimation();

        void ShowGamoverWonAnimation();

        void RequestAlert(MenuSwitcherAlert alert);

        void RequestSurrenderAlert(SurrenderAlert alert);
    }
}
