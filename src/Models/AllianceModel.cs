/*
 * Models one alliance during a match. It holds the alliance's nations, a tech tree and a
 * super-weapon manager, and passes work on to its player and view. GameModel links the player and
 * then calls SetUp, which wires the tech-tree, highlight, weapon-count and game-state handlers;
 * TearDown removes them again. Nations move between alliances through AcquireNation and
 * LooseNation. When the last nation leaves, the alliance stops, may request a surrender alert from
 * the menu relay, and raises OnDestroyed so the game model can remove it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using CydaNix;
using FirstStrike.Player;
using FirstStrike.Alerts;
using AI;

namespace Models
{
	public class AllianceModel : GameStatusListener, ISubject, IMenuSwitcherRelaySender
	{
		public delegate void OnDestroyedHandler(AllianceModel destroyedAlliance);
		
		public event OnDestroyedHandler OnDestroyed;
		public event EventHandler<NationCollectionUpdateArgs> NationCollectionUpdateEvent;
		public event EventHandler<MenuSwitcherRelayArgs> MenuSwitcherRelayEvent;
		
		private IGameModel gameModel;
				
		private UsedAlliances.AllianceName		_name;
		private IAllianceView					view;
		private bool							_running;
		protected static UsedAlliances.AllianceName	_playerAlliance = UsedAlliances.AllianceName.NOTSET;
		private List<NationModel>				_nations;
		private string							_locName;

		private TechTree						techTree;

		/// <summary>
		/// True while a highlight started by HighlightAllianceNations is running; only the view's
		/// completion callback clears it.
		/// </summary>
		private bool							higlightActive = false;
		
		private IPlayer	player;
		
		private float	creationTime;
		
		private SuperWeaponManagerModel			_superWeaponManager;
		
		
		public AllianceModel(UsedAlliances.AllianceName name)
		{
			// Claims the name in the shared UsedAlliances registry and throws if the registry
			// refuses it, so a name can't be claimed twice until GameModel.InitGame resets the
			// registry.
			if (!(UsedAlliances.GetInstance().UseAlliance(name))) {
				throw new Exception("Trying to initalize already assigned aliance(" + name + ")");
			}
		
			_name = name;
			_locName = Localization.LocalizationManager.getLocalizedString(name.ToString().ToLower(), "---");

			_running = false;
			higlightActive = false;
			
			_nations = new List<NationModel>();
			
			techTree = new TechTree(this);
			
			creationTime = Time.time;
		}

		public void SetView(IObserver view) {
			this.view = (IAllianceView)view;				
		}
		
		/// <summary>
		/// SetPlayer and SetView must come first, because this subscribes to player.DME and asks
		/// the view for the super-weapon manager. The Setup notification goes out only after every
		/// handler is wired, and super weapons come last since they read IsHuman.
		/// </summary>
		public void SetUp(IGameModel gameModel) {
			techTree.TechTreeUpdateEvent += HandleTechTreeUpdateEvent;
			
			HighlightController.HighlightEvent += HandleHighlightEvent;
			
			this.gameModel = gameModel;
			SetupGameStatusListener (this.gameModel);
			this.gameModel.GetMenuSwitcherRelay().RegisterSender(this);
						
			player.DME.NumOfWeaponsChangedEvent += HandleNumOfWeaponsChangedEvent;
			
			techTree.SetUpGameModelHandlers();
			player.SetUpGameModelHandlers();
			
			if (NationCollectionUpdateEvent != null) {
				NationCollectionUpdateArgs args = new NationCollectionUpdateArgs();
				args.Type = NationCollectionUpdateArgs.UpdateType.Setup;
				NationCollectionUpdateEvent(this, args);
			}
			
			SetUpSuperWeapons();
		}
		
		/// <summary>
		/// Runs while gameModel is still set, because unregistering from the relay needs it.
		/// gameModel is null afterwards, so Act falls back to an infinite delay.
		/// </summary>
		public void TearDown () {
			TearDownSuperWeapons();
			
			player.DME.NumOfWeaponsChangedEvent -= HandleNumOfWeaponsChangedEvent;
			
			player.TearDown();
			techTree.TearDownGameModelHandlers();
			
			gameModel.GetMenuSwitcherRelay().UnregisterSender(this);
			TearDownGameStatusListener();
			gameModel = null;
			
			techTree.TechTreeUpdateEvent -= HandleTechTreeUpdateEvent;
			HighlightController.HighlightEvent -= HandleHighlightEvent;

			_running = false;
			higlightActive = false;
			
			techTree.Reset();
		}
		
		private void SetUpSuperWeapons () {
			// Comes from the view; it is given this alliance's tech tree and marked human only on
			// the player's side.
			_superWeaponManager = view.GetOrCreateSuperWeaponManager ();
			_superWeaponManager.Init(techTree);
			if (IsHuman) {
				_superWeaponManager.SetAsHuman();
			}
		}

		private void TearDownSuperWeapons () {
			_superWeaponManager.Reset();
			_superWeaponManager = null;
		}
		
		public void SetPlayer(IPlayer player) {
			this.player = player;
		}

		public IPlayer GetPlayer() {
			return player;
		}	

		public void AddNation (NationModel n) {	
			// Duplicates are ignored; otherwise the nation gets a back-reference, which
			// AcquireNation later uses to find its current owner.
			if (_nations.Contains (n)) {
				return;
			} else {
				_nations.Add (n);
				n.SetAlliance ( this);
			}
		}
		
		public void LooseNation (NationModel n) {
			
			// Nations it doesn't hold are ignored, so only a real removal can reach
			// CheckForDestruction; the back-reference is cleared before the list entry goes.
			if(!_nations.Contains (n)) {
				return;
			} else {
				n.RemoveAlliance();
				_nations.Remove (n);
			}
			
			CheckForDestruction();
		}
		
		public void AcquireNation (NationModel n) {
			// If this was the old owner's last nation, that owner is destroyed during this call,
			// and GameModel tears it down and checks for game over, before this alliance adds the
			// nation.
			if (n.Alliance != null) {
				n.Alliance.LooseNation (n);
			}
			AddNation (n);
		}
		
		public void Surrender () {
			// Always takes index 0 because each LooseNation shrinks the list; only the final
			// removal leaves zero nations and triggers destruction.
			while (_nations.Count > 0) {
				LooseNation(_nations[0]);
			}
		}

		public void SetDirtyFlag() {
			DME.SetDirtyFlag();
		}

		public void ReportFirstStrikeFrom (AllianceModel alliance) {
			player.ReportFirstStrikeFrom(alliance);
		}
		
		private void HandleHighlightEvent(object sender, EventArgs e) {
			HighlightAllianceNations();
		}

		public void HighlightAllianceNations() {
			// Requests that arrive while a highlight is running are dropped.
			if(!higlightActive) {
				higlightActive = true;
				view.HighlightAllianceNations(() => {
					higlightActive = false;	
				});
			}
		}
		
		/// <summary>
		/// Lets the player act, then returns the delay until the next call; if the game model
		/// throws, for example when it is null after TearDown, positive infinity is returned.
		/// </summary>
		public float Act () {
			player.Act();
						
			try {
				return gameModel.GetActionDelay();
			} catch (System.Exception) {
				return float.PositiveInfinity;
			}
		}
		
		public List<NationModel> Nations {
			get	{ 
				return _nations;
			}
		}
	
		public TechTree GetTechTree () {
			return techTree;
		}
		
		public IGameModel GetGameModel() {
			return gameModel;
		}
		
		public UsedAlliances.AllianceName Name {
			get {
				return _name;
			}
		}
		
		public bool IsHuman {
			get {
				return player.IsHuman;
			}
		}
		
		public bool IsAI {
			get {
				return !player.IsHuman;
			}
		}

		public DecisionMapEntry DME {
			get {
				return player.DME;
			}
		}
		
		private void HandleTechTreeUpdateEvent(object sender, TechTreeUpdateArgs e) {
			switch (e.Type) {
				case TechTreeUpdateArgs.UpdateTypes.GlobalUnlockWeaponDisplay:
					gameModel.GlobalUnlockWeaponDisplay();
					break;
				case TechTreeUpdateArgs.UpdateTypes.FogOfWarEnd:
					EndFogOfWar();
					break;
			}
		}

		private void HandleNumOfWeaponsChangedEvent(object sender, NumOfWeaponsChangedArgs e) {
			// Only AI alliances stop at zero weapons; while heading for the true ending, each such
			// stop checks again whether any rockets remain.
			if (IsAI && e.NumWeapons == 0) {

				StopAlliance();

				if (gameModel.TowardsTrueEnding) {
					gameModel.CheckForTrueEnding();
				}
			}
		}
		
		public void GlobalUnlockWeaponDisplay() {
			player.GlobalUnlockWeaponDisplay();
			if (NationCollectionUpdateEvent != null) {
				NationCollectionUpdateArgs args = new NationCollectionUpdateArgs();
				args.Type = NationCollectionUpdateArgs.UpdateType.RefreshDisplay;
				NationCollectionUpdateEvent(this, args);
			}
		}
		
		public void EndFogOfWar() {
			view.EndFogOfWar();
		}
				
		public void StartConquer(float delay, NationModel targetNation) {
			view.StartConquer(delay, targetNation);
		}
		
		/// <summary>
		/// The nation's former owner may be destroyed here. On the human side, fog is cleared at a
		/// point 5 units along the nation's up direction from its position, and continent-conquest
		/// unlocks are checked.
		/// </summary>
		public void Conquer(NationModel targetNation) {
			AcquireNation(targetNation);
			targetNation.CurrentState = NationState.States.active;

			if (IsHuman) {				
				WriteFogAlpha.Instance.WriteAnArea(targetNation.Transform.position + targetNation.Transform.up * 5f);
				UnlockManager.Instance.CheckContinentConquer(targetNation);
			}
		}
		
		public bool Running {
			get {
				return _running;
			}
		}
		
		/// <summary>
		/// The tech tree jumps to the level the view gives, the first action delay is randomized
		/// within the AI interval, and every held nation becomes active; weapon bars appear only
		/// for the human player's nations.
		/// </summary>
		protected override void HandleGameStateStarted() {
			techTree.FastForwardLevelsTo(view.GetTechTreeStart());
			_running = true;
			view.SetActionDelay(gameModel.GetInitalActionDelay());
			view.ActivateEmblem(_running);
			foreach (NationModel n in _nations) {
				n.CurrentState = NationState.States.active;
				if (IsHuman) {
					n.ShowWeaponBar();
				}									
			}
		}
		
		protected override void HandleGameStatePaused() {
			PauseAlliance();
		}
		
		protected override void HandleGameStateResumed() {
			ResumeAlliance();
		}
		
		protected override void HandleGameStateStopped() {
			StopAlliance();
		}

		public SuperWeaponManagerModel SuperWeaponManager {
			get {
				return _superWeaponManager;
			}
		}

		public string LocName {
			get {
				return _locName;
			}
		}

		public Material HighlightingMaterial {
			get {
				return view.GetMaterialHighlighter();
			}
		}
		
		public Transform GetEmblemTransform() {
			return view.GetEmblemTransform();
		}
		
		/// <summary>
		/// Pause and resume only flip the flag; StopAlliance also pushes an infinite delay to the
		/// view and switches off the emblem.
		/// </summary>
		private void PauseAlliance() {
			_running = false;
		}
		
		private void ResumeAlliance() {
			_running = true;
		}

		private void StopAlliance() {
			_running = false;
			view.SetActionDelay(float.PositiveInfinity);
			view.ActivateEmblem(_running);
		}
		
		/// <summary>
		/// After this, player and view are null, so SetPlayer and SetView must be called again
		/// before the next SetUp.
		/// </summary>
		public void Reset() {
			TearDown();
			player = null;
			higlightActive = false;
			_nations = new List<NationModel>();
			view.Reset();
			view = null;
		}
		
		private void CheckForDestruction() {
			if (_nations.Count <= 0) {
				Debug.Log ("Alliance destroyed/surrendered: " + Name);
				StopAlliance();
				
				// Read after stopping but before the notifications, so the alert can tell an
				// ordered surrender apart from losing every nation.
				var wasNotSurrendered = player.GetCommandMode() != Subcommandante.CommandMode.Surrender;
				
				// Surrender alerts are sent only for AI alliances, but OnDestroyed is raised for
				// the human alliance too.
				if (MenuSwitcherRelayEvent != null && !IsHuman) {
					MenuSwitcherRelayArgs args = new MenuSwitcherRelayArgs();
					args.Type = MenuSwitcherRelayArgs.RelayTypes.RequestSurrenderAlert;
					args.SurrenderAlert = new SurrenderAlert(Name, wasNotSurrendered);
					MenuSwitcherRelayEvent(this, args);
				}
				
				if (OnDestroyed != null) {
					OnDestroyed(this);
				}
			}
		}

	}
}
