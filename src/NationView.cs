/*
 * Drives one nation on the map: it links a NationModel to its renderers, progress bar and rocket
 * base, and runs the nation's timed acts (build, disarm, expand, research, post-launch cooldown)
 * as coroutines. Each act method stores its enumerator and the requesting Agent in a pair of
 * fields, then starts a coroutine that fills the progress bar frame by frame. When the act
 * completes, the coroutine updates the arsenal, tech tree or alliance and calls the matching model
 * callback. Cancelling goes through a Cancel method that still calls that callback, tells the
 * agent its act failed, and clears both fields. Two short-lived exit flags let outside callers end
 * every running act at once, while a cobalt hit ends them and starts its own timer.
 */
using Models;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AI;

public class NationView : GameStatusListenerMonoBehaviour, INationView, IObserver {

	public	NationModel		model;

	public  Progressbar		buildprogress;

	GameObject currentRing;
    public GameObject warningparticle;
    public GameObject expander;
	public GameObject currentExpander;

	private Renderer nationRenderer;
	private Renderer highlightRenderer;
	private Renderer outlineRenderer;
	private RocketBase _rocketBase;

	public NationView[]		legacyNeighborNations;
	public NationView[]		legacySeabridgeNations;

	public Models.UsedAlliances.AllianceName		legacyAllianceName;

	/// <summary>
	/// Short-lived kill switches checked by every act coroutine on each frame; CoroutineKiller and
	/// CobaltCoroutineKiller raise them for about 0.2 real seconds, so any act still running or
	/// started in that window cancels itself.
	/// </summary>
	private bool coroutineexit = false;
	private bool cobaltCoroutineExit = false;

	public NationState.States myState;
	
	/// <summary>
	/// Each handle is non-null only while its act is running: the coroutine nulls it on completion
	/// and its Cancel method nulls it on abort, which is how the killer methods tell which acts to
	/// stop.
	/// </summary>
	private IEnumerator expandCoroutine;
	private IEnumerator buildCoroutine;
	private IEnumerator disarmCoroutine;
	private IEnumerator researchCoroutine;
	private IEnumerator cooldownCoroutine;
	private IEnumerator cobaltCoroutine;
	
	/// <summary>
	/// The agent that requested each act; it is told OnCurrentActFailed only on cancellation, and
	/// is null when no agent drives the act.
	/// </summary>
	private Agent expandAgent;
	/// <summary>
	/// Kept beside expandAgent so CancelExpand can restore the target nation's state after the
	/// coroutine that held it as a parameter has stopped.
	/// </summary>
	private NationModel expandTargetNation;
	private Agent buildAgent;
	private Agent disarmAgent;
	private Agent researchAgent;
	private Agent cooldownAgent;

	public int[] legacyNumWeaponsOfType = { 0, 0, 0 };

	/********************************** Init ****************************************************************/
	public NationView() {
	}

	/// <summary>
	/// Unity calls Awake before OnEnable, so the renderers exist before the model's MaterialChanged
	/// subscription can fire UpdateMaterials.
	/// </summary>
	private void OnEnable() {
		SetUpModel();
	}

	/// <summary>
	/// Detaches from the model so it stops calling back into this disabled view; OnEnable
	/// re-attaches, since SetUpModel keeps an existing model.
	/// </summary>
	private void OnDisable() {
		model.SetView(null);
		model.MaterialChanged -= UpdateMaterials;
	}

	/// <summary>
	/// Creates a model only when none is assigned, then wires the model, the progress bar and the
	/// material callback to each other.
	/// </summary>
	void SetUpModel() {
		if (model == null) {
			model = new NationModel ();
		}

		model.SetView (this);
		buildprogress.SetNationModel(model);
		model.MaterialChanged += UpdateMaterials;
	}

	/// <summary>
	/// Looks up child objects named after this GameObject, such as "&lt;name&gt;_NV",
	/// "&lt;name&gt;_HL" and "&lt;name&gt;_OL", plus a "Rocketbase" child; each must exist or
	/// GetComponent runs on a missing transform.
	/// </summary>
	void Awake () {
		_rocketBase = transform.Find("Rocketbase").GetComponent<RocketBase>();
		nationRenderer = transform.Find(gameObject.name + "_NV").GetComponent<Renderer>();
		highlightRenderer = transform.Find(gameObject.name + "_HL").GetComponent<Renderer>(); 
		outlineRenderer = transform.Find(gameObject.name + "_OL").GetComponent<Renderer>();
	}

	void Start()
	{
		SetupGameStatusListener();
	}

	void OnDestroy()
	{
		TearDownGameStatusListener();
	}

	/// <summary>
	/// Unsubscribes before dropping the model so the old model no longer updates this view's
	/// renderers; with model set to null, SetUpModel then builds a fresh one.
	/// </summary>
	public void Reset()
	{
		ResetCoroutineKiller();
		HideBarAndProgress();
		model.MaterialChanged -= UpdateMaterials;
		model = null;
		SetUpModel ();
	}

	/// <summary>
	/// Stops the act coroutines without calling their Cancel methods, so neither the model nor any
	/// agent hears about the abort; only the expander object and the cooldown bar are cleaned up.
	/// </summary>
	void ResetCoroutineKiller() {
		if(expandCoroutine != null)
		{
			StopCoroutine(expandCoroutine);
			DestroyExpander();
		}
		if(buildCoroutine != null)
		{
			StopCoroutine(buildCoroutine);
		}
		if(disarmCoroutine != null)
		{
			StopCoroutine(disarmCoroutine);
		}
		if(researchCoroutine != null)
		{
			StopCoroutine(researchCoroutine);
		}
		if(cooldownCoroutine != null)
		{
			StopCoroutine(cooldownCoroutine);

			buildprogress.Deactivate();
		}
		if(cobaltCoroutine != null)
		{
			StopCoroutine(cobaltCoroutine);
		}
	}

	/************************************Agent driven functions ************************************************/
	public void PropperCoroutineKiller() {
		// Unlike ResetCoroutineKiller, each branch goes through the matching Cancel method, which
		// calls the model callback, reports failure to the agent and clears the handle; a running
		// cobalt timer is left alone.
		if(expandCoroutine != null) {
			Debug.Log("Canceled expand on: " + name);
			StopCoroutine(expandCoroutine);
			CancelExpand();
		}
		if(buildCoroutine != null) {
			Debug.Log("Canceled build on: " + name);
			StopCoroutine(buildCoroutine);
			CancelBuild();
		}
		if(disarmCoroutine != null) {
			Debug.Log("Canceled disarm on: " + name);
			StopCoroutine(disarmCoroutine);
			CancelDisarm();
		}
		if(researchCoroutine != null) {
			Debug.Log("Canceled research on: " + name);
			StopCoroutine(researchCoroutine);
			CancelResearch();
		}
		if(cooldownCoroutine != null) {
			Debug.Log("Canceled cooldown on: " + name);
			StopCoroutine(cooldownCoroutine);
			buildprogress.Deactivate();
			CancelCooldown();
		}
	}

	public void ShowWeaponBar() {
		buildprogress.UpdateWeaponBarVisibility(true);
	}

	public void UpdateWeaponBar() {
		buildprogress.UpdateWeaponBar();	
	}

	public void HideBarAndProgress() {
		buildprogress.HideBarAndProgress();
	}

	/// <summary>
	/// The progress bar mode is read from the model's state at this moment, before the coroutine
	/// starts, so the model should already be in its building state.
	/// </summary>
	public void BuildRocket(Agent agent, Weapon.WeaponType weaponType) {
		UpdateWeaponBar();
		UpdateProgressBar();
		try {
			buildAgent = agent;
			buildCoroutine = BuildRocketSub(buildAgent, weaponType, model.Alliance.GetTechTree());
			StartCoroutine(buildCoroutine);
		}
		catch (System.Exception) {

		}
	}

	IEnumerator BuildRocketSub(Agent agent, Weapon.WeaponType weaponType, TechTree techTree) {
		// The percentage is waiting divided by waitingTime: for a 4-second build, 1 second in
		// shows 0.25; the last frame can push it slightly past 1 before the loop ends.
		float waitingTime = techTree.GetTimeToBuildRocket(weaponType);
		float waiting = 0;
		while (waiting < waitingTime) {
			waiting += Time.deltaTime;
			if(coroutineexit || cobaltCoroutineExit)
			{
				CancelBuild();
				yield break;
			}
			if(model.Alliance.GetPlayer().IsWeaponDisplayUnlocked) {
				buildprogress.Updatepercentage(1/waitingTime * waiting);
			}
			yield return new WaitForEndOfFrame();
		}
		model.Arsenal.AddWeapon(weaponType);
		// Dual cruise building adds a second missile only if capacity remains after the first:
		// with a capacity of 10 and 9 rockets built, the first add reaches 10 and the second is
		// skipped.
		if (weaponType == Weapon.WeaponType.Cruise && techTree.Dualcruisebuild) {
			// if the second to last cruise missile is built, the last is also build,
			// but only if there already is space for it
			if (model.Arsenal.TotalRockets < model.Arsenal.MaxRocketCapacity) {
				model.Arsenal.AddWeapon (weaponType);
			}
		}
		// OnRocketBuilt is called on success and also from CancelBuild, so the model is told the
		// act ended either way; only the agent call separates the two.
		model.OnRocketBuilt();
		buildCoroutine = null;
		buildAgent = null;
	}

	void CancelBuild() {
		model.OnRocketBuilt();
		if (buildAgent != null) {
			buildAgent.OnCurrentActFailed ();
		}
		buildCoroutine = null;
		buildAgent = null;
	}
	
	public void DisarmRocket(Agent agent, Weapon.WeaponType weaponType)
	{
		UpdateWeaponBar();
		UpdateProgressBar();
		try {
			disarmAgent = agent;
			disarmCoroutine = DisarmRocketSub(disarmAgent, weaponType, model.Alliance.GetTechTree());
			StartCoroutine(disarmCoroutine);
		}
		catch (System.Exception) {
			
		}
	}

	IEnumerator DisarmRocketSub(Agent agent, Weapon.WeaponType weaponType, TechTree techTree) {
		// Disarming uses one fixed TimeToDestroy from the tech tree, whatever the weapon type,
		// while the type only chooses which weapon is removed.
		float waitingTime = techTree.TimeToDestroy;
		float waiting = 0;
		while (waiting < waitingTime) {
			waiting += Time.deltaTime;
			if(coroutineexit || cobaltCoroutineExit)
			{
				CancelDisarm();
				yield break;
			}
			if(model.Alliance.GetPlayer().IsWeaponDisplayUnlocked) {
				buildprogress.Updatepercentage(1/waitingTime * waiting);
			}
			yield return new WaitForEndOfFrame();
		}
		model.Arsenal.RemoveWeapon(weaponType);
		model.OnRocketDisarmed();
		disarmCoroutine = null;
		disarmAgent = null;
	}

	void CancelDisarm() {
		model.OnRocketDisarmed();
		if (disarmAgent != null) {
			disarmAgent.OnCurrentActFailed ();
		}
		disarmCoroutine = null;
		disarmAgent = null;
	}
	
	public void ExpandTo(Agent agent, NationModel targetNation) {
		UpdateWeaponBar();
		UpdateProgressBar();
		try {
			expandAgent = agent;
			expandTargetNation = targetNation;
			expandCoroutine = ExpandToSub(expandAgent, expandTargetNation, model.Alliance.GetTechTree());
			StartCoroutine(expandCoroutine);
		}
		catch (System.Exception) {

		}
	}

	IEnumerator ExpandToSub(Agent agent, NationModel targetNation, TechTree techTree) {
		float waitingTime = techTree.TimeToAquire;
		// expanding to a destroyed country needs 3 times as long; its state already reads
		// getaquired here, so a destroyed one is known by its health, as in CancelExpand
		if(targetNation.Health <= 0) {
			// For example, a TimeToAquire of 5 becomes 15 seconds for a target with no health
			// left.
			waitingTime *= 3;
		}
		// The expander effect only exists when the player's weapon display is unlocked;
		// DestroyExpander tolerates it being absent.
		if(model.Alliance.GetPlayer().IsWeaponDisplayUnlocked) {
			currentExpander = Instantiate(expander, this.transform.position, transform.rotation) as GameObject;
			currentExpander.GetComponent<ExpandSetup>().LookToCountry(targetNation.Transform.position);
		}
		float waiting = 0;
		while (waiting < waitingTime) {
			waiting += Time.deltaTime;
			// Besides the shared exit flags, an expansion is dropped when the target itself falls
			// to cobalt partway through.
			if(coroutineexit || cobaltCoroutineExit || targetNation.CurrentState == NationState.States.cobalt)
			{
				CancelExpand();
				yield break;
			}
			if(model.Alliance.GetPlayer().IsWeaponDisplayUnlocked) {
				buildprogress.Updatepercentage(1/waitingTime * waiting);
			}
			yield return new WaitForEndOfFrame();
		}
		expandCoroutine = null;
		DestroyExpander();
		// The nation is acquired only if this nation has an alliance and the target is still
		// unowned; otherwise OnExpanded receives null, the same signal CancelExpand sends.
		if (model.Alliance != null && targetNation.Alliance == null) {
			// don't change Alliance of player's first nation
			model.Alliance.AcquireNation (targetNation);
			targetNation.CurrentState = NationState.States.active;
			// The fog of war is cleared above the new nation only when no agent drove the
			// expansion.
			if(agent == null) {
				WriteFogAlpha.Instance.WriteAnArea(targetNation.Transform.position + targetNation.Transform.up*5);
			}
		} else {
			targetNation = null;
		}
		model.OnExpanded(targetNation);
		expandTargetNation = null;
		expandAgent = null;
	}

	void CancelExpand() {
		model.OnExpanded(null);
		DestroyExpander();
		if (expandAgent != null) {
			expandAgent.OnCurrentActFailed();
		}
		// Cobalt states are never overwritten here. A target with no health goes back to
		// destroyed, any other to idle, and ExpandOnDestroyed forces destroyed even when health
		// remains.
		if (expandTargetNation.NationHealth != null) {
			if (expandTargetNation.Health <= 0 && 
				expandTargetNation.CurrentState != NationState.States.cobalt) {
				expandTargetNation.CurrentState = NationState.States.destroyed;
			} else if (expandTargetNation.CurrentState != NationState.States.cobalt) {
				expandTargetNation.CurrentState = NationState.States.idle;
			}
			if (expandTargetNation.ExpandOnDestroyed
				&& expandTargetNation.CurrentState != NationState.States.cobalt) {
				expandTargetNation.CurrentState = NationState.States.destroyed;
			}
		}
		expandCoroutine = null;
		expandTargetNation = null;
		expandAgent = null;
	}
	
	public void Research(Agent agent, TechTree.Branches branch)
	{
		UpdateWeaponBar();
		UpdateProgressBar();
		try {
			researchAgent = agent;
			researchCoroutine = ResearchSub(researchAgent, branch, model.Alliance.GetTechTree());
			StartCoroutine(researchCoroutine);
		}
		catch (System.Exception) {

		}
	}
	
	IEnumerator ResearchSub(Agent agent, TechTree.Branches branch, TechTree techTree) {
		float waitingTime = techTree.TimeToResearch;
		float waiting = 0;
		while (waiting < waitingTime) {
			waiting += Time.deltaTime;
			if(coroutineexit || cobaltCoroutineExit)
			{
				CancelResearch();
				yield break;
			}
			if(model.Alliance.GetPlayer().IsWeaponDisplayUnlocked) {
				buildprogress.Updatepercentage(1/waitingTime * waiting);
			}
			yield return new WaitForEndOfFrame();
		}
		// The research branch advances only after the full wait; a cancelled research still calls
		// OnReseached but leaves the tech tree untouched.
		techTree.UpdateResearch(branch);
		model.OnReseached();
		researchCoroutine = null;
		researchAgent = null;
	}

	void CancelResearch() {
		model.OnReseached();
		if (researchAgent != null) {
			researchAgent.OnCurrentActFailed ();
		}
		researchCoroutine = null;
		researchAgent = null;
	}

	public bool RequestRocketLaunch(Vector3 target, bool upgrade, Weapon.WeaponType type, NationModel firingNation, NationModel targetNation) {
		// The rocket is fired before the weapon is taken from the arsenal, and the method reports
		// success to the caller in every case.
		_rocketBase.FireRocket(target, upgrade, type, firingNation, targetNation);
		model.Arsenal.RemoveWeapon(type);
		return true;
	}

	public void WaitAfterLaunch(Agent agent, float waitTime) {
		UpdateWeaponBar();
		UpdateProgressBar();
		try {
			cooldownAgent = agent;
			cooldownCoroutine = WaitAfterLaunchSub(cooldownAgent, waitTime, model.Alliance.GetTechTree());
			StartCoroutine(cooldownCoroutine);
		}
		catch (System.Exception) {

		}
	}

	/// <summary>
	/// The wait length comes from the caller rather than the tech tree, and OnLaunched is called
	/// only when it runs to the end.
	/// </summary>
	IEnumerator WaitAfterLaunchSub(Agent agent, float waitingTime, TechTree techTree) {
		float waiting = 0;
		while (waiting < waitingTime) {
			waiting += Time.deltaTime;
			if(coroutineexit || cobaltCoroutineExit)
			{
				CancelCooldown();
				yield break;
			}
			if(model.Alliance.GetPlayer().IsWeaponDisplayUnlocked) {
				buildprogress.Updatepercentage(1/waitingTime * waiting);
			}
			yield return new WaitForEndOfFrame();
		}
		model.OnLaunched();
		cooldownCoroutine = null;
		cooldownAgent = null;
	}

	/// <summary>
	/// Unlike the other Cancel methods, this one only hides the bar and notifies the agent; the
	/// model is not called.
	/// </summary>
	void CancelCooldown() {
		buildprogress.Deactivate();
		if (cooldownAgent != null) {
			cooldownAgent.OnCurrentActFailed ();
		}
		cooldownCoroutine = null;
		cooldownAgent = null;
	}

	public void CobaltHit()
	{
		// Raising the cobalt exit flag first makes every running act cancel itself on its next
		// frame during the following 0.2 seconds.
		StartCoroutine(CobaltCoroutineKiller());
		UpdateWeaponBar();
		UpdateProgressBar();
		// Restarting the timer on a repeat hit means the cobalt period always runs the full
		// COBALT_DURATION from the latest hit.
		if(cobaltCoroutine != null) {
			StopCoroutine(cobaltCoroutine);
			cobaltCoroutine = null;
		}
		cobaltCoroutine = CobaltHitSub();
		StartCoroutine(cobaltCoroutine);
	}
	
	IEnumerator CobaltHitSub() {
		int framecounter = 0;
		float duration = 0f;
		float totalDuration = AISettings.COBALT_DURATION;
		while (duration < totalDuration) {
			duration += Time.deltaTime;
			// Only the general exit flag ends this timer early; cobaltCoroutineExit, raised by
			// CobaltHit itself, would otherwise kill the timer it just started.
			if(coroutineexit)
			{
				model.OnCobaltHitDone();
				yield break;
			}
			yield return new WaitForEndOfFrame();
			framecounter++;
		}
		model.OnCobaltHitDone();
		cobaltCoroutine = null;
	}
	
	// Legacy
	public void DisplayRings(bool regularattack) {
		// Spawns the attack range rings at this nation and passes the rings which weapon types the
		// arsenal holds, plus whether the ICBM upgrade is researched.
		currentRing = Instantiate (GraphicsManager.Instance.AttackRings, GetGameObjectTransform ().position, 
		                           GetGameObjectTransform ().rotation) as GameObject;
		ringadjuster radjust = currentRing.GetComponent<ringadjuster> ();
		bool hasCruise = false;
		if (model.Arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise)) {
			hasCruise = true;
		}
		bool hasIRBM = false;
		if (model.Arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM)) {
			hasIRBM = true;
		}
		bool hasICBM = false;
		if (model.Arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM)) {
			hasICBM = true;
		}
		radjust.StartCoroutine(radjust.DrawTheLines (hasCruise, hasIRBM, hasICBM, model.Alliance.GetTechTree().Icbmupgrade, 
		                                     !regularattack));

		// With cruise missiles in stock, the interception targets of enemy rockets and aircraft
		// within 42 units become visible and clickable.
		if (model.Arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise)) {
			GameObject[] aoar;
			aoar = GameObject.FindGameObjectsWithTag("rocket");
			foreach (GameObject rocketGO in aoar) {
				if ((rocketGO.transform.position - this.transform.position).magnitude < 42) {
					NRocket rocket = rocketGO.GetComponent<NRocket> ();
					if (rocket && rocket.alliance != model.Alliance) {
						GameObject ball = rocket.InterceptTargetGO;
						if (ball != null) {
							ball.GetComponent<Collider>().enabled = true;
							ball.GetComponent<Renderer>().enabled = true;
						} else {
							Debug.Log("there is a rocket, that has no targetball to enable: " + rocketGO.name);
						}
					}
				}
			}
		
			GameObject[] aoair;
			aoair = GameObject.FindGameObjectsWithTag("air");
			foreach (GameObject airGO in aoair) {
				if ((airGO.transform.position - this.transform.position).magnitude < 42) {
					Aircraft air = airGO.GetComponentInParent<Aircraft> ();
					if (air) {
						if (air.alliance != model.Alliance) {
							GameObject ball = air.InterceptTargetGO;
							if (ball != null) {
								ball.GetComponent<Collider>().enabled = true;
								ball.GetComponent<Renderer>().enabled = true;
							} else {
								Debug.Log("Aircraft '" + airGO.name + "' has no targetball to enable");
							}
						}
					} else {
						Debug.Log("Aircraft '" + airGO.name + "' has no Aircraftscript to disable");
					}
				}
			}	
		}
	}

	//Legacy
	public void DestroyRings() {
		// Rocket intercept targets are hidden for every rocket regardless of distance or alliance,
		// while aircraft keep the 42-unit and enemy-only filter used by DisplayRings.
		if (currentRing) {
			Destroy (currentRing);
		}
		GameObject[] aoar;
		aoar = GameObject.FindGameObjectsWithTag ("rocket");
		foreach (GameObject rocketGO in aoar) {
			NRocket rocket = rocketGO.GetComponent<NRocket> ();
			if (rocket) {
				GameObject ball = rocket.InterceptTargetGO;
				if (ball != null) {
					ball.GetComponent<Collider>().enabled = false;
					ball.GetComponent<Renderer>().enabled = false;
				} else {
					Debug.Log("there is a rocket, that has no targetball to disable: " + rocketGO.name);
				}
			}
		}
		
		GameObject[] aoair;
		aoair = GameObject.FindGameObjectsWithTag ("air");
		foreach (GameObject airGO in aoair) {
			if ((airGO.transform.position - this.transform.position).magnitude < 42) {
				Aircraft air = airGO.GetComponentInParent<Aircraft> ();
				if (air) {
					if (air.alliance != model.Alliance) {
						GameObject ball = air.InterceptTargetGO;
						if(ball != null) {
							ball.GetComponent<Collider>().enabled = false;
							ball.GetComponent<Renderer>().enabled = false;
						} else {
							Debug.Log("Aircraft '" + airGO.name + "' has no targetball to disable");
						}
					}
				} else {
					Debug.Log("Aircraft '" + airGO.name + "' has no Aircraftscript to draw interception stuff");
				}
			}
		}
	}

	public void DestroyExpander(){
		if (currentExpander) {
			Destroy (currentExpander);
		}
	}

	/************************** Retrieve functions  **********************************************************/

	public void StartCoroutineKiller() {
		// Wraps CoroutineKiller so callers outside this MonoBehaviour can trigger it without
		// starting the coroutine themselves.
		StartCoroutine(CoroutineKiller());
	}
	
	public void StartCobaltCoroutineKiller() {
		StartCoroutine(CobaltCoroutineKiller());
	}

	public void ReceiveAttackWarning() {
		Instantiate (GraphicsManager.Instance.attackWarningParticle, transform.position, transform.rotation);
	}

	public NationModel GetModel() {
		return model;
	}

	public RocketBase GetRocketBase()
	{
		return _rocketBase;
	}

	public Models.UsedAlliances.AllianceName GetLegacyAllianceName() {
		return legacyAllianceName;
	}

	public List<NationView> GetLegacyNeighborViews() {
		// Land neighbours come first, then sea-bridge neighbours; a nation listed in both arrays
		// appears twice.
		List<NationView> neighbors = new List<NationView> ();
		foreach (NationView nation in legacyNeighborNations) {
			neighbors.Add(nation);
		}
		foreach (NationView nation in legacySeabridgeNations) {
			neighbors.Add(nation);
		}
		return neighbors;
	}

	public int[] GetLegacyNumOfWeapons() {
		// Returns a copy so callers can change the counts without altering this view's array.
		int[] copy = new int[this.legacyNumWeaponsOfType.Length];
		legacyNumWeaponsOfType.CopyTo(copy, 0);
		return copy;
	}

	/************************** Coroutine thinggs  **********************************************************/
	public IEnumerator CoroutineKiller()
	{
		// WaitForSeconds runs on scaled time, so multiplying by timeScale keeps the flag raised
		// for about 0.2 real seconds: at timeScale 2 it waits 0.4 game seconds.
		coroutineexit = true;
		yield return new WaitForSeconds(.2f * Time.timeScale);
		coroutineexit = false;
	}

	private IEnumerator CobaltCoroutineKiller()
	{
		cobaltCoroutineExit = true;
		yield return new WaitForSeconds(.2f * Time.timeScale);
		cobaltCoroutineExit = false;
	}

	/// <summary>
	/// Runs on every MaterialChanged event from the model; it also copies the model's state into
	/// the public myState field.
	/// </summary>
	private void UpdateMaterials() {
		nationRenderer.material = model.NationMaterial;
		highlightRenderer.material = model.OverlayMaterial;
		highlightRenderer.enabled = model.IsOverlayActive;

		myState = model.CurrentState;
	}

	public void SetOutline(bool enabled) {
		if (enabled) {
			// The outline takes the alliance's highlighting material only when shown, so hiding it
			// works even for a nation without an alliance.
			outlineRenderer.material = model.Alliance.HighlightingMaterial;
		}
		outlineRenderer.enabled = enabled;
	}

	public IGraphicsManager GetGraphicsManager() {
		return GraphicsManager.Instance;
	}

	private void UpdateProgressBar() {
		Progressbar.Mode mode = Progressbar.Mode.IDLE;

		// States without a timed act map to IDLE, which hides the bar instead of switching its
		// mode.
		switch (model.CurrentState) {
		case NationState.States.building:
			mode = Progressbar.Mode.Build;
			break;
		case NationState.States.disarming:
			mode = Progressbar.Mode.DeBuild;
			break;
		case NationState.States.aquiring:
			mode = Progressbar.Mode.Expand;
			break;
		case NationState.States.researching:
			mode = Progressbar.Mode.Research;
			break;
		case NationState.States.cooldown:
			mode = Progressbar.Mode.Cooldown;
			break;
		default:
			mode = Progressbar.Mode.IDLE;
			break;
		}

		try {
			if(model.Alliance.GetPlayer().IsWeaponDisplayUnlocked) {
				if(mode != Progressbar.Mode.IDLE) {
					buildprogress.SetToMode(mode);
				} else {
					DeactivateProgressBar();
				}
			}
		}
		catch (System.NullReferenceException) {
			DeactivateProgressBar();
		}
	}
	
	public override void HandleGameStateStopped() {
		// When the game stops, acts are halted silently through ResetCoroutineKiller, so no model
		// callbacks or agent failures are sent.
		ResetCoroutineKiller();
	}

	public void DeactivateProgressBar() {
		buildprogress.Deactivate();
	}

	public Transform GetGameObjectTransform()
	{
		return transform;
	}
}
