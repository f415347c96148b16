/*
 * Runs a match: it creates the alliances, keeps the game state and broadcasts every change, and
 * paces AI turns by how often the human player interacts. StartGame calls InitGame, builds the
 * human alliance and its opponents, and attaches the interaction handler before entering Started;
 * StopGame and ResetGame undo those steps. Destroyed alliances report back through OnDestroyed,
 * are removed, and leave the outcome to GameOverModel. Global command modes are broadcast as
 * events, and weapon-display unlocks are passed to every alliance in a loop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using FirstStrike.Alerts;
using FirstStrike.Player;
using AI;
using Localization;

namespace Models {
	public class GameModel : ISubject, IGameModel {
		public enum State {
			Init, Started, Paused, Resumed, Stopped, Reset
		}
		
		public event EventHandler GameStateChangedEvent;
		
		public event EventHandler	GlobalStandardCommandModeEvent;
		public event EventHandler GlobalTowardsTrueEndingCommandModeEvent;
		
		private State _gameState;

		/// <summary>
		/// Starts true, is cleared by SetGlobalStandardCommandMode and is restored by ResetGame.
		/// </summary>
		private bool								_standByAtBeginning = true;

		private IGameView							view;

		private List<AllianceModel>					_alliances;
		private AllianceModel						_playerAlliance;
		
		/// <summary>
		/// These fields hold the time of the last interaction, the most recent gaps between
		/// interactions (at most five), and the median of those gaps, which GetActionDelay uses to
		/// pace the AI alliances.
		/// </summary>
		private float								lastUserInteraction;
		private List<float>							userInteractionInterval;
		private float								_userInteractionMedian;

		private GameOverModel						gameOver;
		
		private IPlayerFactory						playerFactory;
		
		private bool								_towardsTrueEnding = false;
		
		private float								_totalDamage;
		
		private IMenuSwitcherRelay					_menuSwitcherRelay;
		
		public GameModel(IPlayerFactory playerFactory)
		{
			this.playerFactory = playerFactory;
			_alliances = new List<AllianceModel>();			
		}
		
		/// <summary>
		/// The field is still null at this point, so a PlayerFactory is always created.
		/// </summary>
		public GameModel()
		{
			_alliances = new List<AllianceModel>();
			
			if (playerFactory == null) {
				playerFactory = new PlayerFactory();
			}
		}
		
		public void SetView(IObserver view) {
			this.view = (IGameView)view;
			// The relay must exist before GameOverModel is built, because that constructor
			// registers with GetMenuSwitcherRelay.
			_menuSwitcherRelay = new MenuSwitcherRelay(this.view.GetMenuSwitcher());
			gameOver = new GameOverModel(this);
			if (view != null) {
				this.view.Harvest();
			}
		}

		/// <summary>
		/// With isRestarting, the opponents recorded in PlayerSelection are reused instead of
		/// drawing new ones. Started is published last, so state listeners see the alliances and
		/// the attached interaction handler.
		/// </summary>
		public void StartGame (bool isRestarting) {
			InitGame ();
			CreateAlliances (isRestarting);
			view.StartInvokeRepeating();
			Debug.LogWarning("Register UserInteraction on " + (_playerAlliance.GetPlayer() as HumanPlayer));
			(_playerAlliance.GetPlayer() as HumanPlayer).UserInteractionEvent += OnUserInteraction;
			UpdateGameState(State.Started);
		}

		public void PauseGame () {
			UpdateGameState(State.Paused);
		}

		public void ResumeGame () {
			UpdateGameState(State.Resumed);
		}
		
		public void StopGame () {
			Debug.LogWarning("UNregister UserInteraction on " + (_playerAlliance.GetPlayer() as HumanPlayer));
			(_playerAlliance.GetPlayer() as HumanPlayer).UserInteractionEvent -= OnUserInteraction;
			view.StopInvokeRepeating();
			UpdateGameState(State.Stopped);
		}
		
		public void ResetGame () {
			// A paused game is stopped first, so the interaction handler and the repeating invoke
			// are released before reset.
			// Weapons in flight or built belong to the match being reset (see IWeapon); they go
			// while still active.
			foreach (IWeapon weapon in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IWeapon>()) {
				weapon.Reset();
			}
			if (_gameState == State.Paused) {
				StopGame();
			}
			UpdateGameState(State.Reset);
			// Interaction history and the global modes go back to their starting values; unlike
			// InitGame, the median is set to 0 here.
			userInteractionInterval = new List<float>();
			lastUserInteraction = Time.time;
			_standByAtBeginning = true;
			_towardsTrueEnding = false;
			_userInteractionMedian = 0f;

			// Nations are reset through their views, then each alliance; the list and the player
			// reference are cleared last.
			foreach (NationView nv in UnityNationViews) {
				nv.GetModel().Reset();
			}
			
			foreach (AllianceModel am in _alliances) {
				am.Reset();
			}
			_alliances.Clear();
			_playerAlliance = null;
		}
		
		private void InitGame () {
			UpdateGameState(State.Init);
			UsedAlliances.GetInstance().Reset();
			userInteractionInterval = new List<float>();
			lastUserInteraction = Time.time;
			// The median starts halfway through the AI interval for the current difficulty (bounds
			// 2 and 6 give 4) until real interactions replace it.
			_userInteractionMedian = (AISettings.AI_INTERACTION_INTERVAL_MAX[HardCoreInt] + AISettings.AI_INTERACTION_INTERVAL_MIN[HardCoreInt]) / 2f;
		}

		private void CreateAlliances(bool isRestarting) {
			if (isRestarting) {
				CreateAlliancesFromPlayerSelection();				
			} else {
				CreateAlliancesFromScratch();
			}
		}

		private void CreateAlliancesFromScratch() {
			Debug.Log("CreateAlliancesFromScratch");
			
			PlayerSelection ps = PlayerSelection.Instance;
			
			// The human alliance is added first and counts toward this total, so the loop below
			// adds enemies until _alliances holds NumCPUEnemies + 1 entries.
			int numberOfAlliances = ps.NumCPUEnemies + 1;// +1 for human player
			int unlockedAlliances = UnlockManager.Instance.GetNumOfUnlockedAlliances();
			_playerAlliance = AddAlliance(ps.AllianceName, playerFactory.CreatePlayer(true));
			view.SetupAlliance(_playerAlliance);
			
			// Candidates are all names except the player's and NOTSET, shuffled.
			List<UsedAlliances.AllianceName> allianceNames = Enum.GetValues(typeof(UsedAlliances.AllianceName)).Cast<UsedAlliances.AllianceName>().ToList();
			allianceNames.Remove(ps.AllianceName);
			allianceNames.Remove(UsedAlliances.AllianceName.NOTSET);
			allianceNames.Shuffle();
			
			int maxLockedAlliances = Math.Min(AISettings.MAX_LOCKED_ALLIANCES, allianceNames.Count - unlockedAlliances);
			
			int allianceNamesIndex = 0;
			// Unlocked names are always taken; locked ones only while the cap lasts, and never
			// China. If the names run out, there are fewer opponents. Each pick is stored in
			// PlayerSelection so that a restart rebuilds the same line-up. Example: 2 CPU enemies,
			// cap 1, shuffled [locked A, locked B, unlocked C] picks A, skips B and picks C.
			while (_alliances.Count < numberOfAlliances && allianceNamesIndex < allianceNames.Count)
			{
				UsedAlliances.AllianceName allianceName = allianceNames[allianceNamesIndex];
				
				bool isAllianceUnlocked = UnlockManager.Instance.IsAllianceUnlocked(allianceName);
				AllianceModel m = null;
				if (isAllianceUnlocked) {
					m = AddAlliance(allianceName, playerFactory.CreatePlayer(false));
					view.SetupAlliance(m);
					ps.AddEnemyAllianceName(allianceName);
				} else if (maxLockedAlliances > 0 && allianceName != UsedAlliances.AllianceName.China) {
					m = AddAlliance(allianceName, playerFactory.CreatePlayer(false));
					view.SetupAlliance(m);
					ps.AddEnemyAllianceName(allianceName);
					--maxLockedAlliances;
				}
				allianceNamesIndex++;
			}
		}

		private void CreateAlliancesFromPlayerSelection () {
			PlayerSelection ps = PlayerSelection.Instance;
			
			_playerAlliance = AddAlliance(ps.AllianceName, playerFactory.CreatePlayer(true));
			view.SetupAlliance(_playerAlliance);

			AllianceModel m = null;
			foreach (UsedAlliances.AllianceName allianceName in ps.EnemyAllianceNameList) {
				m = AddAlliance(allianceName, playerFactory.CreatePlayer(false));
				view.SetupAlliance(m);
			}
		}

		/// <summary>
		/// Records the gap since the previous interaction and keeps the five most recent gaps. One
		/// gap is its own median. For gaps 3, 1, 4, 2 the sorted list 1, 2, 3, 4 averages indices 2
		/// and 1, which gives 2.5. With an odd count, both indices point at the middle element.
		/// </summary>
		private void OnUserInteraction (object sender, EventArgs args) {
			userInteractionInterval.Add (Time.time - lastUserInteraction);
			lastUserInteraction = Time.time;
			
			while(userInteractionInterval.Count > 5) {
				userInteractionInterval.RemoveAt(0);
			}

			var l = userInteractionInterval.Count;
			if (l < 2) {
				_userInteractionMedian = userInteractionInterval.Sum()/l;
			} else {
				List<float> sorted = userInteractionInterval.OrderBy(i => i).ToList();
				_userInteractionMedian = sorted.ElementAt(l/2) + sorted.ElementAt((l-1)/2);
				_userInteractionMedian /= 2;
			}
		}

		/// <summary>
		/// Gives 0 for normal mode and 1 for hardcore, used as the index into the AISettings
		/// interval arrays.
		/// </summary>
		public int HardCoreInt {
			get {
				int i = 0;
				if (PlayerSelection.Instance.HardcoreMode) {i = 1;}
				return i;
			}
		}

		public float GetActionDelay () {
			// The median is clamped into the difficulty's interval; with bounds 2 and 6, a median
			// of 1 becomes 2, so the result lies between 1.5 and 2.5.
			float mrt = Mathf.Min(Mathf.Max(AISettings.AI_INTERACTION_INTERVAL_MIN[HardCoreInt], _userInteractionMedian), AISettings.AI_INTERACTION_INTERVAL_MAX[HardCoreInt]);
			//we randomize a little bit so the 3 enemies won't sync to much.
			return UnityEngine.Random.Range(mrt * 0.75f, mrt * 1.25f);			
		}

		public float GetInitalActionDelay() {
		 	return UnityEngine.Random.Range(AISettings.AI_INTERACTION_INTERVAL_MIN[HardCoreInt], AISettings.AI_INTERACTION_INTERVAL_MAX[HardCoreInt]);
		}
				
		public void CallDecisionMapRecalculation() {
			DecisionMap.Instance.Recalculate();
		}
		
		/// <summary>
		/// Leaves both the standby phase and true-ending mode before notifying subscribers.
		/// </summary>
		public void SetGlobalStandardCommandMode () {
			_standByAtBeginning = false;
			_towardsTrueEnding = false;
			
			if (GlobalStandardCommandModeEvent != null) {
				GlobalStandardCommandModeEvent(this, new EventArgs());
			}
		}
		
		public void GlobalUnlockWeaponDisplay() {
			foreach (AllianceModel am in _alliances) {
				am.GlobalUnlockWeaponDisplay();
			}
		}
		
		public void SetGlobalTowardsTrueEndingCommandMode () {
			_towardsTrueEnding = true;
			
			if (GlobalTowardsTrueEndingCommandModeEvent != null) {
				GlobalTowardsTrueEndingCommandModeEvent(this, new EventArgs());
			}
		}
		
		public void CheckForTrueEnding() {
			gameOver.CheckForTrueEnding();
		}
		
		/// <summary>
		/// Player and alliance are linked both ways before SetUp, which subscribes to the player's
		/// DME; the destruction handler is also attached before SetUp.
		/// </summary>
		private AllianceModel AddAlliance (UsedAlliances.AllianceName allianceName,IPlayer player) {
			AllianceModel allianceModel = view.GetAlliance(allianceName);
			allianceModel.SetPlayer(player);
			player.InitWithAlliance(allianceModel);
			
			allianceModel.OnDestroyed += OnAllianceDestroyed;
			allianceModel.SetUp(this);
			
			_alliances.Add (allianceModel);
			return allianceModel;
		}

		private void OnAllianceDestroyed (AllianceModel destroyedAlliance) {
			RemoveAlliance(destroyedAlliance);
		}

		/// <summary>
		/// The alliance leaves the list before CheckForGameOver, whose win test counts the
		/// alliances that remain.
		/// </summary>
		private void RemoveAlliance (AllianceModel alliance) {
			alliance.TearDown();
			alliance.OnDestroyed -= OnAllianceDestroyed;
			_alliances.Remove (alliance);
			Debug.LogWarning("removed alliance " + alliance.Name + "("+alliance.IsHuman+")");
			gameOver.CheckForGameOver(alliance);
		}

		/// <summary>
		/// Listeners receive empty EventArgs and read the new state through GetGameState.
		/// </summary>
		private void UpdateGameState (State newState) {
			_gameState = newState;
			if (GameStateChangedEvent != null) {
				GameStateChangedEvent(this,new EventArgs());
			}
		}

		public State GetGameState () {
			return _gameState;
		}

		public List<AllianceModel> GetAlliancesList () {
			return _alliances;
		}

		public AllianceModel GetPlayerAlliance () {
			return _playerAlliance;
		}

		public static List<NationView> UnityNationViews {
			get { 
				return GameView.GetAllNationViews();
			}
		}

		/// <summary>
		/// Needs at least one nation view: Range(0, 0) returns 0, and indexing an empty list
		/// throws.
		/// </summary>
		public NationModel GetRandomNation () {
			List<NationModel> nations = new List<NationModel> ();
			foreach (NationView nv in UnityNationViews) nations.Add(nv.GetModel());
			return nations[UnityEngine.Random.Range(0, nations.Count)];
		}
		
		public bool StandByAtBeginning {
			get {
				return _standByAtBeginning;
			}
		}
		
		public bool TowardsTrueEnding {
			get {
				return _towardsTrueEnding;
			}
		}
		
		public IMenuSwitcherRelay GetMenuSwitcherRelay() {
			return _menuSwitcherRelay;
		}

		public float TotalDamage {
			get {
				return _totalDamage;
			}
		}
		
		public void AddTotalDamage () {
			_totalDamage += 9;
		}
	}
}
