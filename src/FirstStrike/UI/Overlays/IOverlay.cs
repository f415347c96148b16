/*
 * Overlay contract with start and base-destroyed hooks, plus show and hide.
 */
namespace FirstStrike.UI.Overlays
{
        public interface IOverlay
        {
            void OnStart();

            void OnBaseDestroy();

            void Show();

            void Hide();
        }
}
