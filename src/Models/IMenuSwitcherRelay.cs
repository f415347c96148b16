/*
 * Relay contract for registering and unregistering menu switcher relay senders.
 */
namespace Models
{
    public interface IMenuSwitcherRelay
    {

        void RegisterSender(IMenuSwitcherRelaySender sender);

        void UnregisterSender(IMenuSwitcherRelaySender sender);
    }
}
