/*
 * Models one nation on the map: it owns the nation's health, arsenal and state objects, hands
 * drawing and animation to an INationView, and runs the actions an agent or player starts (build,
 * disarm, expand, research, launch, intercept). Each action sets CurrentState to a busy state and
 * passes the work to the view; the matching On... callback then ends in CleanUpAction, which
 * returns the nation to active or idle. SetView must run before anything that reads the view, its
 * transform or the graphics manager. SetAlliance subscribes to alliance and tech-tree events, and
 * RemoveAlliance detaches them. A cobalt hit parks the real state in cobaltStateMemory until
 * OnCobaltHitDone restores it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using FirstStrike.Alerts;
using AI;

namespace Models{

public class NationModel : ISubject, IMenuSwitcherRelaySender
{
	//VIEW DEPENDENCIES:
	private INationView view;
	private Transform viewTransform;

	/// <summary>
	/// Arsenal, health and state are created in the constructor and set to null by Reset.
	/// </summary>
	private NationArsenal arsenal; 
	private NationHealth _health; 
	private NationState state;

	/// <summary>
	/// State to return to after a cobalt hit; while the nation is cobalt, the CurrentState setter
	/// writes here instead of to the state object.
	/// </summary>
	private NationState.States cobaltStateMemory;

	//public flags etc
	private int _numExpansions;
	/// <summary>
	/// Counts successful launches; set back to zero when the nation is destroyed, together with the
	/// expansion count.
	/// </summary>
	private int _numAttacksOverall;
	/// <summary>
	/// Set by RequestQuickDefend and GetAircraftList when a nearby enemy rocket or aircraft targets
	/// a nation of this alliance.
	/// </summary>
	private bool isAttackingPlayer;
	/// <summary>
	/// Branch that Research locked in the tech tree; OnReseached or AbortResearching releases it
	/// and sets NOT_SET again.
	/// </summary>
	private TechTree.Branches currentlyResearching = TechTree.Branches.NOT_SET;

	//materials
	private IGraphicsManager graphicsManager;
	private Material _nationMaterial;
	private Material _overlayMaterial;
	private bool _isOverlayActive;

	public event EventHandler NationUpdateEvent;
	public event Action NationDestroyedEvent;
	public event Action MaterialChanged;
	public event EventHandler CobaltImpactEvent;

    public event EventHandler AllianceAssignedEvent;

	public event EventHandler<MenuSwitcherRelayArgs> MenuSwitcherRelayEvent;

	public bool ExpandOnDestroyed {get;set;}
	public bool FlaggedForHighlighting {get;set;}

	IMenuSwitcherRelay menuSwitcherRelay;

	/// <summary>
	/// NationState subscribes to this model's AllianceAssignedEvent in its constructor, so each
	/// later SetAlliance reloads its neighbor list and sets it active.
	/// </summary>
	public NationModel()
	{
		_health = new NationHealth(this);
		arsenal = new NationArsenal(this);
		state = new NationState(this);
	}

	/// <summary>
	/// Only an INationView is kept; any other observer leaves view null, and the cached transform
	/// and graphics manager keep their previous values.
	/// </summary>
	public void SetView(IObserver view) 
	{
		this.view = view as INationView;
		if(this.view != null) {
			viewTransform = this.view.GetGameObjectTransform();
			graphicsManager = this.view.GetGraphicsManager();
		}
	}

	/// <summary>
	/// Handlers are detached from the old alliance first so they are not attached twice.
	/// AllianceAssignedEvent makes NationState set the state to active directly, before
	/// RefreshDisplay picks materials for it.
	/// </summary>
	public void SetAlliance(AllianceModel alliance)
	{
		if(this.Alliance != null) {
			Alliance.NationCollectionUpdateEvent -= HandleNationCollectionUpdateEvent;
			Alliance.GetTechTree().TechTreeUpdateEvent -= HandleTechTreeUpdateEvent;
		}
		
		this.Alliance = alliance;
		Alliance.NationCollectionUpdateEvent += HandleNationCollectionUpdateEvent;
		Alliance.GetTechTree().TechTreeUpdateEvent += HandleTechTreeUpdateEvent;
		Alliance.GetGameModel().GetMenuSwitcherRelay().RegisterSender(this);
        if(AllianceAssignedEvent != null) AllianceAssignedEvent(this, new EventArgs());
		RefreshDisplay();
	}

	/// <summary>
	/// Needs a current alliance, which it dereferences without a check. A destroyed or cobalt
	/// nation keeps its state so it can still be expanded into; a cobalt nation whose remembered
	/// state is not destroyed comes back as idle.
	/// </summary>
	public void RemoveAlliance()
	{
		view.StartCobaltCoroutineKiller();
		Alliance.GetTechTree().TechTreeUpdateEvent -= HandleTechTreeUpdateEvent;
		Alliance.NationCollectionUpdateEvent -= HandleNationCollectionUpdateEvent;
		Alliance = null;
		//quickFix for Expanding from destroyed nations
		if(CurrentState != NationState.States.destroyed &&
		   CurrentState != NationState.States.cobalt  ) {
			CurrentState = NationState.States.idle;
		}
		else if(CurrentState == NationState.States.cobalt && cobaltStateMemory != NationState.States.destroyed) {
			cobaltStateMemory = NationState.States.idle;
		}
		arsenal.Clear();
		view.HideBarAndProgress();
		UpdateWeaponBar();
		FlaggedForHighlighting = false;
	}

	/// <summary>
	/// Health, arsenal and state are set to null only after the refresh calls that still read them;
	/// after this, members that use them would hit null references.
	/// </summary>
	public void Reset()
	{
		if(Alliance != null) RemoveAlliance();
		FlaggedForHighlighting = false;
		state.State = NationState.States.idle;
		UpdateMaterials();
		RefreshDisplay();
		UpdateWeaponBar();
		_health = null;
		arsenal = null;
		state = null;
		view.Reset();
	}

	public void RefreshDisplay()
	{
		UpdateMaterials();
		UpdateWeaponBar();
		ShowWeaponBar();
	}

	/// <summary>
	/// Base material: neutral for idle, active, being acquired or cobalt; the destroy material for
	/// destroyed; busy for researching or acquiring once the weapon display is unlocked; busy for
	/// any other state of a human alliance. In the remaining cases the previous material stays.
	/// </summary>
	public void UpdateMaterials() 
	{
		if(CurrentState == NationState.States.idle ||
		   CurrentState == NationState.States.active ||
		   CurrentState == NationState.States.getaquired ||
		   CurrentState == NationState.States.cobalt) {
			_nationMaterial = graphicsManager.NationNeutral(Alliance);
		}
		else if(CurrentState == NationState.States.destroyed) {
			_nationMaterial = graphicsManager.NationDestroy;
		}
		else if(Alliance.GetPlayer().IsWeaponDisplayUnlocked &&
		   (CurrentState == NationState.States.researching || 
		    CurrentState == NationState.States.aquiring)) {
			_nationMaterial = graphicsManager.NationBusy(Alliance);
		}
		else if(Alliance.IsHuman) {
			_nationMaterial = graphicsManager.NationBusy(Alliance);
		}

		// Highlight takes priority over the cobalt and destroyed overlays, so a selected destroyed
		// nation shows the highlight overlay.
		if(FlaggedForHighlighting) {
			_overlayMaterial = graphicsManager.OverlayHighlight;
			_isOverlayActive = true;
		}
		else if(CurrentState == NationState.States.cobalt) {
			_overlayMaterial = graphicsManager.OverlayCobalt;
			_isOverlayActive = true;
		}
		else if(CurrentState == NationState.States.destroyed) {
			_overlayMaterial = graphicsManager.OverlayDestroyed;
			_isOverlayActive = true;
		}
		else _isOverlayActive = false;


		if(MaterialChanged != null) MaterialChanged();

	}

	/// <summary>
	/// The bar only appears once the alliance's player has unlocked the weapon display.
	/// </summary>
	public void ShowWeaponBar() 
	{
		if(Alliance != null && Alliance.GetPlayer().IsWeaponDisplayUnlocked)   {
			view.ShowWeaponBar();
		}
	}

	public void UpdateWeaponBar() 
	{
			view.UpdateWeaponBar();
	}



	public void SetOutlineActive() { view.SetOutline(true); }
	public void SetOutlineInactive() { view.SetOutline(false); }

	/// <summary>
	/// An impact alert goes through the menu relay only when a listener is attached; SetAlliance
	/// registers this model as a sender.
	/// </summary>
	public void ReceiveAttackWarning(Weapon weapon)
	{
		if(MenuSwitcherRelayEvent != null) {
			var args = new MenuSwitcherRelayArgs();
			args.Type = MenuSwitcherRelayArgs.RelayTypes.RequestAlert;
			args.Alert = new ProspectiveImpactAlert();
			MenuSwitcherRelayEvent(this, args);
		}

		view.ReceiveAttackWarning();
	}

	/// <summary>
	/// Damage is ignored once the nation is destroyed. When health reaches zero or below, any
	/// locked research branch is released and the nation becomes destroyed.
	/// </summary>
	public void ReceiveDamage()
	{
		if (CurrentState != NationState.States.destroyed)  { 
			_health.ReceiveDamage();
			
			if (_health.Health <= 0)  { 
				AbortResearching();
				view.StartCobaltCoroutineKiller();


				// Under cobalt, destroyed goes into the memory instead, and the alliance only
				// loses the nation in OnCobaltHitDone.
				if (CurrentState != NationState.States.cobalt) CurrentState = NationState.States.destroyed;
				else cobaltStateMemory = NationState.States.destroyed;
				_numAttacksOverall = 0;
				_numExpansions = 0;

				
				DestroyRings();
				DestroyExpander();
				CloseRadial();
				view.DeactivateProgressBar();
				UpdateMaterials();
				
	
				

				// A cobalt nation has not lost its alliance yet; OnCobaltHitDone does that when
				// the cobalt effect ends.
				if(Alliance != null && CurrentState != NationState.States.cobalt) Alliance.LooseNation(this);
			}

			if(Alliance != null) Alliance.SetDirtyFlag();
		}
	}

	public void CobaltHit() 
	{
		// Must run before the state switches to cobalt, because AbortResearching only releases the
		// branch while the state is still researching.
		AbortResearching();
		DestroyRings();
		DestroyExpander();
		// The state is remembered only on the first hit, so a second hit during cobalt does not
		// store cobalt itself as the state to return to.
		if(CurrentState != NationState.States.cobalt) cobaltStateMemory = CurrentState;
		CurrentState = NationState.States.cobalt;
		view.CobaltHit();
		if(CobaltImpactEvent != null) CobaltImpactEvent(this, new EventArgs());
	}

	/// <summary>
	/// Restores the remembered state by writing state.State directly, because the CurrentState
	/// setter would send the value back into cobaltStateMemory while the state is still cobalt.
	/// </summary>
	public void OnCobaltHitDone() 
	{ 
		if(cobaltStateMemory == NationState.States.destroyed && Alliance != null) Alliance.LooseNation(this);
		//previous has to be before next
		state.State = cobaltStateMemory;
		UpdateMaterials();
		RefreshDisplay();

		if(Alliance != null) Alliance.SetDirtyFlag();
	}



	public void DisplayRings(bool regularattack) 
	{
		view.DisplayRings(regularattack);
	}
	public void DestroyRings()
	{
		view.DestroyRings();
	}
	public void DestroyExpander()
	{
		view.DestroyExpander();
	}

	void HandleNationCollectionUpdateEvent (object sender, NationCollectionUpdateArgs e)
	{
		switch(e.Type) {
		case NationCollectionUpdateArgs.UpdateType.Setup:
				RefreshDisplay();
			break;
		case NationCollectionUpdateArgs.UpdateType.RefreshDisplay:
			RefreshDisplay();
			break;
		}
	}

	/// <summary>
	/// Capacity changes recalculate the arsenal before the bar is shown, so the bar reflects the
	/// new capacity.
	/// </summary>
	void HandleTechTreeUpdateEvent (object sender, TechTreeUpdateArgs e)
	{
		switch(e.Type) {
		case TechTreeUpdateArgs.UpdateTypes.RecalculateWeaponBarCapacity:
			arsenal.RecalculateCapacity();
			ShowWeaponBar();
			break;
		case TechTreeUpdateArgs.UpdateTypes.RecalculateMaxHealth:
			_health.RecalculateMaxHealth();
			break;
		case TechTreeUpdateArgs.UpdateTypes.RefreshWeaponBarDisplay:
			RefreshDisplay();
			break;
		}
	}

	public bool HasWeaponOfType(Weapon.WeaponType type)
	{
		return arsenal.HasWeaponOfType(type);
	}
	
	public int TotalRockets
	{
		get { return arsenal.TotalRockets; }
    }
	
	public int NumWeaponsOfType(Weapon.WeaponType type)
	{
		return arsenal.NumWeaponsOfType(type);
	}
	
	public int NumExpansions
	{
		get { return _numExpansions;}
	}
	
	public int NumAttacksOverall
	{
		get { return _numAttacksOverall; }
	}

	/// <summary>
	/// Only a human alliance's nation raises NationDestroyedEvent, which lets the radial menu
	/// close.
	/// </summary>
	void CloseRadial()
	{
		if(Alliance != null) {
			if(Alliance.IsHuman) {
				if(NationDestroyedEvent != null) NationDestroyedEvent();
			}
		}
	}

	/// <summary>
	/// Compares squared distances, so every reach constant is squared too. Between REACH_IRBM and
	/// REACH_ICBM only an ICBM counts, and beyond REACH_ICBM only an upgraded ICBM. Example: a
	/// target 96 units away gives 9216 &gt; 9025, so false whatever the arsenal; targets at 10
	/// units or closer (100 squared) also give false.
	/// </summary>
	public bool CheckAttackPossibility(Vector3 target)
	{
		bool result = false;
		
		float distance = 10000;
		
		distance = (target - viewTransform.position).sqrMagnitude;
		
		if (distance > 95 * 95)  { 
			result = false;
		}
		else if (distance > AISettings.REACH_ICBM * AISettings.REACH_ICBM)  { 
			if (Alliance.GetTechTree().Icbmupgrade == true && arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))  { 
				result = true;
			}
		}
		else if (distance > AISettings.REACH_IRBM * AISettings.REACH_IRBM)  { 
			if (arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))  { 
				result = true;
			}
		}
		else if (distance > AISettings.REACH_CRUISE * AISettings.REACH_CRUISE)  { 
			if (arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM))  { 
				result = true;
			}
			else if (arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))  { 
				result = true;
			}
		}
		else if (distance > 10 * 10)  { 
			if (arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))  { 
				result = true;
			}
			else if (arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM))  { 
				result = true;
			}
			else if (arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))  { 
				result = true;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Judges only by the longest-range type held (ICBM, then IRBM, then cruise); shorter types are
	/// not checked once a longer one exists. The ICBM upgrade allows up to 98 units (9604 squared),
	/// with REACH_ICBM still checked as a fallback. There is no minimum distance here.
	/// </summary>
	public bool CanReachLocation(Vector3 locationToReach)
	{
		bool result = false;
		
		float distance = (locationToReach - viewTransform.position).sqrMagnitude;
		
		if (arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))  { 
			
			if (Alliance.GetTechTree().Icbmupgrade == true && distance < 98 * 98)  { 
				result = true;
			}
			else if (distance < AISettings.REACH_ICBM * AISettings.REACH_ICBM)  { 
				result = true;
			}
		}
		else if (arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM))  { 
			if (distance < AISettings.REACH_IRBM * AISettings.REACH_IRBM)  { 
				result = true;
			}
		}
		else if (arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))  { 
			
			if (distance < AISettings.REACH_CRUISE * AISettings.REACH_CRUISE)  { 
				result = true;
			}
		}
		
		return result;
	}

	public Weapon CheckForAttack()
	{
		return null;
	}
	
	
	public void Select()
	{
		FlaggedForHighlighting = true;
		UpdateMaterials();
	}
	
	/// <summary>
	/// Clears this nation's own highlight and flags each neighbor that has no alliance and is
	/// neither being acquired nor cobalt, or is destroyed. Returns true if at least one neighbor
	/// was flagged. The neighbor list is only set once an alliance has been assigned.
	/// </summary>
	public bool HighlightNeighbors()
	{
		bool greenUp = false;
		FlaggedForHighlighting = false;
		NationModel neighborModel = null;
		
		foreach(NationView n in state.AllNeighbors)
		{
			neighborModel = n.GetModel();
			if (neighborModel.CanBeHighlighted ||
			    neighborModel.WasDestroyed)  { 
				neighborModel.FlaggedForHighlighting = true;
				greenUp = true;
				neighborModel.UpdateMaterials();
			}
		}

		UpdateMaterials();
		return greenUp;
	}
	
	public void DeselectWithNeighbors ()
	{
		FlaggedForHighlighting = false;
		NationModel neighborModel = null;
		
		foreach(NationView n in state.AllNeighbors)
		{
			neighborModel = n.GetModel();
			neighborModel.FlaggedForHighlighting = false;
			neighborModel.UpdateMaterials();
		}

		UpdateMaterials();
	}
	
	/// <summary>
	/// The weapon type indexes a three-slot count array. Dual cruise build queues a second cruise
	/// only if one more still leaves room: with 3 rockets and capacity 5, 3 + 1 &lt; 5, so two are
	/// queued; with 4 of 5, only one.
	/// </summary>
	public void BuildRocket(AI.Agent agent, Weapon.WeaponType weaponType)
	{	
		CurrentState = NationState.States.building;

		int[] weaponsToBuild = new int[3]{0,0,0};
		weaponsToBuild[(int)weaponType] = 1;
		if(weaponType == Weapon.WeaponType.Cruise
		&& Alliance.GetTechTree().Dualcruisebuild
		&& arsenal.TotalRockets + 1 < arsenal.MaxRocketCapacity) weaponsToBuild[(int)weaponType]++;

		arsenal.NumOfWeaponsToBuild = weaponsToBuild;



		if(CurrentState != NationState.States.destroyed)  { 
			view.BuildRocket(agent, weaponType);
		}
	}
	
	public void OnRocketBuilt()
	{
		CleanUpAction();
	}
	
	public void DisarmRocket(AI.Agent agent, Weapon.WeaponType weaponType)
	{
		CurrentState = NationState.States.disarming;

		int[] weaponsToBuild = new int[3]{0,0,0};
		weaponsToBuild[(int)weaponType] = 1;
		arsenal.NumOfWeaponsToDebuild = weaponsToBuild;

		if(CurrentState != NationState.States.destroyed)  { 
			view.DisarmRocket(agent, weaponType);
		}
	}
	
	/// <summary>
	/// The arsenal-reduction alert names the owning alliance, so it is sent only while the nation
	/// still has one.
	/// </summary>
	public void OnRocketDisarmed()
	{
		CleanUpAction();
		if(MenuSwitcherRelayEvent != null && Alliance != null) {
			var args = new MenuSwitcherRelayArgs();
			args.Type = MenuSwitcherRelayArgs.RelayTypes.RequestAlert;
			args.Alert = new ArsenalReductionAlert(Alliance.Name.ToString());
			MenuSwitcherRelayEvent(this, args);
		}
	}

	/// <summary>
	/// Only an idle (unowned) or destroyed target can be taken; otherwise nothing changes and no
	/// callback follows. The getaquired state also excludes the target from CanExpand and
	/// highlighting until the expansion ends.
	/// </summary>
	public void ExpandTo(AI.Agent agent, NationModel targetNation) 
	{
		bool result = false;
		
		if (targetNation.CurrentState == NationState.States.destroyed || 
		    targetNation.CurrentState == NationState.States.idle)  { 
			result = true;
		}
		
		if (result)  { 
			//relevant if you want ALLIANCES
			if(targetNation.CurrentState == NationState.States.destroyed) {
				targetNation.ExpandOnDestroyed = true;
			}


			CurrentState = NationState.States.aquiring;
			targetNation.CurrentState = NationState.States.getaquired;
			
			if (CurrentState != NationState.States.destroyed)  { 
				view.ExpandTo(agent, targetNation);
			}
		}
	}
	
	/// <summary>
	/// Only a human alliance's expansion is checked for continent unlocks.
	/// </summary>
	public void OnExpanded(NationModel targetNation)
	{	
		_numExpansions++;
		CleanUpAction();

		if(Alliance != null) if(Alliance.IsHuman && targetNation != null) {
			UnlockManager.Instance.CheckContinentConquer(targetNation);
		}

	}
	
	/// <summary>
	/// The branch stays locked in the alliance's tech tree so it can't be researched twice at once,
	/// until OnReseached or AbortResearching releases it.
	/// </summary>
	public void Research(AI.Agent agent, TechTree.Branches branch)
	{
		CurrentState = NationState.States.researching;
		Alliance.GetTechTree().LockBranch(branch);
		currentlyResearching = branch;

		if(CurrentState != NationState.States.destroyed)  { 
			view.Research(agent, branch);
		}
	}
	
	public void OnReseached()
	{
		if(Alliance != null) if((int)currentlyResearching > 99) Alliance.GetTechTree().ReleaseBranch(currentlyResearching);

		currentlyResearching = TechTree.Branches.NOT_SET;

		CleanUpAction();
	}
		
	/// <summary>
	/// Ends every action started here: OnRocketBuilt, OnRocketDisarmed, OnExpanded, OnReseached and
	/// OnLaunched all call it.
	/// </summary>
	void CleanUpAction()
	{
		// Destroyed states survive the end of an action. Otherwise the nation returns to active, or
		// to idle if it has no alliance; under cobalt that is the state it returns to afterwards.
		if(CurrentState != NationState.States.destroyed &&
		   !(CurrentState == NationState.States.cobalt && cobaltStateMemory == NationState.States.destroyed)) {
			if(Alliance != null) CurrentState = NationState.States.active;
			else CurrentState = NationState.States.idle;
		}

		
		// Runs for destroyed nations too, so their progress and weapon bars are still reset.
		view.DeactivateProgressBar();
		view.UpdateWeaponBar();
		if(Alliance != null) Alliance.SetDirtyFlag();
	}

	/// <summary>
	/// Only a nation that is researching holds a lock, so callers must run this before they change
	/// the state.
	/// </summary>
	void AbortResearching() {
		if(CurrentState == NationState.States.researching && currentlyResearching != TechTree.Branches.NOT_SET) {
			Alliance.GetTechTree().ReleaseBranch(currentlyResearching);
			currentlyResearching = TechTree.Branches.NOT_SET;
		}
	}

	/// <summary>
	/// Uses the same distance bands as CheckAttackPossibility, but with plain distances, and picks
	/// the shortest-range type that reaches. Beyond REACH_ICBM an upgraded ICBM works only under 98
	/// units. Example: a target 5 units away matches no band, so the type stays NONE and the
	/// agent's act fails.
	/// </summary>
	public bool RequestRocketLaunch(AI.Agent agent, Vector3 target, NationModel targetNation)
	{
		bool result = false;
		Weapon.WeaponType weaponType = Weapon.WeaponType.NONE;
		
		float distance = (target - view.GetGameObjectTransform().position).magnitude;
		
			if (distance > AISettings.REACH_ICBM) {
				if (Alliance.GetTechTree().Icbmupgrade == true &&
				    arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM) &&
				    distance < 98) { 
					weaponType = Weapon.WeaponType.ICBM;
				}
			}
			else if (distance > AISettings.REACH_IRBM) {
				if (arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM)) { 
					weaponType = Weapon.WeaponType.ICBM;
				}
			}
			else if (distance > AISettings.REACH_CRUISE) {
				if (arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM)) { 
					weaponType = Weapon.WeaponType.IRBM;
				}
				else if (arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM)) { 
					weaponType = Weapon.WeaponType.ICBM;
				}
			}
			else if (distance > 10) {
				if (arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise)) { 
					weaponType = Weapon.WeaponType.Cruise;
				}
				else if (arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM)) { 
					weaponType = Weapon.WeaponType.IRBM;
				}
				else if (arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM)) { 
					weaponType = Weapon.WeaponType.ICBM;
				}
			}
			
		if (weaponType == Weapon.WeaponType.NONE)  { 
			result = false;
		}
		else {
				// The view decides whether the launch happens; the tech tree supplies the upgrade
				// level for the chosen type.
				result = view.RequestRocketLaunch(target, Alliance.GetTechTree().GetWeaponUpgrade(weaponType), weaponType, this, targetNation);
		}
		
		if(result)  { 
				_numAttacksOverall++;
				// Cooldown lasts until OnLaunched runs CleanUpAction.
				CurrentState = NationState.States.cooldown;
				view.WaitAfterLaunch(agent, AISettings.WAIT_AFTER_LAUNCH_TIME);
		}
		else if (agent != null)
			agent.OnCurrentActFailed();
		
		return result;
	}
	
	public void OnLaunched()
	{
		CleanUpAction();
	}
	
	/// <summary>
	/// Spends one cruise missile on each interception; a HyperSonic target gets the rocket base's
	/// miss variant. Without a cruise missile, only a non-null agent is told that its act failed.
	/// </summary>
	public void RequestInterceptorLaunch(AI.Agent agent, Weapon weapon)
	{
		if (arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))  {
			
			if(weapon.GetType() == typeof(HyperSonic))
				GetRocketBase().FireInterceptRocketToMissTarget(weapon.InterceptTargetGO, Alliance.GetTechTree().Cruiseupgrade);
			else
				GetRocketBase().FireInterceptRocket(weapon.InterceptTargetGO, Alliance.GetTechTree().Cruiseupgrade);
			
			weapon.FlagForInterception();				
			arsenal.RemoveWeapon(Weapon.WeaponType.Cruise);
			CurrentState = NationState.States.cooldown;
			view.WaitAfterLaunch(agent, AISettings.WAIT_AFTER_LAUNCH_TIME);
		}
		else if (agent != null)  { 
			agent.OnCurrentActFailed();
		}
	}
	
	
	/// <summary>
	/// True if the nation holds a cruise missile and an unflagged enemy rocket, or an unflagged and
	/// uncloaked enemy aircraft, is within 42 units. Unlike GetAircraftList, objects with no
	/// alliance count as enemies here.
	/// </summary>
	public bool CheckForEnemyRocket()
	{
		if (arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))  {
			GameObject[] rockets  = GameObject.FindGameObjectsWithTag("rocket");
			foreach(GameObject go in rockets)
			{
				if ((go.transform.position - Transform.position).magnitude < 42)
				{
					NRocket rocket = go.GetComponent<NRocket>();
					if (rocket != null && !rocket.IsFlaggedForInterception && rocket.alliance != Alliance)
						return true;
				}
			}

			GameObject[] air = GameObject.FindGameObjectsWithTag("air");
			foreach(GameObject go in air)
			{
				if ((go.transform.position - Transform.position).magnitude < 42)
				{
					Aircraft aircraft = go.GetComponentInParent<Aircraft>();
					if (aircraft != null) {
						if(!aircraft.IsFlaggedForInterception && aircraft.alliance != Alliance && !aircraft.cloacked)
							return true;
					}
					else Debug.LogError("GO with air tag has no Aircraft Script");
				}
			}
			
			return false;
		}
		
		return false;
	}

	/// <summary>
	/// Gathers unflagged enemy rockets and aircraft within 42 units with their distances. If any
	/// threat targets this alliance, threats aimed elsewhere are dropped. Of the nearest rocket and
	/// the nearest aircraft, the closer one is intercepted, and a tie goes to the rocket.
	/// </summary>
	public void RequestQuickDefend() {
		// Cleared on each call so an earlier scan does not filter this one.
		isAttackingPlayer = false;
		GameObject target = null;
		List<KeyValuePair<GameObject, float>> rockets = new List<KeyValuePair<GameObject, float>>();

		if (arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))
        {
            
            GameObject[] objectrockets = GameObject.FindGameObjectsWithTag("rocket");
            foreach (GameObject go in objectrockets)
			{
				if((go.transform.position - Transform.position).magnitude < 42)
				{
					NRocket domrocket = go.GetComponent<NRocket>();
					if(domrocket != null && !domrocket.IsFlaggedForInterception && domrocket.alliance != null && domrocket.alliance != Alliance) {
                            rockets.Add(new KeyValuePair<GameObject, float>(go, (go.transform.position - view.GetGameObjectTransform().position).magnitude));
                            if(domrocket.targetNation.Alliance != null &&
						    domrocket.targetNation.Alliance == Alliance) {
							isAttackingPlayer = true;

						}
					}
				}
			}
			// Passing true lets aircraft also set isAttackingPlayer before the filter below reads
			// it.
			Dictionary<GameObject, float> aircrafts = GetAircraftList(view.GetGameObjectTransform().position, true);
			Debug.Log("Bomberlist lenght: " + aircrafts.Count);
			if(isAttackingPlayer) {
				// Walks backwards so RemoveAt does not shift entries that are still to be checked.
				for(int i = rockets.Count - 1; i >= 0; i--) {
					if(rockets[i].Key.GetComponent<NRocket>().targetNation.Alliance != null) {
						if(rockets[i].Key.GetComponent<NRocket>().targetNation.Alliance == Alliance) continue;
					}
					rockets.RemoveAt(i);
				}
				
				// Also drops tagged objects whose parent has no Aircraft component.
				for(int i = aircrafts.Count - 1; i >=0; i--){
					Aircraft airc = aircrafts.Keys.ElementAt(i).GetComponentInParent<Aircraft>();
					if(airc == null || airc.targetNation.Alliance == null ||airc.targetNation.Alliance != Alliance) {
						Debug.Log("Removing Bomber");
						aircrafts.Remove(aircrafts.Keys.ElementAt(i));
					}
				}
			}

			rockets.Sort(delegate(KeyValuePair<GameObject, float> firstPair, KeyValuePair<GameObject, float> nextPair) {
				return firstPair.Value.CompareTo(nextPair.Value);
			});

				
			List<KeyValuePair<GameObject, float>> air = aircrafts.ToList();
				air.Sort(delegate(KeyValuePair<GameObject, float> firstPair, KeyValuePair<GameObject, float> nextPair) {
					return firstPair.Value.CompareTo(nextPair.Value);
				});
				
				if(rockets.Count > 0) {
				target = rockets[0].Key;
			}
				if(air.Count > 0) {
					if(rockets.Count == 0 ||
				   air[0].Value < rockets[0].Value)
				target = air[0].Key;
			}
			
			if(target != null) {
					// The tagged object may be a child of the weapon, so the parent chain is
					// searched as well.
					Weapon w = target.GetComponent<Weapon>();
					if(w == null) w = target.GetComponentInParent<Weapon>();
				// No agent is passed, so a failed interception is reported to no agent.
				RequestInterceptorLaunch(null, w);
			}
			else Debug.Log("there are no more rockets to defend against");
		}
	}
	
	/// <summary>
	/// Public variant that leaves isAttackingPlayer unchanged.
	/// </summary>
	public Dictionary<GameObject, float> GetAircrafts(Vector3 ownPosition) {
		return GetAircraftList(ownPosition, false);
	}

	/// <summary>
	/// Distances are measured from ownPosition. Unlike CheckForEnemyRocket, aircraft with no
	/// alliance are left out. Keys are the tagged objects, which may be children of the aircraft.
	/// </summary>
	Dictionary<GameObject, float> GetAircraftList(Vector3 ownPosition, bool setAttacking) {
		GameObject[] air = GameObject.FindGameObjectsWithTag("air");
		Dictionary<GameObject, float> result = new Dictionary<GameObject, float>();
		
		foreach(GameObject go in air)
		{
			if ((go.transform.position - ownPosition).magnitude < 42)
			{
				Aircraft aircraft = go.GetComponentInParent<Aircraft>();
				if (aircraft != null) {
					if(!aircraft.IsFlaggedForInterception && aircraft.alliance != null && aircraft.alliance != Alliance && !aircraft.cloacked) { 
						result.Add(go, (go.transform.position - ownPosition).magnitude);	
						if(setAttacking && aircraft.targetNation.Alliance != null &&
						   aircraft.targetNation.Alliance ==  Alliance) {
							isAttackingPlayer = true;
						}
					}
				}
				else Debug.Log("Aircraft tagged object has no Aircraft script");
			}
		}
		
		return result;
	}
	
	
	public int Health
	{
		get { return _health.Health; }
    }
	
	public NationHealth NationHealth
	{
		get { return _health; }
    }
	
	public NationArsenal Arsenal
	{
		get { return arsenal; }
    }
	
	/// <summary>
	/// While cobalt, every new state goes into cobaltStateMemory and the visible state stays
	/// cobalt. Setting the current state again changes nothing and only logs a warning for a
	/// repeated getaquired.
	/// </summary>
	public NationState.States CurrentState
	{
		get { return state.State; }
		set  { 
			if(value != state.State) {
				if(state.State == NationState.States.cobalt) cobaltStateMemory = value;
				else state.State = value;
				UpdateMaterials();
			}
			else if(value == NationState.States.getaquired) {
				Debug.LogWarning("Double Acquirement in Progress on " + NationName);
			}
		}
	}
	
	/// <summary>
	/// Reads the transform cached in SetView, whereas Transform asks the view each time.
	/// </summary>
	public Vector3 Position
	{
		get { return viewTransform.position; }
    }
	
	public string NationName
	{
		get 
		{
			return viewTransform.name;
		}
	}
	
	public Transform Transform
	{
		get { return view.GetGameObjectTransform(); }
	}

	/// <summary>
	/// Kept in NationState so that its CanBeHighlighted check can read the alliance.
	/// </summary>
	public AllianceModel Alliance
	{
		get { return state.Alliance; }
		set { state.Alliance = value; }
	}

	public RocketBase GetRocketBase()
	{
		return view.GetRocketBase();
	}

	public Material NationMaterial
	{
		get {return _nationMaterial;}
	}

	public Material OverlayMaterial
	{
		get {return _overlayMaterial;}
	}

	public List<NationView> AllNeighbors
	{
		get {return state.AllNeighbors;}
	}

	public UsedAlliances.AllianceName GetLegacyAllianceName() => view.GetLegacyAllianceName();
	public List<NationView> GetLegacyNeighborViews() => view.GetLegacyNeighborViews();
	public int[] GetLegacyNumOfWeapons() => view.GetLegacyNumOfWeapons();

	public bool CanBeHighlighted { get { return state.CanBeHighlighted; } }
	public bool IsOverlayActive {get{return _isOverlayActive;}}
	public bool WasDestroyed { get { return state.WasDestroyed; } }
	public bool WasCobaltized { get { return state.WasCobaltized; } }
	public bool CanBuildRockets { get { return arsenal.CanBuildRockets;}}

	public bool CanBuildRocketOfType(Weapon.WeaponType type) => arsenal.CanBuildRocketOfType(type);
	
	
	/// <summary>
	/// True if any neighbor has no alliance and is neither being acquired nor cobalt, or is
	/// destroyed, even if owned. Needs the neighbor list, which is only set once an alliance has
	/// been assigned.
	/// </summary>
	public bool CanExpand { 
		get {
			bool result = false;
			for(int i = 0; i < state.AllNeighbors.Count; i++)	{
				//if there are yet open neighbours
				if(state.AllNeighbors[i].GetModel().Alliance == null && state.AllNeighbors[i].GetModel().CurrentState != NationState.States.getaquired && state.AllNeighbors[i].GetModel().CurrentState != NationState.States.cobalt) {
					result = true;
				}
				//if we can acquire nations if they are rip
				else if(state.AllNeighbors[i].GetModel().CurrentState == NationState.States.destroyed) {
					result = true;
				}
			}

			return result;
		}
	}
}

}
