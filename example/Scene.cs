/*
 * Builds in code every object the game scene needs, starting inactive, and hands back an Objects
 * record for the caller. Build sets the shared material, font and effect first, because the
 * helpers below fall back on them. It then creates one parentless root per top-level object
 * through Go and wires the components' fields. It places each alliance's nations around a
 * Fibonacci-sphere centre, links neighbours, and paints one colour per nation onto the selector
 * texture. BuildOverlays and BuildMenuScreens add their roots, and a final pass activates Shell's
 * object first, then the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controllers;
using Evdarel.Billing;
using Evdarel.Integrations;
using Evdarel.Monetization;
using UnityEngine;
using static Models.UsedAlliances;

/// <summary>
/// Unity's part: builds in code the objects the game's scene holds (names, tags, children, inspector
/// fields), inactive first, then activates them, Shell first. The map is procedural: three nations
/// per alliance on a globe, each with its own colour on the selector texture.
/// </summary>
public static partial class Scene {
	/// <summary>
	/// Globe radius in world units: nations sit at dir × Radius, the camera starts 3.5 × Radius
	/// away, and the selector is scaled by 2 × Radius.
	/// </summary>
	public const float Radius = 45f;
	/// <summary>
	/// Each alliance gets this many nations, spaced evenly around its centre.
	/// </summary>
	public const int NationsPerAlliance = 3;
	/// <summary>
	/// The size of every texture Tex makes, and of the selector's longitude/latitude grid: 256 ×
	/// 128 covers 360° by 180°, so one texel spans about 1.4° each way.
	/// </summary>
	const int TexW = 256, TexH = 128;
	/// <summary>
	/// Three nations 12° from a shared centre and 120° apart are about 20.8° from each other. An
	/// 8.5° painted disc therefore stays clear of its alliance neighbours' discs.
	/// </summary>
	const float NationSpread = 12f, NationPaint = 8.5f; // degrees from the alliance centre, painted radius

	/// <summary>What the caller needs of the built scene.</summary>
	public class Objects {
		public Shell Shell;
		public Menuswitcher Menus;
		public PlayerView Player;
		public Camera Camera;
		public GameObject Won, Lost, TrueEnding;
		/// <summary>
		/// In creation order: alliance by alliance, then nation by nation. The local dirs and
		/// colours lists in Build share these indices.
		/// </summary>
		public List<NationView> Nations = new List<NationView>();
		/// <summary>
		/// Each alliance's Fibonacci centre scaled out to the globe surface.
		/// </summary>
		public Dictionary<AllianceName, Vector3> Centres = new Dictionary<AllianceName, Vector3>();
		/// <summary>
		/// Keyed by GameObject name and filled only by Button calls given a non-null Objects. A
		/// second button with the same name replaces the first entry.
		/// </summary>
		public Dictionary<string, tk2dUIItem> Buttons = new Dictionary<string, tk2dUIItem>();
	}

	/// <summary>
	/// Shared by the helpers: Rend uses plain when no material is given, Text uses font, and
	/// prefabs reuse effect. Build assigns all three before any helper runs.
	/// </summary>
	static Material plain;
	static tk2dFontData font;
	static GameObject effect;

	public static Objects Build() {
		var o = new Objects();
		plain = Mat("Plain", Color.white);
		font = new tk2dFontData { name = "font_white" };
		effect = Effect("Effect", 3f);
		var roots = new List<GameObject>();
		// Root objects have no parent, so Go creates them inactive; collecting them in roots lets
		// the final pass wake them in order.
		Func<string, GameObject> root = n => { GameObject g = Go(n, null); roots.Add(g); return g; };

		GameObject shellGO = root("Shell");
		// Shell is added while its object is inactive, so Unity runs its Awake only when shellGO
		// is activated at the end.
		o.Shell = shellGO.AddComponent<Shell>();
		root("Analytics").AddComponent<Analytics>();

		// Main camera: sounds, shake, the player's view of the globe.
		GameObject camGO = root("Main Camera");
		camGO.tag = "MainCamera";
		o.Camera = camGO.AddComponent<Camera>();
		camGO.AddComponent<TBOrbitMod>();
		// The same distance, 3.5 × Radius from the centre, that Player.Tap uses when it turns the
		// camera to a point.
		camGO.transform.position = new Vector3(0, 0, -3.5f * Radius);
		camGO.transform.LookAt(Vector3.zero);
		SoundMachine sm = camGO.AddComponent<SoundMachine>();
		sm.MusicTrack = camGO.AddComponent<AudioSource>();
		// One music source plus eight sound sources, all on the camera object.
		sm.sounds = new AudioSource[8];
		for (int i = 0; i < 8; i++) {
			sm.sounds[i] = camGO.AddComponent<AudioSource>();
		}
		o.Shell.sm = sm;

		// The two UI cameras and radial menus; Shell keeps the pad ones on this host.
		GameObject uiPad = root("UICamera"), uiPhone = root("UICamera_iPhone");
		// Only the pad UI camera gets the full menu set. The phone camera gets a bare
		// Menuswitcher.
		o.Menus = BuildMenus(uiPad, o);
		uiPhone.AddComponent<Menuswitcher>();
		GameObject radialPad = root("RadialMenu"), radialPhone = root("RadialMenu_iPhone");
		radialmaster radial = radialPad.AddComponent<radialmaster>();
		radialPhone.AddComponent<radialmaster>();
		o.Shell.uiCamPad = uiPad;
		o.Shell.uiCamPhone = uiPhone;
		o.Shell.radialPad = radialPad;
		o.Shell.radialPhone = radialPhone;
		// These names become keys of Objects.Buttons; Player clicks, for example, "SelectBuild_"
		// and "SelectAttack_" by name.
		string[] main = { "SelectAttack_", "SelectFirstStrike_", "SelectDefend_", "SelectBuild_", "SelectExpand_", "SelectResearch_", "SelectDestroy_", "SelectSuperWeapon_" };
		radial.mainButtons = main.Select(n => Button(radialPad.transform, n, o).gameObject).ToArray();
		// Built as BuildRequest1 to 3 and DestroyRequest1 to 3, matching the level numbers
		// Player.Build and Player.Disarm append.
		radial.buildButtons = new[] { 1, 2, 3 }.Select(i => Button(radialPad.transform, "BuildRequest" + i, o).gameObject).ToArray();
		radial.destroyButtons = new[] { 1, 2, 3 }.Select(i => Button(radialPad.transform, "DestroyRequest" + i, o).gameObject).ToArray();
		radial.upgradeMarks = new[] { 1, 2, 3 }.Select(i => Go("Upgrade" + i, radialPad.transform)).ToArray();

		// Globes: the focus (fng), the selector with one colour per nation (cdg, selector), scars, cities.
		GameObject globe = root("finalglobe");
		globe.tag = "fng";
		Rend(globe);
		GameObject coords = root("CoordinatesGlobe");
		coords.tag = "cdg";
		LookUpTextureColor lookup = coords.AddComponent<LookUpTextureColor>();
		GameObject selector = Go("Selector", coords.transform);
		selector.tag = "selector";
		selector.layer = 9;
		selector.transform.localScale = Vector3.one * (2f * Radius);
		selector.AddComponent<MeshCollider>();
		WriteTextureColor scars = coords.AddComponent<WriteTextureColor>();
		Texture2D scarTex = Tex(Color.clear);
		// The renderer shows scarTex, while originaltexture is a separate clear texture of the
		// same size.
		scars.therenderer = Rend(Go("Scars", coords.transform), Mat("Scars", Color.white, scarTex));
		scars.originaltexture = Tex(Color.clear);
		GameObject cities = root("Cities");
		cities.tag = "ctm";
		citymanager cityManager = cities.AddComponent<citymanager>();

		// Graphics: materials and the rocket, interceptor and effect prefabs.
		GameObject launcher = root("Introrocketlauncher");
		launcher.tag = "irl";
		launcher.AddComponent<IntroRocketLauncher>().texlooker = lookup;
		GraphicsManager gm = root("GraphicsManager").AddComponent<GraphicsManager>();
		// Counts every AllianceName value, NOTSET included, so the material arrays cover each
		// value's integer index.
		int names = Enum.GetValues(typeof(AllianceName)).Length;
		// Neutral materials use 0.8 of each alliance tint, busy ones the full tint.
		gm.neutralMaterials = Enumerable.Range(0, names).Select(i => Mat("Neutral" + i, Tint(i, 0.8f))).ToArray();
		gm.busyMaterials = Enumerable.Range(0, names).Select(i => Mat("Busy" + i, Tint(i, 1f))).ToArray();
		gm._nationDestroy = Mat("Destroyed", Color.black);
		gm._overlayHighlight = Mat("Highlight", Color.green);
		gm._overlayDestroyed = Mat("OverlayDestroyed", Color.gray);
		gm._overlayCobalt = Mat("Cobalt", Color.blue);
		gm._introrock = launcher.transform;
		gm.basicrockets = new[] { "Cruise", "IRBM", "ICBM" }.Select(n => RocketPrefab<Rocket>(n, 0.2f)).ToArray();
		gm.advancedrockets = new[] { "CruiseUp", "IRBMUp", "ICBMUp" }.Select(n => RocketPrefab<Rocket>(n, 0.25f)).ToArray();
		gm.dummyrockets = new[] { "Dummy0", "Dummy1", "Dummy2" }.Select(n => RocketPrefab<RocketDummy>(n, 0.2f)).ToArray();
		gm._interceptrocket = Interceptor("Interceptor", 0.8f);
		gm._advancedinterceptrocket = Interceptor("InterceptorUp", 1.2f);
		gm._attackRings = Rings();
		gm.attackWarningParticle = Effect("AttackWarning", 2f);

		SuperWeaponBaseBuilder builder = root("SuperWeaponBaseBuilder").AddComponent<SuperWeaponBaseBuilder>();
		// Seven prefabs in this fixed order; the rockets share RocketPrefab's setup at speed 0.15.
		builder.superWeaponPrefabs = new[] { SuperRocket<TSAR>("TSAR"), Aircraft<StealthBomber>("StealthBomber"), SuperRocket<Cobalt>("Cobalt"),
			IronDome(), Aircraft<Paratrooper>("Paratrooper"), Satellite(), SuperRocket<HyperSonic>("HyperSonic") };

		GameObject game = root("Game");
		game.AddComponent<GameView>();
		game.AddComponent<MailChimp>();
		FontSwitcher fonts = root("FontSwitcher").AddComponent<FontSwitcher>();
		// Every language's white slot starts with the shared white font and every blue slot with
		// one blue font. BuildMenuScreens later gives the non-standard slots their own font data.
		fonts.standardWhite = fonts.ruWhite = fonts.cnTraditionalWhite = fonts.cnSimplifiedWhite = font;
		fonts.standardBlue = fonts.ruBlue = fonts.cnTraditionalBlue = fonts.cnSimplifiedBlue = new tk2dFontData { name = "font_blue" };

		// Fog of war: a mask texture on the fog layer.
		WriteFogAlpha fog = root("FogOfWar").AddComponent<WriteFogAlpha>();
		Texture2D mask = Tex(Color.clear);
		Material fogMat = Mat("Fog", Color.black, mask);
		// The same clear mask serves as the main texture and as _PathMask.
		fogMat.SetTexture("_PathMask", mask);
		fog.therenderer = Rend(fog.gameObject, fogMat);
		fog.originaltexture = Tex(Color.clear);
		fog.sm = sm;

		// Ads and the unlock overlay that gates HUD buttons when an ad is ready.
		root("AdsHelper").AddComponent<AdsHelper>();
		IAPUser iap = root("IAPUser").AddComponent<IAPUser>();
		GameObject overlayGO = Go("IAPOverlay", uiPad.transform);
		iap.overlay = overlayGO.AddComponent<IAPOverlay>();
		iap.overlay.btnBack = Button(overlayGO.transform, "Back", null);
		iap.overlay.btnWatchAd = Button(overlayGO.transform, "WatchAd", null);
		iap.overlay.btnWatchAdTM = Text(iap.overlay.btnWatchAd.transform, "Label");
		iap.overlay.btnWatchAdTMSubline = Text(iap.overlay.btnWatchAd.transform, "Subline");
		iap.overlay.vectors = Go("Vectors", overlayGO.transform);
		// Parented under the pad camera and switched off on its own, so it stays inactive even
		// when its parent is active.
		overlayGO.SetActive(false);

		// Alerts and tutorials: the alert view prefab and the intro animation.
		Driver.Register("AlertView", AlertViewPrefab());
		Driver.Register("AlertViewMobile", AlertViewPrefab());
		// Anim takes clip name and length pairs.
		Anim(root("AlertAnimation"), "tutorialanimationintro", 0.5f, "tutorialanimationintronothing", 0.1f);

		// The player: PlayerView with its aiming animations, the radial buttons and first strike globe.
		GameObject p1 = root("Player1Control");
		o.Player = p1.AddComponent<PlayerView>();
		p1.AddComponent<HumanPlayerController>();
		Transform finger = Go("Finger", p1.transform).transform;
		o.Player.fingeranimator = finger;
		// Player.Tap holds the mouse button while this animation reports isPlaying.
		o.Player.fingeranimation = Anim(Go("FingerAnim", finger), "nothing", 0.1f, "Targeting", 0.5f, "denied", 0.5f);
		o.Player.firststrikeanimation = Anim(Go("FirstStrikeAnim", finger), "nothing2", 0.1f, "firststrike", 0.5f);
		o.Player.superanimation = Anim(Go("SuperAnim", finger), "nothing4", 0.1f, "superattack", 0.5f);
		o.Player.attacksphere = Sphere(finger, "AttackSphere", "atkcom", 2f);
		o.Player.firststrikesphere = Sphere(finger, "FirstStrikeSphere", "atkcom", 2f);
		o.Player.supersphere = Sphere(finger, "SuperSphere", "atkcom", 2f);
		o.Player.colorLook = lookup;
		o.Player.sm = sm;
		// ToArray copies the buttons registered so far: the radial and BuildMenus ones. Buttons
		// registered later, such as the HUD's, are not in this array.
		o.Player.wiredButtons = o.Buttons.Values.ToArray();
		FirstStrikeGlobe fsg = root("FirstStrikeGlobe").AddComponent<FirstStrikeGlobe>();
		GameObject trail = Prefab("Trail");
		trail.AddComponent<LineRenderer>().sharedMaterial = plain;
		fsg.aTrail = trail;
		fsg.newOverlayHolder = root("FirstStrikeOverlays").transform;
		// Six materials from yellow to red: green falls by 0.2 per step, giving (1,1,0) for
		// Danger0 and (1,0,0) for Danger5.
		fsg.dangerLevels = Enumerable.Range(0, 6).Select(i => Mat("Danger" + i, new Color(1f, 1f - i / 5f, 0f))).ToArray();
		o.Player.firstStrikeGlobe = fsg;

		// The HUD and its three buttons.
		GameObject hud = root("HUD");
		hud.AddComponent<HUD>();
		FirstStrikeController fs = HudButton<FirstStrikeController>(hud.transform, "Do_NewFirstStrike_", o);
		// The array holds nine empty slots; the nine Rocket sprites are created as children of
		// Minirockets.
		fs.minirockets = new tk2dSprite[9];
		GameObject minis = Go("Minirockets", fs.transform);
		for (int i = 1; i <= 9; i++) {
			Sprite(minis.transform, "Rocket" + i);
		}
		HudButton<SuperWeaponController>(hud.transform, "Do_NewSuperWeapon_", o);
		HudButton<HighlightController>(hud.transform, "Do_NewHighlight_", o);

		// Alliances and their nations, with the continent parents UnlockManager checks.
		var parents = new Dictionary<AllianceName, GameObject> {
			{ AllianceName.Brasil, root("02_Continent_SA") }, { AllianceName.SouthAfrica, root("04_Continent_AF") },
			{ AllianceName.Australia, root("07_Continent_OZ") } };
		GameObject rest = root("Nations");
		AllianceName[] alliances = Enum.GetValues(typeof(AllianceName)).Cast<AllianceName>().Where(a => a != AllianceName.NOTSET).ToArray();
		var dirs = new List<Vector3>();
		var colours = new List<Color32>();
		GameObject expander = Prefab("Expander");
		expander.AddComponent<ExpandSetup>().arrow = Rend(Go("Arrow", expander.transform)).transform;
		for (int a = 0; a < alliances.Length; a++) {
			AllianceName name = alliances[a];
			// Unit vector; multiplied by Radius for Centres and by Radius + 3 for the emblem.
			Vector3 centre = Fibonacci(a, alliances.Length);
			o.Centres[name] = centre * Radius;
			AllianceView av = root("Alliance_" + name).AddComponent<AllianceView>();
			av.assignedAllianceName = name;
			av.legacyTechTreeStart = new[] { 1, 0, 0, 0 };
			av.materialHighlighter = Mat("Highlight" + name, Tint((int)name, 1f));
			av.legacyAllianceEmblem = Sprite(av.transform, "Emblem");
			av.legacyAllianceEmblem.transform.position = centre * (Radius + 3f);
			// t1 is a unit tangent at the centre. Near a pole (|y| ≥ 0.9) the cross with up would
			// be short and unstable, so right is used instead. t2 completes the tangent frame and
			// is already unit length because centre and t1 are perpendicular unit vectors.
			Vector3 t1 = Vector3.Cross(centre, Mathf.Abs(centre.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
			Vector3 t2 = Vector3.Cross(centre, t1);
			for (int k = 0; k < NationsPerAlliance; k++) {
				// turn is 0°, 120° and 240° for the three nations; d is the 12° spread in radians.
				float turn = k * 2f * Mathf.PI / NationsPerAlliance, d = NationSpread * Mathf.Deg2Rad;
				// Moves 12° from the centre along the tangent direction at angle turn; normalizing
				// absorbs rounding.
				Vector3 dir = (centre * Mathf.Cos(d) + (t1 * Mathf.Cos(turn) + t2 * Mathf.Sin(turn)) * Mathf.Sin(d)).normalized;
				GameObject parent = parents.ContainsKey(name) ? parents[name] : rest;
				NationView nv = Nation(parent.transform, name + "_" + (k + 1), dir, name, expander, fsg.newOverlayHolder);
				o.Nations.Add(nv);
				dirs.Add(dir);
				// The colour encodes the running nation count, the alliance index and the nation
				// index. The first nation gets (26, 40, 90) and the third of that alliance (38,
				// 40, 190). Blue is always at least 90, so no nation matches the selector
				// background's blue 60. The byte casts are unchecked, so a sum past 255 wraps.
				colours.Add(new Color32((byte)(20 + 6 * o.Nations.Count), (byte)(40 + 17 * a), (byte)(90 + 50 * k), 255));
				city c = Go("City_" + nv.name, cities.transform).AddComponent<city>();
				c.transform.position = dir * Radius;
				c.citysprite = Sprite(c.transform, "Sprite");
			}
		}
		// The true argument is needed because the Cities root is still inactive at this point.
		cityManager.cities = cities.GetComponentsInChildren<city>(true);
		// Neighbours: the four nearest of each nation, taken both ways.
		for (int i = 0; i < o.Nations.Count; i++) {
			foreach (int j in Enumerable.Range(0, o.Nations.Count).Where(j => j != i).OrderBy(j => (dirs[i] - dirs[j]).sqrMagnitude).Take(4)) {
				Link(o.Nations[i], o.Nations[j]);
				Link(o.Nations[j], o.Nations[i]);
			}
		}
		// Background for texels that belong to no nation.
		Texture2D selectorTex = Tex(new Color32(0, 0, 60, 255));
		for (int x = 0; x < TexW; x++) {
			for (int y = 0; y < TexH; y++) {
				// y = 0 maps to latitude −90°, and longitude falls from +180° at x = 0. For
				// example, x = 64, y = 64 gives lat 0 and lon 90°, so n = (1, 0, 0).
				float lat = ((float)y / TexH - 0.5f) * Mathf.PI, lon = (0.5f - (float)x / TexW) * 2f * Mathf.PI;
				Vector3 n = new Vector3(Mathf.Cos(lat) * Mathf.Sin(lon), Mathf.Sin(lat), Mathf.Cos(lat) * Mathf.Cos(lon));
				// Largest dot product means smallest angle, so best ends as the nearest nation;
				// ties keep the lower index.
				int best = 0;
				for (int i = 1; i < dirs.Count; i++) {
					best = Vector3.Dot(dirs[i], n) > Vector3.Dot(dirs[best], n) ? i : best;
				}
				// Only texels within 8.5° of their nearest nation are painted; the rest keep the
				// background.
				if (Vector3.Angle(dirs[best], n) < NationPaint) {
					selectorTex.SetPixel(x, y, colours[best]);
				}
			}
		}
		Rend(selector, Mat("Selector", Color.white, selectorTex));

		// Both run after the nations exist, because BuildMenuScreens reads o.Nations and the
		// shared plain material.
		roots.Add(BuildOverlays(o));
		roots.AddRange(BuildMenuScreens(o));

		// Activation: Shell first, then everything its Start and the other scripts look up.
		shellGO.SetActive(true);
		foreach (GameObject g in roots) {
			// The phone camera, the phone radial menu and the pad UI camera stay inactive after
			// Build.
			if (g != uiPhone && g != radialPhone && g != uiPad) {
				g.SetActive(true);
			}
		}
		return o;
	}

	/// <summary>
	/// A parented object keeps its default active flag and follows its parent. A parentless one is
	/// made inactive, so nothing under it wakes before the activation pass. Passing false to
	/// SetParent keeps the local transform as given.
	/// </summary>
	static GameObject Go(string name, Transform parent) {
		var go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent, false);
		} else {
			go.SetActive(false);
		}
		return go;
	}

	// A prefab: out of the scene, so its scripts only wake in the copies Instantiate makes.
	static GameObject Prefab(string name) {
		// Goes straight to Driver.Prefab rather than through Go, so it is not deactivated here.
		return Driver.Prefab(new GameObject(name));
	}

	static GameObject Effect(string name, float life) {
		GameObject go = Prefab(name);
		go.AddComponent<DestroyTimed>().deadtime = life;
		return go;
	}

	static Material Mat(string name, Color colour, Texture texture = null) {
		// Every material uses the Diffuse shader with a colour tint; a null texture leaves it
		// untextured.
		var m = new Material(Shader.Find("Diffuse")) { name = name, color = colour };
		m.mainTexture = texture;
		return m;
	}

	/// <summary>
	/// Spreads indices over three channels by modular steps. For example, i = 1 at full brightness
	/// gives (0.37, 0.61, 0.83), i = 2 gives (0.74, 0.22, 0.66), and i = 0 is black.
	/// </summary>
	static Color Tint(int i, float bright) {
		return new Color(bright * ((i * 37) % 100) / 100f, bright * ((i * 61) % 100) / 100f, bright * ((i * 83) % 100) / 100f);
	}

	static Texture2D Tex(Color fill) {
		var t = new Texture2D(TexW, TexH);
		t.SetPixels(Enumerable.Repeat(fill, TexW * TexH).ToArray());
		return t;
	}

	static Renderer Rend(GameObject go, Material m = null) {
		Renderer r = go.AddComponent<Renderer>();
		// With no material given, the shared plain one is used.
		r.sharedMaterial = m ?? plain;
		return r;
	}

	static tk2dSprite Sprite(Transform parent, string name) {
		GameObject go = Go(name, parent);
		Rend(go);
		return go.AddComponent<tk2dSprite>();
	}

	static tk2dSlicedSprite Sliced(Transform parent, string name) {
		GameObject go = Go(name, parent);
		Rend(go);
		tk2dSlicedSprite s = go.AddComponent<tk2dSlicedSprite>();
		// Every sliced sprite starts at 100 × 10.
		s.dimensions = new Vector2(100, 10);
		return s;
	}

	static tk2dTextMesh Text(Transform parent, string name) {
		tk2dTextMesh t = Go(name, parent).AddComponent<tk2dTextMesh>();
		t.font = font;
		return t;
	}

	// The satellite's pod prefab: it detaches and fades away.
	static GameObject PodDetach(string name) {
		GameObject detach = Prefab(name);
		Rend(detach);
		Rocket_fadeintoNothingness fade = detach.AddComponent<Rocket_fadeintoNothingness>();
		fade.newMaterial = plain;
		fade.fadetime = 2f;
		fade.exhausts = new ParticleSystem[0];
		return detach;
	}

	// A tk2d button; the player's wired buttons are kept by name.
	static tk2dUIItem Button(Transform parent, string name, Objects o) {
		tk2dUIItem b = Go(name, parent).AddComponent<tk2dUIItem>();
		if (o != null) {
			// Assignment, not Add, so a repeated name overwrites rather than throws.
			o.Buttons[name] = b;
		}
		return b;
	}

	static Animation Anim(GameObject go, params object[] clips) {
		Animation a = go.AddComponent<Animation>();
		// Expects name and length pairs with the length boxed as a float. An odd count throws on
		// clips[i + 1], and an int length throws on the cast.
		for (int i = 0; i < clips.Length; i += 2) {
			a.AddClip(new AnimationClip { name = (string)clips[i], length = (float)clips[i + 1] }, (string)clips[i]);
		}
		return a;
	}

	static AnimationClip[] Clips(params string[] names) {
		// Bare clips of length one, used where only clip names matter.
		return names.Select(n => new AnimationClip { name = n, length = 1f }).ToArray();
	}

	static SphereCollider Sphere(Transform parent, string name, string tag, float radius) {
		GameObject go = Go(name, parent);
		go.tag = tag;
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		// Created disabled, so the sphere takes part in no collisions until enabled.
		c.enabled = false;
		return c;
	}

	// The ball an interceptor aims at (tag rotarg), shown only while a nation aims at the weapon.
	static GameObject Ball(Transform parent) {
		SphereCollider c = Sphere(parent, "TargetBall", "rotarg", 1.5f);
		// The ball's renderer starts hidden.
		Rend(c.gameObject).enabled = false;
		return c.gameObject;
	}

	static Vector3 Fibonacci(int i, int n) {
		// y steps evenly from 1 − 1/n down to −1 + 1/n, and phi advances by the golden angle,
		// about 137.5°. For n = 4 and i = 0, y = 0.75, r ≈ 0.661 and phi = 0, giving (0.661, 0.75,
		// 0).
		float y = 1f - (i + 0.5f) * 2f / n, r = Mathf.Sqrt(1f - y * y), phi = i * Mathf.PI * (3f - Mathf.Sqrt(5f));
		return new Vector3(Mathf.Cos(phi) * r, y, Mathf.Sin(phi) * r);
	}

	static void Link(NationView a, NationView b) {
		// Each new neighbour replaces the array with a one-longer copy; duplicates are skipped.
		if (!a.legacyNeighborNations.Contains(b)) {
			a.legacyNeighborNations = a.legacyNeighborNations.Concat(new[] { b }).ToArray();
		}
	}

	static NationView Nation(Transform parent, string name, Vector3 dir, AllianceName alliance, GameObject expander, Transform overlays) {
		GameObject go = Go(name, parent);
		go.transform.position = dir * Radius;
		// Turns the nation so its local up axis is the surface normal.
		go.transform.rotation = Quaternion.FromToRotation(Vector3.up, dir);
		Go("Rocketbase", go.transform).AddComponent<RocketBase>();
		Rend(Go(name + "_NV", go.transform));
		Rend(Go(name + "_HL", go.transform)).enabled = false;
		Rend(Go(name + "_OL", go.transform)).enabled = false;
		// A second _HL renderer sits under the first-strike overlay holder, outside the nation.
		Rend(Go(name + "_HL", overlays)).enabled = false;
		Progressbar bar = Go("Progressbar", go.transform).AddComponent<Progressbar>();
		bar.back = Sliced(bar.transform, "Back");
		bar.front = Sliced(bar.transform, "Front");
		bar.bonusicon = Sprite(bar.transform, "Bonus");
		// Ten rocket slot sprites per progress bar.
		bar.rockets = Enumerable.Range(1, 10).Select(i => Sprite(bar.transform, "Slot" + i)).ToArray();
		NationView nv = go.AddComponent<NationView>();
		nv.buildprogress = bar;
		nv.legacyAllianceName = alliance;
		nv.legacyNeighborNations = new NationView[0];
		nv.legacySeabridgeNations = new NationView[0];
		nv.legacyNumWeaponsOfType = new[] { 1, 1, 0 };
		nv.expander = expander;
		return nv;
	}

	/// <summary>
	/// Gives each HUD button a collider, button and lock sprites, a status text and a progress bar,
	/// and registers it in Objects.Buttons.
	/// </summary>
	static T HudButton<T>(Transform hud, string name, Objects o) where T : HUDButton {
		tk2dUIItem item = Button(hud, name, o);
		item.gameObject.AddComponent<Collider>();
		Sprite(item.transform, "Button");
		Sprite(item.transform, "Lock");
		Text(item.transform, "Status");
		ProgressbarMenu bar = Go("Progress", item.transform).AddComponent<ProgressbarMenu>();
		bar.back = Sliced(bar.transform, "Back");
		bar.front = Sliced(bar.transform, "Front");
		return item.gameObject.AddComponent<T>();
	}

	static Menuswitcher BuildMenus(GameObject cam, Objects o) {
		Menuswitcher ms = cam.AddComponent<Menuswitcher>();
		Array menus = Enum.GetValues(typeof(Menuswitcher.MainMenus));
		// Both arrays are indexed by (int)m, so the enum values must run from 0 to Length − 1.
		ms.menus = new GameObject[menus.Length];
		ms.vectorparents = new GameObject[menus.Length];
		foreach (Menuswitcher.MainMenus m in menus) {
			ms.menus[(int)m] = Go("Menu_" + m, cam.transform);
			ms.vectorparents[(int)m] = Go("Vectors_" + m, cam.transform);
		}
		Transform research = ms.menus[(int)Menuswitcher.MainMenus.Research_2c].transform;
		for (int i = 1; i <= 4; i++) {
			Button(research, "ResearchRequest" + i, o);
		}
		Button(research, "AbortResearch_", o);
		for (int i = 0; i < 2; i++) {
			int slot = i;
			// A per-iteration copy, so each lambda keeps its own slot rather than the loop
			// variable.
			Button(research, "ResearchSuperWeapon" + i, o).OnClick += () => ms.Do_ResearchSuperWeapon(slot);
		}
		Transform results = ms.menus[(int)Menuswitcher.MainMenus.Results_3a].transform;
		// Program reads activeSelf on these shared objects to report the match outcome.
		ms.wonScreen = o.Won = Go("Won", results);
		ms.lostScreen = o.Lost = Go("Lost", results);
		ms.trueEndingScreen = o.TrueEnding = Go("TrueEnding", results);
		ms.currentMenu = Menuswitcher.MainMenus.Start_1b;
		// The same filter as Build's alliance list: every value except NOTSET.
		ms.selectableAlliances = Enum.GetValues(typeof(AllianceName)).Cast<AllianceName>().Where(a => a != AllianceName.NOTSET).ToArray();
		return ms;
	}

	static GameObject AlertViewPrefab() {
		GameObject go = Prefab("AlertView");
		AlertView av = go.AddComponent<AlertView>();
		av.headline = Text(go.transform, "Headline");
		av.text = Text(go.transform, "Text");
		// The body is a word-wrapped text that switches its own font.
		av.text.formatting = true;
		// The body wraps at 768 units of width.
		av.text.wordWrapWidth = 768;
		av.text.gameObject.AddComponent<PrefabFontSwitcher>();
		av.btnLabel = Text(go.transform, "ButtonLabel");
		// Not registered in Buttons; Player.Step clicks alert.btn directly on each AlertView it
		// finds.
		av.btn = Button(go.transform, "Button", null);
		av.image = Rend(Go("Image", go.transform));
		av.playanim = Anim(go, "tutorialanimation", 0.5f);
		return go;
	}

	static GameObject Rings() {
		GameObject go = Prefab("AttackRings");
		ringadjuster rings = go.AddComponent<ringadjuster>();
		rings.thelines = new SphereLinerenderer[0];
		rings.bluematerial = rings.orangematerial = plain;
		// The three reach constants plus a fourth ring at 98 units; each radius gets one circle
		// and one shadow. BuildMenuScreens disables the shadows' renderers.
		float[] radii = { AI.AISettings.REACH_CRUISE, AI.AISettings.REACH_IRBM, AI.AISettings.REACH_ICBM, 98f };
		rings.circles = radii.Select((r, i) => {
			vectorcircle c = Go("Circle" + i, go.transform).AddComponent<vectorcircle>();
			c.lineradius = r;
			c.enabled = false;
			return c;
		}).ToArray();
		rings.shadows = radii.Select((r, i) => Rend(Go("Shadow" + i, go.transform)).gameObject).ToArray();
		return go;
	}

	static GameObject RocketPrefab<T>(string name, float speed) where T : NRocket {
		GameObject go = Prefab(name);
		go.tag = "rocket";
		T r = go.AddComponent<T>();
		r.speed = speed;
		r.rocket = Rend(Go("Model", go.transform));
		r.rockettrans = r.rocket.transform;
		r.trajectory = Go("Trajectory", go.transform).AddComponent<LineRenderer>();
		r.trajectory.sharedMaterial = plain;
		r.miniparent = Go("Minis", go.transform);
		// All three effect slots point at the one shared effect prefab.
		r.startsmoke = r.groundburn = r.explosion = effect;
		// Each rocket carries its own hidden target ball for interceptors.
		r.InterceptTargetGO = Ball(go.transform);
		return go;
	}

	static GameObject SuperRocket<T>(string name) where T : NRocket {
		GameObject go = RocketPrefab<T>(name, 0.15f);
		// Only the TSAR type gets falloff children; for the other types GetComponent returns null
		// and nothing is added.
		TSAR tsar = go.GetComponent<TSAR>();
		if (tsar != null) {
			tsar.falloffs = Enumerable.Range(0, 5).Select(i => Go("Falloff" + i, go.transform)).ToArray();
			tsar.fallexplo = effect;
		}
		return go;
	}

	static GameObject Interceptor(string name, float speed) {
		GameObject go = Prefab(name);
		Rocket_Intercept r = go.AddComponent<Rocket_Intercept>();
		r.speed = speed;
		r.rocket = Rend(Go("Model", go.transform));
		r.rockettrans = r.rocket.transform;
		r.explosion = effect;
		return go;
	}

	// Bomber and infiltrators: the rig turns about the globe centre, the craft sits out on its z axis.
	static GameObject Aircraft<T>(string name) where T : Aircraft {
		GameObject go = Prefab(name);
		T a = go.AddComponent<T>();
		GameObject craft = Go("Craft", go.transform);
		// The craft sits 6 units above the surface on the rig's z axis, so turning the rig about
		// the centre carries the craft over the globe.
		craft.transform.localPosition = new Vector3(0, 0, Radius + 6f);
		a.thebomber = craft.transform;
		a.bombermodel = Rend(Go("Model", craft.transform)).gameObject;
		a.InterceptTargetGO = Ball(craft.transform);
		Go("Air", craft.transform).tag = "air";
		Animation anim = Anim(a.bombermodel);
		// Build passes only StealthBomber and Paratrooper; any other type would reach the else
		// branch with para null.
		StealthBomber bomber = a as StealthBomber;
		Paratrooper para = a as Paratrooper;
		if (bomber != null) {
			bomber.bomberanim = anim;
			bomber.bomberanims = Clips("attack", "flyout", "land");
			bomber.bombrenderer = a.bombermodel.GetComponent<Renderer>();
			TrailRenderer t = Go("Trail", craft.transform).AddComponent<TrailRenderer>();
			t.sharedMaterial = plain;
			bomber.bombertrails = new[] { t };
			bomber.nukeprefab = bomber.groundburn = effect;
		} else {
			para.bomberanim = anim;
			para.bomberanims = Clips("drop", "flyout", "land");
			para.paraAnimator = craft.AddComponent<Animator>();
			para.podAnimator = Go("PodAnimator", craft.transform).AddComponent<Animator>();
			para.podParent = para.podAnimator.gameObject;
		}
		return go;
	}

	static GameObject Satellite() {
		GameObject go = Prefab("Satellite");
		Satellite s = go.AddComponent<Satellite>();
		s.myHinge = Go("Hinge", go.transform).transform;
		s.MyABHinge = Go("ABHinge", s.myHinge).transform;
		s.theSatelite = Go("Satellite", s.MyABHinge);
		// 47 units from the hinge, two units beyond Radius.
		s.theSatelite.transform.localPosition = new Vector3(0, 0, 47);
		s.thebomber = s.theSatelite.transform;
		s.TrailHinge = Go("TrailHinge", go.transform).transform;
		s.TrailABHinge = Go("TrailABHinge", s.TrailHinge).transform;
		s.TrailRendering = Go("Trail", s.TrailABHinge).AddComponent<TrailRenderer>();
		s.TrailRendering.sharedMaterial = plain;
		s.theRecticle = Sprite(s.theSatelite.transform, "Reticle");
		s.particleCharger = Go("Charger", s.theSatelite.transform);
		s.particleFire = Go("Fire", s.theSatelite.transform);
		s.particleReady = Go("Ready", s.theSatelite.transform);
		s.satAnimator = s.theSatelite.AddComponent<Animator>();
		s.thePod = Go("Pod", s.theSatelite.transform);
		s.laserSound = s.theSatelite.AddComponent<AudioSource>();
		s.abschussWolke = effect;
		s.theDetach = PodDetach("PodDetach");
		s.InterceptTargetGO = Ball(s.theSatelite.transform);
		Go("Air", s.theSatelite.transform).tag = "air";
		return go;
	}

	static GameObject IronDome() {
		GameObject go = Prefab("IronDome");
		GameObject domeGO = Go("Dome", go.transform);
		// The dome object is scaled 60-fold; its shield, turrets and turret animations hang under
		// it.
		domeGO.transform.localScale = Vector3.one * 60f;
		IronDome dome = domeGO.AddComponent<IronDome>();
		dome.theDome = Go("Shield", domeGO.transform).transform;
		dome.theTurrets = Go("Turrets", domeGO.transform).transform;
		dome.domesTrans = Enumerable.Range(0, 2).Select(i => Go("Turret" + i, dome.theTurrets).transform).ToArray();
		dome.domesAnim = dome.domesTrans.Select(t => Anim(t.gameObject)).ToArray();
		dome.animationClips = Clips("open", "close");
		dome.wantedRotation = new Quaternion[2];
		dome.originalRotation = new Quaternion[2];
		dome.particleFireFlash = effect;
		GameObject crazy = Prefab("CrazyInterceptor");
		Rocket_Intercept_Crazy c = crazy.AddComponent<Rocket_Intercept_Crazy>();
		c.speed = 2f;
		c.sinusHinge = Go("Sinus", crazy.transform).transform;
		c.rotationHinge = Go("Roll", c.sinusHinge).transform;
		c.rocket = Rend(Go("Model", c.rotationHinge));
		c.rockettrans = c.rocket.transform;
		c.smoketrail = Go("Smoke", c.rotationHinge);
		c.explosion = effect;
		// The dome keeps its own erratic interceptor prefab, built here at speed 2 with sine and
		// roll hinges.
		dome.crazyRocket = crazy;
		return go;
	}
}
