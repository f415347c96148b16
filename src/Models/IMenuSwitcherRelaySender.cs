/*
 * Sender contract exposing one event that carries MenuSwitcherRelayArgs.
 */
using System;

namespace Models
{
    public interface IMenuSwitcherRelaySender
    {

        event EventHandler<MenuSwitcherRelayArgs> MenuSwitcherRelayEvent;

    }
}
