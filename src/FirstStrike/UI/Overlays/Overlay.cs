/*
 * Base for overlays that are shown by moving them to their parent's origin and hidden by moving
 * them 100 units along x, rather than by deactivating them. Start caches the parent Menuswitcher,
 * registers the game-status listener and then calls the subclass's OnStart; OnDestroy runs
 * OnBaseDestroy before removing the listener. Show and Hide also toggle
 * menuSwitcher.vectorparents[5], turning it off while an overlay is visible.
 */
using UnityEngine;
using Models;

namespace FirstStrike.UI.Overlays
{
    public abstract class Overlay : GameStatusListenerMonoBehaviour, IOverlay {
        #region PROTECTED MEMBERS
        protected Menuswitcher menuSwitcher;
        #endregion

        public abstract void OnStart();
        public abstract void OnBaseDestroy();

        #region UNITY METHODS

        private void Start() {
            menuSwitcher = transform.GetComponentInParent<Menuswitcher>();
            SetupGameStatusListener();
            OnStart();
        }

        void OnDestroy() {
            OnBaseDestroy();
            TearDownGameStatusListener();
            menuSwitcher = null;
        }

        #endregion

        #region PUBLIC VIRTUAL METHODS

        public virtual void Show() {
            _isVisible = true;

            this.transform.localPosition = new Vector3(000, 000, 000);
            // Needs Start to have cached menuSwitcher; the element is toggled only when it exists.
            if (menuSwitcher.vectorparents[5]) { menuSwitcher.vectorparents[5].SetActiveRecursively(false); }
        }

        public virtual void Hide() {
            this.transform.localPosition = new Vector3(100, 000, 000);
            if (menuSwitcher.vectorparents[5]) { menuSwitcher.vectorparents[5].SetActiveRecursively(true); }
            _isVisible = false;
        }
        #endregion

        #region GAMESTATUPDATABLE CONTRACT
        private bool _isVisible;
        public bool IsVisible {
            get {
                return _isVisible;
            }
        }
        #endregion
    }
}
