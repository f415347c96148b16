/*
 * Turns mouse and touch input on the globe into commands for the human player's nations. While
 * unpaused, each Update reads a mouse release and acts according to selectedcommand: it either
 * picks one of the player's own nations and opens the radial menu, or completes an attack, first
 * strike, super weapon use or expansion aimed at the point under the cursor. A mouse press in a
 * targeting state only previews the target with an animation and target lines. Radial and HUD
 * buttons reach the public Select, Request and Abort methods by reflection through OnTK2DClick,
 * and those methods move selectedcommand between states. CleanUpRequest is the shared exit: it
 * drops the selected nation, stops the targeting animations, closes the menu and restores a time
 * scale of 1.
 */
using System;
using AI;
using Controllers;
using FirstStrike.Player;
using GameManagement;
using Models;
using UnityEngine;


/// <summary>
/// Receives game start, stop and reset notifications through the overrides at the end of the class;
/// it registers for them in Start and unregisters in OnDestroy.
/// </summary>
public class PlayerView : GameStatusListenerMonoBehaviour, IObserver, IPlayerView {

    public Material playermats;
    /// <summary>
    /// Nation the player has picked. While it is set, its NationDestroyedEvent is subscribed to
    /// CleanUpRequest, so losing the nation resets the whole selection. Each path that replaces or
    /// clears it unsubscribes first, so the handler is never attached twice.
    /// </summary>
    public NationModel selectednation;
    /// <summary>
    /// Target of a pending expansion, taken from the nation under the cursor on a release in the
    /// readyexpand state.
    /// </summary>
    public NationModel secondnation;
    /// <summary>
    /// Set by the Select methods that enter a targeting state. While it is true, the mouse-release
    /// handling in Update is skipped, and it is cleared later in that same Update. This keeps the
    /// release in that frame from being taken as a target pick.
    /// </summary>
    public bool sameframe;

    /// <summary>
    /// Drives both input switches in Update: none means nothing is selected, selected means the
    /// radial menu is open, and the ready states wait for a target or a submenu choice.
    /// </summary>
    public Command selectedcommand;
    private Menuswitcher menuswitcher;

    public Transform fingeranimator;
    public Animation fingeranimation;
    public Animation firststrikeanimation;
    public Animation superanimation;
    public Transform radialmenu;
    /// <summary>
    /// True when a release came while a targeting animation was still playing. In that case the
    /// launch is withheld and happens on a later release after the animation has finished. The next
    /// press then checks for the atkcom-tagged collider before aiming again.
    /// </summary>
    public bool castisbufered;
    public Collider attacksphere;
    public Collider firststrikesphere;
    public Collider supersphere;
    /// <summary>
    /// Replaced in Start with the Shell instance's radial master, and radialmenu with the Shell's
    /// menu transform, so values assigned in the inspector for these two are not kept.
    /// </summary>
    public radialmaster radialscript;

    public LookUpTextureColor colorLook;
    public Renderer fogofwarmesh;
    public tk2dUIItem[] wiredButtons;
    public FirstStrikeGlobe firstStrikeGlobe;
    public SoundMachine sm;
    /// <summary>
    /// Frame and scaled-time counters that drive the timed tutorial brackets in Update; they only
    /// advance until tutorialsaredone is set.
    /// </summary>
    public int framecounter;
    public bool tutorialsaredone;
    public float timecounter;
    /// <summary>
    /// Each bracket flag is set once its tutorial pages have been queued, so no bracket is shown
    /// twice.
    /// </summary>
    public bool bracket1done;
    public bool bracket2done;
    public bool bracket3done;
    public bool firsttimefirststrike;
    /// <summary>
    /// Read in Update to ignore presses and releases while the view is being dragged; it is written
    /// through the Draged property.
    /// </summary>
    public bool draged;

    private GameModel gameModel;

    /// <summary>
    /// Starts as true, so Update does nothing until SetPause(false) or TogglePause is called.
    /// </summary>
    private bool paused = true;

    private float timebevorepause = 1f;

    /// <summary>
    /// Scaled time since the last radial menu refresh; it is reset when a nation is selected.
    /// </summary>
    private float refreshTimer = 0;
    /// <summary>
    /// Scaled play time accumulated while unpaused; it is set back to zero by HandleGameStateReset.
    /// </summary>
    public float totaltime = 0;

    private IHUDButton hudButton;
    private HumanPlayerController controller;

    /// <summary>
    /// Hooks every wired button to OnTK2DClick and finds the human player's controller by
    /// GameObject name. Most of the other methods dereference that controller.
    /// </summary>
    private void OnEnable() {
        foreach (tk2dUIItem myButton in this.wiredButtons) {
            myButton.OnClickUIItem += OnTK2DClick;
        }
        controller = GameObject.Find ("Player1Control").GetComponent<HumanPlayerController> ();
    }

    /// <summary>
    /// Removes the handlers added in OnEnable and the selected nation's destroy handler, so no
    /// callbacks reach a disabled view.
    /// </summary>
    private void OnDisable() {
        if (this.selectednation != null)
        {
            this.selectednation.NationDestroyedEvent -= this.CleanUpRequest;
        }
        foreach (tk2dUIItem myButton in this.wiredButtons) {
            myButton.OnClickUIItem -= OnTK2DClick;
        }
        controller = null;
    }


    /// <summary>
    /// Runs after OnEnable and fills in the shared references from the Shell singleton that the
    /// input handling depends on.
    /// </summary>
    private void Start() {
        this.SetupGameStatusListener();
        this.menuswitcher = Shell.Instance.Menuswitcher;
        this.gameModel = Shell.Instance.Game;

        // The first strike controller found by name serves as the HUD button: it is re-enabled on
        // a cancelled first strike and shows the cooldown bar after a launch.
        this.hudButton = GameObject.Find("Do_NewFirstStrike_").GetComponent<FirstStrikeController>();

        this.radialscript = Shell.Instance.Radialmaster;
        this.radialmenu = Shell.Instance.Radialmenu.transform;
    }

    private void OnDestroy() {
        this.TearDownGameStatusListener();
    }




    /// <summary>
    /// Per-frame input loop. It handles a mouse release first (selection or confirmation), then
    /// clears sameframe, then handles a mouse press (target preview), then the tutorial timer, and
    /// finally the periodic radial menu refresh.
    /// </summary>
    private void Update() {
        if (!this.paused)
        {
            this.totaltime += Time.deltaTime;
            // A release counts only when no drag is under way and no Select method has just set
            // sameframe in this frame.
            if (Input.GetKeyUp(KeyCode.Mouse0) && !this.draged && !this.sameframe)
            {
                // A release that ends a moving first touch cancels every targeting animation and
                // line. The return also skips the rest of this Update, including clearing
                // sameframe, the tutorial checks and the radial refresh.
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        this.CleanupFingerAnimation();
                        this.CleanupFirstStrikeAnimation();
                        this.firstStrikeGlobe.DestroyTheLines();
                        this.CleanupSupershphereAnimation();
                        this.castisbufered = false;
                        return;
                    }
                }
                switch (this.selectedcommand)
                {
                case Command.none:
                    // The previous nation is unsubscribed before a new pick, so reselecting never
                    // stacks destroy handlers.
                    if (this.selectednation != null)
                    {
                        this.selectednation.NationDestroyedEvent -= this.CleanUpRequest;
                    }
                    this.selectednation = null;
                    // Finds the nation under the cursor through the colour lookup texture; the
                    // result is null when no nation is there.
                    this.selectednation = colorLook.MakeColorCast(Input.mousePosition);

                    if (this.selectednation != null && this.selectednation.Alliance == controller.GetHumanPlayer().Alliance)
                    {
                        // The subscription happens before the active check. A non-active own
                        // nation therefore stays selected and subscribed while the command stays
                        // none, and it is released on the next pick.
                        this.selectednation.NationDestroyedEvent += this.CleanUpRequest;
                        if (this.selectednation.CurrentState == NationState.States.active)
                        {
                            bool canAttack = false;
                            canAttack = this.selectednation.TotalRockets > 0;
                            bool canLaunchFirstStrike = false;
                            bool canDefend = false;
                            canDefend = this.selectednation.CheckForEnemyRocket();
                            bool canExpand = false;
                            canExpand = this.selectednation.CanExpand;
                            bool canBuild = false;
                            canBuild = this.selectednation.CanBuildRockets;
                            bool canResearch = false;
                            canResearch = this.CanResearch;
                            canResearch = true;
                            bool canDestroy = false;
                            canDestroy = this.selectednation.TotalRockets > 0;
                            // Places the menu at the nation, turns it to face the globe centre at
                            // the origin, then moves it two units back along its own forward axis,
                            // which pushes it outward from the globe.
                            this.radialmenu.position = this.selectednation.Position;
                            this.radialmenu.LookAt(Vector3.zero);
                            this.radialmenu.Translate(0f, 0f, -2f);

                            AI.TechTree tree = controller.GetTechTree();

                            this.radialscript.StartMenu(canAttack, canLaunchFirstStrike, canDefend, canBuild, canExpand, canResearch, canDestroy, true,
                                tree.Irbmunlock,tree.Icbmunlock,tree.Cruiseupgrade,tree.Irbmupgrade,tree.Icbmupgrade);

                            this.selectednation.Select();
                            Shell.Instance.Menuswitcher.DisableFastPlay();
                            // Game time slows to the tech tree's menu time scale while the menu is
                            // open. The physics step is scaled with it, so 0.5 gives a
                            // fixedDeltaTime of 0.01 instead of 0.02.
                            Time.timeScale = tree.TimeScaleInMenu;
                            Time.fixedDeltaTime = Time.timeScale * 0.02f;
                            this.refreshTimer = 0f;
                            // The report is sent after the state change, so ReportPlayerAction
                            // receives Command.selected.
                            this.selectedcommand = Command.selected;
                            controller.GetHumanPlayer().ReportPlayerAction(selectedcommand);
                        }
                    }
                    else
                    {
                        this.selectednation = null;
                    }
                    break;
                case Command.selected:
                    this.CheckReselection();
                    break;
                // On a release in attack mode: hitting an object tagged rotarg launches an
                // interceptor at the Weapon above that object; clicking an own nation cancels; any
                // other point fires a rocket, unless the targeting animation is still running.
                case Command.readyattack:
                    // With the three targeting sphere colliders disabled, the raycast below cannot
                    // hit them.
                    this.attacksphere.enabled = false;
                    this.firststrikesphere.enabled = false;
                    this.supersphere.enabled = false;
                    RaycastHit hit2;
                    Ray ray2 = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // The return value is ignored. If the ray hits nothing, hit2 keeps its default
                    // value: its collider is null and its point is Vector3.zero.
                    Physics.Raycast(ray2, out hit2);
                    if (hit2.collider && hit2.collider.gameObject.tag == "rotarg")
                    {
                        this.selectednation.RequestInterceptorLaunch(null, hit2.collider.transform.GetComponentInParent<Weapon>());
                        this.fingeranimation.Play("nothing");
                        this.fingeranimation.GetComponent<Animation>()["nothing"].speed = 1.5f / Time.timeScale;
                        this.firstStrikeGlobe.DestroyTheLines();
                        controller.GetHumanPlayer().ReportPlayerAction(selectedcommand);
                        this.CleanUpRequest();
                    }
                    else
                    {
                        // Clicking back on any nation of the player's own alliance cancels the
                        // attack without launching.
                        NationModel selectednation2 = colorLook.MakeColorCast(Input.mousePosition);
                        if (selectednation2 != null && selectednation2.Alliance == controller.GetHumanPlayer().Alliance)
                        {
                            this.fingeranimation.Play("nothing");
                            this.fingeranimation.GetComponent<Animation>()["nothing"].speed = 1.5f / Time.timeScale;
                            this.firstStrikeGlobe.DestroyTheLines();
                            this.CleanUpRequest();
                        }
                        else
                        {
                            if (this.fingeranimation.isPlaying)
                            {
                                this.castisbufered = true;
                            }
                            else
                            {
                                this.castisbufered = false;
                                this.attacksphere.enabled = false;
                                this.fingeranimation.Play("nothing");
                                this.fingeranimation.GetComponent<Animation>()["nothing"].speed = 1.5f / Time.timeScale;
                                this.firstStrikeGlobe.DestroyTheLines();
                                // The target nation may be null when the release was not over a
                                // nation. HostileActionAndCloseMenu then reports readyattack and
                                // clears the selection.
                                this.selectednation.RequestRocketLaunch(null, hit2.point, selectednation2);
                                this.HostileActionAndCloseMenu();

                            }
                        }
                    }
                    break;
                case Command.readyfirststrike:
                    this.attacksphere.enabled = false;
                    this.firststrikesphere.enabled = false;
                    this.supersphere.enabled = false;
                    // The first strike targeting sphere is hidden as soon as the release is
                    // handled, whatever the outcome.
                    this.firstStrikeGlobe.DisableRenderer();
                    RaycastHit hit3;
                    Ray ray3 = Camera.main.ScreenPointToRay(Input.mousePosition);
                    Physics.Raycast(ray3, out hit3);
                    NationModel selectednation3 = colorLook.MakeColorCast(Input.mousePosition);
                    // Clicking an own nation cancels the first strike and re-enables the HUD
                    // button, so it can be pressed again.
                    if (selectednation3 != null && selectednation3.Alliance == controller.GetHumanPlayer().Alliance)
                    {
                        this.castisbufered = false;
                        this.CleanupFirstStrikeAnimation();
                        this.firstStrikeGlobe.DestroyTheLines();
                        this.hudButton.EnableButton();
                        this.CleanUpRequest();
                    }
                    else
                    {
                        if (this.firststrikeanimation.isPlaying)
                        {
                            this.castisbufered = true;
                        }
                        else
                        {
                            this.castisbufered = false;
                            this.CleanupFirstStrikeAnimation();
                            this.firstStrikeGlobe.DestroyTheLines();
                            controller.GetHumanPlayer().RequestFirstStrike(hit3.point, selectednation3);
                            // The HUD progress bar runs for the configured first strike cooldown.
                            this.hudButton.ShowProgressBar(AISettings.HUD_FIRSTSTRIKE_COOLDOWN);
                            this.HostileActionAndCloseMenu();

                        }
                    }
                    break;

                case Command.readysuperweapon:
                    this.attacksphere.enabled = false;
                    this.firststrikesphere.enabled = false;
                    this.supersphere.enabled = false;
                    RaycastHit hit4;
                    Ray ray4 = Camera.main.ScreenPointToRay(Input.mousePosition);
                    Physics.Raycast(ray4, out hit4);
                    NationModel selectednation4 = colorLook.MakeColorCast(Input.mousePosition);
                    // Every super weapon except IRONDOME needs a nation outside the player's
                    // alliance as its target. IRONDOME needs one of the player's own nations, as
                    // checked in the next branch.
                    if (selectednation4 != null && selectednation4.Alliance != controller.GetHumanPlayer().Alliance && controller.GetTechTree().ChosenSuperWeapon != SuperWeaponTypes.IRONDOME)
                    {
                        if (this.superanimation.isPlaying)
                        {
                            this.castisbufered = true;
                        }
                        else
                        {
                            this.castisbufered = false;
                            this.supersphere.enabled = false;
                            this.superanimation.Play("nothing4");
                            this.superanimation.GetComponent<Animation>()["nothing4"].speed = 1.5f / Time.timeScale;
                            this.firstStrikeGlobe.DestroyTheLines();
                            controller.GetHumanPlayer().RequestSuperWeapon(hit4.point, selectednation4);
                            controller.GetHumanPlayer().DME.Alliance.SuperWeaponManager.ConfirmSuperWeaponUse();
                            this.HostileActionAndCloseMenu();

                        }
                    }
                    else if (selectednation4 != null && selectednation4.Alliance == controller.GetHumanPlayer().Alliance && controller.GetTechTree().ChosenSuperWeapon == SuperWeaponTypes.IRONDOME)
                    {
                        if (this.superanimation.isPlaying)
                        {
                            this.castisbufered = true;
                        }
                        else
                        {
                            this.castisbufered = false;
                            this.supersphere.enabled = false;
                            this.superanimation.Play("nothing4");
                            this.superanimation.GetComponent<Animation>()["nothing4"].speed = 1.5f / Time.timeScale;
                            this.firstStrikeGlobe.DestroyTheLines();
                            controller.GetHumanPlayer().RequestSuperWeapon(hit4.point, selectednation4);
                            controller.GetHumanPlayer().DME.Alliance.SuperWeaponManager.ConfirmSuperWeaponUse();
                            // These are the same steps as HostileActionAndCloseMenu with a report,
                            // written out inline.
                            this.gameModel.SetGlobalStandardCommandMode();
                            controller.GetHumanPlayer().ReportPlayerAction(selectedcommand);
                            this.CleanUpRequest();

                        }
                    }


                    else
                    {
                        this.castisbufered = false;
                        this.supersphere.enabled = false;
                        this.superanimation.Play("nothing4");
                        this.superanimation.GetComponent<Animation>()["nothing4"].speed = 1.5f / Time.timeScale;
                        this.firstStrikeGlobe.DestroyTheLines();
                        controller.GetHumanPlayer().DME.Alliance.SuperWeaponManager.AbortSuperWeaponUse();
                        this.CleanUpRequest();
                    }
                    break;

                // An expansion happens only when the clicked nation is a neighbour of the selected
                // one and is either without an alliance or destroyed, and is not in the getaquired
                // state.
                case Command.readyexpand:
                    this.secondnation = null;
                    this.secondnation = colorLook.MakeColorCast(Input.mousePosition);
                    // A release over no nation does nothing, and the view stays in readyexpand for
                    // another try.
                    if (this.secondnation != null)
                    {
                        bool expandtype = false;
                        for (int i = 0; i < this.selectednation.AllNeighbors.Count; i++)
                        {
                            if (this.selectednation.AllNeighbors[i].GetModel() == this.secondnation)
                            {
                                if (this.secondnation.Alliance == null && this.secondnation.CurrentState != NationState.States.getaquired)
                                {
                                    expandtype = true;
                                }
                                else if (this.secondnation.Alliance != this.selectednation.Alliance && this.secondnation.CurrentState != NationState.States.getaquired && this.secondnation.CurrentState == NationState.States.destroyed)
                                {
                                    expandtype = true;
                                }
                            }


                            // The check runs after each neighbour. The break leaves only the for
                            // loop, so CleanUpRequest below runs after a successful expansion as
                            // well as after a miss.
                            if (expandtype)
                            {
                                this.selectednation.ExpandTo(null, this.secondnation);
                                this.gameModel.SetGlobalStandardCommandMode();
                                controller.GetHumanPlayer().ReportPlayerAction(selectedcommand);
                                break;
                            }
                        }
                        this.CleanUpRequest();
                    }

                    break;
                // In the build and destroy submenus a release can only reselect or deselect a
                // nation; the weapon choice itself arrives through BuildRequest or DestroyRequest.
                case Command.readybuild:
                    this.CheckReselection();
                    break;
                // Nothing happens on a release here: the research screen ends this state through
                // ResearchRequest or AbortResearch.
                case Command.readyresearch:
                    break;
                case Command.readydestroy:
                    this.CheckReselection();
                    break;
                }
            }
            // Cleared only after the release handling above, so the skip lasts for exactly the
            // frame in which a Select method set the flag.
            if (this.sameframe)
            {
                this.sameframe = false;
            }
            // A press in a targeting state plays the matching aim animation at the hit point.
            // Nothing is launched until the release is handled in a later Update.
            if (Input.GetKeyDown(KeyCode.Mouse0) && !this.draged)
            {
                switch (this.selectedcommand)
                {
                case Command.readyattack:
                    // While a cast is buffered, pressing on an atkcom-tagged collider only turns
                    // the attack sphere collider off instead of aiming again.
                    if (this.castisbufered)
                    {
                        RaycastHit hit2;
                        Ray ray2 = Camera.main.ScreenPointToRay(Input.mousePosition);
                        Physics.Raycast(ray2, out hit2);
                        if (hit2.collider != null)
                        {
                            if (hit2.collider.gameObject.tag == "atkcom")
                            {
                                this.attacksphere.enabled = false;
                            }
                            else
                            {
                                RaycastHit hit3;
                                Ray ray3 = Camera.main.ScreenPointToRay(Input.mousePosition);
                                Physics.Raycast(ray3, out hit3);
                                // An allowed point gets the Targeting animation and a line from
                                // the selected nation; a refused point plays the denied clip at
                                // normal speed.
                                if (this.selectednation.CheckAttackPossibility(hit3.point))
                                {
                                    this.FingerAnimation(hit3.point, this.fingeranimation, "Targeting", 2f);
                                    this.firstStrikeGlobe.DestroyTheLines();
                                    this.firstStrikeGlobe.DrawATarget(hit3.point, this.selectednation);
                                }
                                else
                                {
                                    this.FingerAnimation(hit3.point, this.fingeranimation, "denied", 1f);
                                }
                            }
                        }
                    }
                    else
                    {
                        RaycastHit hit3;
                        Ray ray3 = Camera.main.ScreenPointToRay(Input.mousePosition);
                        Physics.Raycast(ray3, out hit3);
                        if (this.selectednation.CheckAttackPossibility(hit3.point))
                        {
                            this.FingerAnimation(hit3.point, this.fingeranimation, "Targeting", 2f);
                            this.firstStrikeGlobe.DestroyTheLines();
                            this.firstStrikeGlobe.DrawATarget(hit3.point, this.selectednation);
                        }
                        else
                        {
                            this.FingerAnimation(hit3.point, this.fingeranimation, "denied", 1f);
                        }
                    }
                    break;
                case Command.readyfirststrike:
                    if (this.castisbufered)
                    {
                        RaycastHit hit4;
                        Ray ray4 = Camera.main.ScreenPointToRay(Input.mousePosition);
                        Physics.Raycast(ray4, out hit4);
                        if (hit4.collider != null)
                        {
                            if (hit4.collider.gameObject.tag == "atkcom")
                            {
                                this.firststrikesphere.enabled = false;
                            }
                            else
                            {
                                RaycastHit hit5;
                                Ray ray5 = Camera.main.ScreenPointToRay(Input.mousePosition);
                                Physics.Raycast(ray5, out hit5);
                                this.FingerAnimation(hit5.point, this.firststrikeanimation, "firststrike", 1.5f);
                                this.firstStrikeGlobe.DestroyTheLines();
                                // Lines are drawn from the whole alliance to the press point,
                                // because a first strike is launched for the alliance rather than
                                // for the selected nation.
                                this.firstStrikeGlobe.DrawAllFirstStrikeTargets(hit5.point, controller.GetHumanPlayer().DME.Alliance);
                            }
                        }
                    }
                    else
                    {
                        RaycastHit hit5;
                        Ray ray5 = Camera.main.ScreenPointToRay(Input.mousePosition);
                        Physics.Raycast(ray5, out hit5);
                        this.FingerAnimation(hit5.point, this.firststrikeanimation, "firststrike", 1.5f);
                        this.firstStrikeGlobe.DestroyTheLines();
                        this.firstStrikeGlobe.DrawAllFirstStrikeTargets(hit5.point, controller.GetHumanPlayer().DME.Alliance);
                    }
                    break;

                // The super weapon preview only plays the animation; unlike the other modes, it
                // draws no target lines.
                case Command.readysuperweapon:
                    if (this.castisbufered)
                    {
                        RaycastHit hit4;
                        Ray ray4 = Camera.main.ScreenPointToRay(Input.mousePosition);
                        Physics.Raycast(ray4, out hit4);
                        if (hit4.collider != null)
                        {
                            if (hit4.collider.gameObject.tag == "atkcom")
                            {
                                this.supersphere.enabled = false;
                            }
                            else
                            {
                                RaycastHit hit5;
                                Ray ray5 = Camera.main.ScreenPointToRay(Input.mousePosition);
                                Physics.Raycast(ray5, out hit5);
                                this.FingerAnimation(hit5.point, this.superanimation, "superattack", 2f);
                            }
                        }
                    }
                    else
                    {
                        RaycastHit hit5;
                        Ray ray5 = Camera.main.ScreenPointToRay(Input.mousePosition);
                        Physics.Raycast(ray5, out hit5);
                        this.FingerAnimation(hit5.point, this.superanimation, "superattack", 2f);

                    }
                    break;
                }
            }



            // The checks run on every tenth frame only. The else-if chain queues at most one timed
            // bracket per check, testing from the longest threshold down. For example, at 31
            // seconds with only bracket 1 done, bracket 2 is queued.
            if (!this.tutorialsaredone)
            {
                this.timecounter += Time.deltaTime;
                this.framecounter++;
                if (this.framecounter % 10 == 0)
                {
                    if (this.timecounter > 60f && !this.bracket3done)
                    {
                        StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new int[] { 10, 11, 12, 13, 19, 14 }, true) );

                        this.bracket3done = true;
                    }
                    else if (this.timecounter > 30f && !this.bracket2done)
                    {
                        StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new int[] { 4, 5, 6, 7 }, true) );
                        this.bracket2done = true;
                    }
                    else if (this.timecounter > 2f && !this.bracket1done)
                    {
                        StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new int[] { 1, 2, 3 }, true) );
                        this.bracket1done = true;
                    }
                    if(!this.firsttimefirststrike)
                    {
                        // The rocket tutorial appears once the alliance owns at least ten rockets
                        // in total.
                        if (controller.GetHumanPlayer().DME.NumRocketsTotal >9)
                        {
                            StartCoroutine(Tutorial.Instance.ShowTutorialDelayed(new int[] { 15,16 }, true));
                            this.firsttimefirststrike = true;
                           
                        }
                    }
                    // Tutorial tracking stops for good once all three timed brackets and the
                    // rocket tutorial have been shown.
                    if (this.firsttimefirststrike && this.bracket1done && this.bracket2done && this.bracket3done)
                    {
                        this.tutorialsaredone = true;
                    }
                }
            }





            // The threshold scales with timeScale while deltaTime is already scaled, so the menu
            // refreshes about once per real second. At a time scale of 0.25 both the threshold and
            // the per-second increase are 0.25.
            if (this.selectedcommand == Command.selected)
            {
                if (this.refreshTimer >= 1f * Time.timeScale)
                {
                    this.RefreshingRadial();
                    this.refreshTimer = 0f;
                }
                this.refreshTimer += Time.deltaTime;
            }
        }
    }


    /// <summary>
    /// True (the default) sends the player action report, false leaves it out.
    /// </summary>
    private void HostileActionAndCloseMenu(bool sendPlayerActionReport = true)
    {
        this.gameModel.SetGlobalStandardCommandMode();
        if (sendPlayerActionReport)
        {
            controller.GetHumanPlayer().ReportPlayerAction(selectedcommand);
        }
        this.CleanUpRequest();
    }

    /// <summary>
    /// Moves the shared animator to the target point, facing the globe centre and one unit out from
    /// the surface, then restarts the given clip from the beginning.
    /// </summary>
    private void FingerAnimation(Vector3 myPosition, Animation myAnimation, string myClip, float mySpeed)
    {
        this.fingeranimator.position = myPosition;
        this.fingeranimator.LookAt(Vector3.zero);
        this.fingeranimator.Translate(0f, 0f, -1f);
        myAnimation.Stop();
        myAnimation.Play(myClip);
        // Dividing by timeScale keeps the clip's visible pace steady in slowed game time; at a
        // time scale of 0.5, a speed of 2 becomes 4.
        myAnimation.GetComponent<Animation>()[myClip].speed = mySpeed / Time.timeScale;
    }

    /// <summary>
    /// Rebuilds the open menu's options from the selected nation's current rockets, threats and
    /// build and expand state. It does nothing once the nation is no longer an active nation of the
    /// player's alliance.
    /// </summary>
    private void RefreshingRadial()
    {
        if (this.selectednation != null && this.selectednation.Alliance == controller.GetHumanPlayer().Alliance
            && this.selectednation.CurrentState == NationState.States.active)
        {
            bool canAttack = false;
            canAttack = this.selectednation.TotalRockets > 0;
            bool canLaunchFirstStrike = false;
            bool canDefend = false;
            canDefend = this.selectednation.CheckForEnemyRocket();
            bool canExpand = false;
            canExpand = this.selectednation.CanExpand;
            bool canBuild = false;
            canBuild = this.selectednation.CanBuildRockets;
            bool canResearch = false;
            canResearch = this.CanResearch;
            canResearch = true;
            bool canDestroy = false;
            canDestroy = this.selectednation.TotalRockets > 0;
            this.radialmenu.position = this.selectednation.Position;
            this.radialmenu.LookAt(Vector3.zero);
            this.radialmenu.Translate(0f, 0f, -2f);

            AI.TechTree tree = controller.GetTechTree();

            this.radialscript.RefreshMenu(canAttack, canLaunchFirstStrike, canDefend, canBuild, canExpand, canResearch, canDestroy, true,
                tree.Irbmunlock, tree.Icbmunlock, tree.Cruiseupgrade, tree.Irbmupgrade, tree.Icbmupgrade);
        }
    }

    /// <summary>
    /// Handles a release while a nation is selected. Clicking the same nation deselects it and
    /// closes the menu. Clicking another own nation moves the selection there and reopens the start
    /// menu. Clicking an enemy nation or empty space changes nothing.
    /// </summary>
    private void CheckReselection()
    {
        AI.TechTree tree = controller.GetTechTree();


        NationModel newnation2 = colorLook.MakeColorCast(Input.mousePosition);

        if (newnation2 != null)
        {
            if (newnation2 == this.selectednation)
            {
                // The time scale goes straight back to 1 here, because the view leaves the menu
                // without going through CleanUpRequest.
                this.selectedcommand = Command.none;
                Shell.Instance.Menuswitcher.DisableFastPlay();
                Time.timeScale = 1f;
                Time.fixedDeltaTime = Time.timeScale * 0.02f;

                this.radialscript.DisableMenu();
                this.selectednation.DeselectWithNeighbors();
                if (this.selectednation != null)
                {
                    this.selectednation.NationDestroyedEvent -= this.CleanUpRequest;
                }
                this.selectednation = null;
            }
            else if (newnation2.Alliance == controller.GetHumanPlayer().Alliance)
            {
                if (this.selectednation != null)
                {
                    this.selectednation.NationDestroyedEvent -= this.CleanUpRequest;
                }
                this.selectednation.DeselectWithNeighbors();
                this.selectednation = null;
                this.selectednation = newnation2;
                this.selectednation.NationDestroyedEvent += this.CleanUpRequest;

                // If the newly picked nation is not active, it stays selected and subscribed, but
                // the menu is not restarted and selectedcommand keeps its previous value.
                if (this.selectednation.CurrentState == NationState.States.active)
                {
                    bool canAttack = false;
                    canAttack = this.selectednation.TotalRockets > 0;
                    bool canLaunchFirstStrike = false;
                    bool canDefend = false;
                    canDefend = this.selectednation.CheckForEnemyRocket();
                    bool canExpand = false;
                    canExpand = this.selectednation.CanExpand;
                    bool canBuild = false;
                    canBuild = this.selectednation.CanBuildRockets;
                    bool canResearch = false;
                    canResearch = this.CanResearch;
                    canResearch = true;
                    bool canDestroy = false;
                    canDestroy = this.selectednation.TotalRockets > 0;
                    this.radialmenu.position = this.selectednation.Position;
                    this.radialmenu.LookAt(Vector3.zero);
                    this.radialmenu.Translate(0f, 0f, -2f);
                    this.radialscript.StartMenu(canAttack, canLaunchFirstStrike, canDefend, canBuild, canExpand, canResearch, canDestroy, true,
                                                tree.Irbmunlock, tree.Icbmunlock, tree.Cruiseupgrade, tree.Irbmupgrade, tree.Icbmupgrade);
                    this.selectednation.Select();
                    Shell.Instance.Menuswitcher.DisableFastPlay();
                    Time.timeScale = tree.TimeScaleInMenu;
                    Time.fixedDeltaTime = Time.timeScale * 0.02f;
                    this.selectedcommand = Command.selected;
                }
            }
        }
    }


    /// <summary>
    /// Routes a button click to a public method of this class named after the button. A button
    /// named DestroyRequest3 calls DestroyRequest(3). For a name whose last character is not a
    /// digit, that character is dropped and the method is called without arguments.
    /// </summary>
    private void OnTK2DClick(tk2dUIItem uiItem) {
        string method = uiItem.name.Substring(0, uiItem.name.Length - 1);
        string numberString = uiItem.name.Substring(uiItem.name.Length - 1, 1);
        int number;
        if (int.TryParse(numberString, out number)) {
            try {
                // GetMethod returns null when no public method has that name, so the Invoke call
                // throws NullReferenceException, which is caught. Such a click does nothing.
                typeof(PlayerView).GetMethod(method).Invoke(this, new object[] { number });
            } catch (NullReferenceException) {
            }
        } else {
            try {
                typeof(PlayerView).GetMethod(method).Invoke(this, null);
            } catch (NullReferenceException) {
            }
        }
    }

    /// <summary>
    /// Enters attack targeting only when the nation has rockets, showing its range rings; otherwise
    /// it closes the selection.
    /// </summary>
    public void SelectAttack()
    {
        if (this.selectednation.TotalRockets > 0)
        {
            this.radialscript.AttackMenu();
            this.selectednation.DisplayRings(true);
            this.selectedcommand = Command.readyattack;
            this.sameframe = true;
        }
        else
        {
            this.CleanUpRequest();
        }
    }

    public void SelectFirstStrike()
    {
        this.radialscript.AttackMenu();
        this.selectedcommand = Command.readyfirststrike;
        // The sphere colouring runs as a coroutine, so it can finish over several frames while
        // targeting has already started.
        StartCoroutine( this.firstStrikeGlobe.ColorFirstStrikeSphere(controller.GetHumanPlayer().DME.Alliance));
        this.sameframe = true;
    }

    public void SelectSuperWeapon()
    {
        AI.TechTree tree = controller.GetTechTree();
        // Reads the first two entries of the player's chosen weapons, and passes when either one
        // is in the CanUse state.
        if (tree.GetSuperWeaponState(FirstStrike.Player.PlayerSelection.Instance.ChosenWeapons[0]) == TechTreeSuperWeapon.WeaponStates.CanUse
           || tree.GetSuperWeaponState(FirstStrike.Player.PlayerSelection.Instance.ChosenWeapons[1]) == TechTreeSuperWeapon.WeaponStates.CanUse)
        {
            // If a satellite of this alliance already exists, the super weapon request is sent at
            // once with the alliance's first nation and no targeting. The current selection and
            // menu are left as they are.
            if (tree.ChosenSuperWeapon == SuperWeaponTypes.SATELLITE && Satellite.SatelliteList != null && Satellite.SatelliteList.ContainsKey(tree.GetAlliance().Name))
            {
                controller.GetHumanPlayer().RequestSuperWeapon(Vector3.zero, tree.GetAlliance().Nations[0]);
            }
            else
            {
                this.radialscript.AttackMenu();
                this.selectedcommand = Command.readysuperweapon;
                this.sameframe = true;
            }
        }else
        {
            Debug.LogError("Wanted to Use Superweapon, but none of the SuperWeapons is in State: CanUse");
            CleanUpRequest();
        }
    }

    /// <summary>
    /// A quick defend needs no target, so it is requested and the selection is cleared at once.
    /// </summary>
    public void SelectDefend()
    {
        this.selectednation.RequestQuickDefend();
        this.CleanUpRequest();
    }

    /// <summary>
    /// Expansion targeting starts only if the nation has neighbours to highlight, as reported by
    /// HighlightNeighbors; otherwise the selection is cleared.
    /// </summary>
    public void SelectExpand()
    {
        this.radialscript.ExpandMenu();
        if (this.selectednation.HighlightNeighbors())
        {
            this.selectedcommand = Command.readyexpand;
            this.sameframe = true;
        }
        else
        {
            this.CleanUpRequest();
        }
    }

    /// <summary>
    /// Works as a toggle: the first call opens the build submenu if building is possible, and a
    /// second call while in readybuild rebuilds the start menu and returns to the selected state.
    /// </summary>
    public void SelectBuild()
    {
        AI.TechTree tree = controller.GetTechTree();
        if (this.selectedcommand != Command.readybuild)
        {
            if (this.selectednation.CanBuildRockets)
            {
                this.radialscript.Buildmenu(true,tree.Irbmunlock,tree.Icbmunlock,tree.Cruiseupgrade,tree.Irbmupgrade,tree.Icbmupgrade);
                this.selectedcommand = Command.readybuild;
            }
            else
            {
                this.CleanUpRequest();
            }
        }
        else
        {
            bool canAttack = false;
            canAttack = this.selectednation.TotalRockets > 0;
            bool canLaunchFirstStrike = false;
            bool canDefend = false;
            canDefend = this.selectednation.CheckForEnemyRocket();
            bool canExpand = false;
            canExpand = this.selectednation.CanExpand;
            bool canBuild = false;
            canBuild = this.selectednation.CanBuildRockets;
            bool canResearch = false;
            canResearch = this.CanResearch;
            canResearch = true;
            bool canDestroy = false;
            canDestroy = this.selectednation.TotalRockets > 0;

            this.radialscript.BackToStartMenu(canAttack, canLaunchFirstStrike, canDefend, canBuild, canExpand, canResearch, canDestroy, true,
                tree.Irbmunlock, tree.Icbmunlock, tree.Cruiseupgrade, tree.Irbmupgrade, tree.Icbmupgrade);
            this.selectedcommand = Command.selected;
        }
    }

    /// <summary>
    /// Works as a toggle like SelectBuild. The submenu only offers the weapon types the nation
    /// currently holds.
    /// </summary>
    public void SelectDestroy()
    {
        if (this.selectedcommand != Command.readydestroy)
        {
            this.radialscript.Destroymenu(this.selectednation.HasWeaponOfType(Weapon.WeaponType.Cruise), this.selectednation.HasWeaponOfType(Weapon.WeaponType.IRBM), this.selectednation.HasWeaponOfType(Weapon.WeaponType.ICBM));
            this.selectedcommand = Command.readydestroy;
        }
        else
        {
            bool canAttack = false;
            canAttack = this.selectednation.TotalRockets > 0;
            bool canLaunchFirstStrike = false;
            bool canDefend = false;
            canDefend = this.selectednation.CheckForEnemyRocket();
            bool canExpand = false;
            canExpand = this.selectednation.CanExpand;
            bool canBuild = false;
            canBuild = this.selectednation.CanBuildRockets;
            bool canResearch = false;
            canResearch = this.CanResearch;
            canResearch = true;
            bool canDestroy = false;
            canDestroy = this.selectednation.TotalRockets > 0;
            AI.TechTree tree = controller.GetTechTree();

            this.radialscript.BackToStartMenu(canAttack, canLaunchFirstStrike, canDefend, canBuild, canExpand, canResearch, canDestroy, true,
                tree.Irbmunlock, tree.Icbmunlock, tree.Cruiseupgrade, tree.Irbmupgrade, tree.Icbmupgrade);

            this.selectedcommand = Command.selected;
        }
    }


    /// <summary>
    /// Restarts every targeting animation on its idle-named clip, clears the target lines and drops
    /// any buffered cast, so an input that ends a drag does not fire a withheld launch.
    /// </summary>
    public void RegisterDrag()
    {
        this.fingeranimation.Play("nothing");
        this.fingeranimation.GetComponent<Animation>()["nothing"].speed = 1.5f / Time.timeScale;
        this.firststrikeanimation.Play("nothing2");
        this.firststrikeanimation.GetComponent<Animation>()["nothing2"].speed = 1.5f / Time.timeScale;
        this.firstStrikeGlobe.DestroyTheLines();
        this.superanimation.Play("nothing4");
        this.superanimation.GetComponent<Animation>()["nothing4"].speed = 1.5f / Time.timeScale;
        this.castisbufered = false;
    }

    /// <summary>
    /// The research screen runs at a time scale of 0.01 with a matching physics step of 0.0002. The
    /// radial menu closes, but the nation stays selected for ResearchRequest.
    /// </summary>
    public void SelectResearch()
    {
        Shell.Instance.Menuswitcher.DisableFastPlay();
        Time.timeScale = 0.01f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        this.menuswitcher.Do_ToMenu((int)Menuswitcher.MainMenus.Research_2c);
        this.radialscript.DisableMenu();
        this.selectedcommand = Command.readyresearch;
    }

    public void AbortResearch()
    {
        this.CleanUpRequest();
    }

    #region requests
    public void BuildRequest(int level)
    {
        // The cast binds before the subtraction, so level 1 gives the weapon type with underlying
        // value 0, level 2 the type with value 1, and so on.
        Weapon.WeaponType weaponlevel = (Weapon.WeaponType)level - 1;
        this.selectednation.BuildRocket(null, weaponlevel);
        // Building closes the menu without sending a player action report.
        HostileActionAndCloseMenu(false);
    }

    public void ResearchRequest(AI.TechTree.Branches branch)
    {
        // Research is requested only for a branch below level 5; otherwise the request is dropped,
        // but the view still resets.
        if (controller.GetTechTree().GetLevel(branch) < 5)
        {
            this.selectednation.Research(null, branch);
        }
        this.CleanUpRequest();
    }

    public void DestroyRequest(int level)
    {
        Weapon.WeaponType weaponlevel = (Weapon.WeaponType)level - 1;
        this.selectednation.DisarmRocket(null, weaponlevel);
        // When the game is in the stand-by mode it started in, disarming a rocket switches the
        // global command mode toward the true ending.
        if (this.gameModel.StandByAtBeginning)
        {
            this.gameModel.SetGlobalTowardsTrueEndingCommandMode();
        }
        this.CleanUpRequest();
    }
    /// <summary>
    /// Common reset, also run when the selected nation is destroyed. The destroy handler is removed
    /// before the nation is dropped, so this method cannot be re-entered for the same nation. The
    /// method also handles a null selection.
    /// </summary>
    public void CleanUpRequest()
    {
        if (this.selectednation != null)
        {
            this.selectednation.NationDestroyedEvent -= this.CleanUpRequest;
            this.selectednation.DeselectWithNeighbors();
            this.selectednation.DestroyRings();
            this.selectednation = null;
        }


        this.CleanupFingerAnimation();
        this.CleanupFirstStrikeAnimation();
        this.CleanupSupershphereAnimation();
        this.castisbufered = false;
        this.firstStrikeGlobe.DisableRenderer();
        this.selectedcommand = Command.none;
        this.radialscript.DisableMenu();
        Shell.Instance.Menuswitcher.DisableFastPlay();
        // Normal time and the default physics step of 0.02 are restored after any slowed menu or
        // research screen.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }



    /// <summary>
    /// Each of these three helpers turns off its targeting sphere collider and plays its idle-named
    /// clip on its own animation, with the same time-scale correction as the other clips.
    /// </summary>
    private void CleanupFirstStrikeAnimation()
    {
        this.firststrikesphere.enabled = false;
        this.firststrikeanimation.Play("nothing2");
        this.firststrikeanimation.GetComponent<Animation>()["nothing2"].speed = 1.5f / Time.timeScale;

    }


    private void CleanupSupershphereAnimation()
    {
        this.supersphere.enabled = false;
        this.superanimation.Play("nothing4");
        this.superanimation.GetComponent<Animation>()["nothing4"].speed = 1.5f / Time.timeScale;

    }



    private void CleanupFingerAnimation()
    {
        this.attacksphere.enabled = false;
        this.fingeranimation.Play("nothing");
        this.fingeranimation.GetComponent<Animation>()["nothing"].speed = 1.5f / Time.timeScale;

    }
    #endregion

    /// <summary>
    /// True if any tech tree branch other than NOT_SET is below level 5, or if no super weapon has
    /// been chosen yet.
    /// </summary>
    private bool CanResearch {
        get {
            var result = false;

            foreach (var branch in Enum.GetValues(typeof(AI.TechTree.Branches))) {
                if ((AI.TechTree.Branches)branch == AI.TechTree.Branches.NOT_SET) {
                    continue;
                }
                if (this.controller.GetTechTree().GetLevel((AI.TechTree.Branches)branch) < 5) {
                    result = true;
                }
            }
            if (this.controller.GetTechTree().ChosenSuperWeapon == SuperWeaponTypes.NONE) {
                result = true;
            }
            return result;
        }
    }


    /// <summary>
    /// Flips the flag that Update checks first; while it is true, no input, tutorial or refresh
    /// logic runs.
    /// </summary>
    public void TogglePause()
    {
        this.paused = !this.paused;
    }

    public void SetPause(bool isPaused)
    {
        this.paused = isPaused;
        Debug.Log("PlayerView paused: " + isPaused);
    }

    public bool GetPause()
    {
        return paused;
    }

    /// <summary>
    /// Lets other code mark a drag, which makes Update ignore presses and releases.
    /// </summary>
    public bool Draged {
        get {
            return this.draged;
        }
        set {
            this.draged = value;
        }
    }

    public AllianceModel GetPlayerAlliance()
    {
        return this.gameModel.GetPlayerAlliance();
    }

    #region GameStatusListener Implementation

    public override void HandleGameStateStarted()
    {
    }

    /// <summary>
    /// A stopped game clears any selection, targeting and slowed time through CleanUpRequest before
    /// the next start.
    /// </summary>
    public override void HandleGameStateStopped()
    {
        this.CleanUpRequest();
        this.timebevorepause = 1f;
        this.castisbufered = false;
    }

    /// <summary>
    /// Only the play-time counter is reset; tutorial progress flags are kept.
    /// </summary>
    public override void HandleGameStateReset()
    {
        this.totaltime = 0f;
    }

    #endregion

    /// <summary>
    /// States of the input flow: none leads to selected when an own active nation is picked; a menu
    /// button leads to one of the ready states; and a completed or cancelled action leads back to
    /// none through CleanUpRequest.
    /// </summary>
    public enum Command
    {
        none,
        selected,
        readyattack,
        readyexpand,
        readybuild,
        readyresearch,
        readydestroy,
        readyfirststrike,
        readysuperweapon
    }

}
