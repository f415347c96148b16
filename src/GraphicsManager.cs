/*
 * Serves materials and prefabs set in the inspector to scene code through a static Instance, which
 * the first instance to wake keeps. Nation materials are indexed by the enum value of the alliance
 * name and rocket prefabs by weapon type, so the order of each array must follow those enums.
 */
using UnityEngine;
using Models;

public class GraphicsManager : MonoBehaviour, IGraphicsManager {

	private static GraphicsManager _instance;

	public Material _nationDestroy;
	public Material _overlayHighlight;
	public Material _overlayDestroyed;
	public Material _overlayCobalt;
	public Material[] neutralMaterials;
	public Material[] busyMaterials;
	public Transform _introrock;
	public GameObject _interceptrocket;
	public GameObject _advancedinterceptrocket;
	public GameObject[] basicrockets;
	public GameObject[] advancedrockets;
	public GameObject[] dummyrockets;
	public GameObject _attackRings;
	public GameObject attackWarningParticle;


	private void Awake()
	{
		if (_instance == null) {
			_instance = this;
		}
	}
	public static GraphicsManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public Material NationNeutral(AllianceModel alliance){
		// A null alliance falls back to entry 0. Otherwise, an enum value past the end of the
		// array throws IndexOutOfRangeException.
		if (alliance != null) {
						return neutralMaterials [(int)alliance.Name];
				} else {
						return neutralMaterials [0];
				}
	}
	
	
	public Material NationDestroy {
		get {return _nationDestroy;}
	}
	
	public Material NationBusy(AllianceModel alliance){
		if (alliance != null) { 
			return busyMaterials [(int)alliance.Name];
				} else {
			return busyMaterials[0];
		}
	}
	
	public Material OverlayHighlight {
		get {return _overlayHighlight;}
	}
	
	public Material OverlayDestroyed {
		get {return _overlayDestroyed;}
	}
	
	public Material OverlayCobalt {
		get {return _overlayCobalt;}
	}
	
	public Transform IntroRocket {
		get {return _introrock;}
	}
	
	public GameObject InterceptRocket {
		get {return _interceptrocket;}
	}

	public GameObject AdvancedInterceptRocket {
		get {return _advancedinterceptrocket;}
	}
	
	public GameObject BasicRocket(Weapon.WeaponType rocketType) {
		return basicrockets[(int)rocketType];
	}
	
	public GameObject AdvancedRocket(Weapon.WeaponType rocketType) {
		return advancedrockets[(int)rocketType];
	}
	
	/// <summary>
	/// Takes a plain int, so callers pass the index directly and must keep it inside dummyrockets.
	/// </summary>
	public GameObject DummyRocket(int rocketType) {
		return dummyrockets[rocketType];
	}

	public GameObject AttackRings {
		get{return _attackRings;}
	}
}
