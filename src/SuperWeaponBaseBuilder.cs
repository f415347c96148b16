/*
 * Turns a super-weapon request into objects spawned in the scene. RequestSuperWeapon and
 * RequestDefensiveSuperWeapon each create an empty holder under the alliance emblem. They then
 * branch on the super weapon chosen in the alliance tech tree and instantiate a prefab from
 * superWeaponPrefabs by a fixed index. Rocket types share LaunchSuperRocket, which builds a
 * separate path object, launches the rocket and reports it to the AI rocket map. Rockets and domes
 * are parented to the scene object named "Introrocketlauncher", so that object must exist before
 * either is requested.
 */
using Models;
using UnityEngine;

public class SuperWeaponBaseBuilder : MonoBehaviour {
    /// <summary>
    /// The array is read by position, with slots 0 through 6 in use, so it needs at least seven
    /// entries in the order the switch expects.
    /// </summary>
    public GameObject[] superWeaponPrefabs;
    public static SuperWeaponBaseBuilder _instance;
    /// <summary>
    /// The first instance to wake becomes the singleton and later ones leave it untouched; Instance
    /// stays null until some Awake has run.
    /// </summary>
    private void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }
    /// <summary>
    /// Each launched weapon gets alliance.Nations[0] as its attacker, so the alliance must hold at
    /// least one nation; epicenter is passed through unchanged.
    /// </summary>
    public void RequestSuperWeapon(Vector3 hitpoint, NationModel epicenter, AllianceModel alliance) {
        Transform emblemTransform = alliance.GetEmblemTransform();
        // The empty holder sits exactly on the emblem with the emblem's orientation; bombers,
        // infiltrators and satellites are reparented under it.
        GameObject weaponBase = new GameObject("SuperWeaponBase");
        weaponBase.transform.parent = emblemTransform;
        weaponBase.transform.localPosition = Vector3.zero;
        weaponBase.transform.localRotation = Quaternion.identity;
        // A chosen type with no case here leaves the holder empty under the emblem.
        switch (alliance.GetTechTree().ChosenSuperWeapon) {
        case SuperWeaponTypes.TSAR:
            LaunchSuperRocket(hitpoint, epicenter, alliance, weaponBase, emblemTransform, 0);
            break;
        case SuperWeaponTypes.STEALTHBOMBER:
            GameObject bomberObject = Instantiate(superWeaponPrefabs[1], transform.position, transform.rotation) as GameObject;
            StealthBomber bomber = bomberObject.GetComponent<StealthBomber>();
            bomber.LaunchTo(hitpoint, alliance.Nations[0], epicenter);
            bomber.transform.parent = weaponBase.transform;
            break;
        case SuperWeaponTypes.INFILTRATORS:
            GameObject paratrooperObject = Instantiate(superWeaponPrefabs[4], transform.position, transform.rotation) as GameObject;
            Paratrooper paratrooper = paratrooperObject.GetComponent<Paratrooper>();
            paratrooper.LaunchTo(hitpoint, alliance.Nations[0], epicenter);
            paratrooper.transform.parent = weaponBase.transform;
            break;
        case SuperWeaponTypes.COBALT:
            LaunchSuperRocket(hitpoint, epicenter, alliance, weaponBase, emblemTransform, 2);
            break;
        case SuperWeaponTypes.IRONDOME:
            Debug.Log("Setting Offensive Iron Dome");
            GameObject domeObject = Instantiate(superWeaponPrefabs[3], hitpoint, Quaternion.identity) as GameObject;
            // Unlike the other cases, the dome stays at the hit point under the launcher object
            // rather than under the holder.
            domeObject.transform.parent = GameObject.Find("Introrocketlauncher").transform;
            IronDome dome = domeObject.GetComponentInChildren<IronDome>();
            dome.SetUpBases(alliance);
            break;
        case SuperWeaponTypes.SATELLITE:
            // Satellite.SatelliteList maps alliance names to satellites. An alliance with no entry
            // launches a new satellite, and one that has an entry makes that satellite fire
            // instead.
            if (Satellite.SatelliteList == null || !Satellite.SatelliteList.ContainsKey(alliance.Name)) {
                GameObject satelliteObject = Instantiate(superWeaponPrefabs[5], transform.position, transform.rotation) as GameObject;
                Satellite satellite = satelliteObject.GetComponent<Satellite>();
                satellite.transform.parent = weaponBase.transform;
                satellite.LaunchTo(hitpoint, alliance.Nations[0], epicenter);
            } else {
                Satellite existingSatellite = null;
                Satellite.SatelliteList.TryGetValue(alliance.Name, out existingSatellite);
                if (existingSatellite != null) {
                    existingSatellite.Shoot();
                }
                // The holder goes unused when an existing satellite fires, so it is removed here.
                Destroy(weaponBase);
            }
            break;
        case SuperWeaponTypes.HYPERSONIC:
            LaunchSuperRocket(hitpoint, epicenter, alliance, weaponBase, emblemTransform, 6);
            break;
        }
    }
    /// <summary>
    /// Only an alliance that chose the Iron Dome gets a dome; for any other choice, only the empty
    /// holder is created.
    /// </summary>
    public void RequestDefensiveSuperWeapon(AllianceModel alliance) {
        Debug.Log("Requesting Defensive Iron Dome");
        Transform emblemTransform = alliance.GetEmblemTransform();
        GameObject weaponBase = new GameObject("SuperWeaponBase");
        weaponBase.transform.parent = emblemTransform;
        weaponBase.transform.localPosition = Vector3.zero;
        weaponBase.transform.localRotation = Quaternion.identity;
        if (alliance.GetTechTree().ChosenSuperWeapon == SuperWeaponTypes.IRONDOME) {
            Debug.Log("Setting Iron Dome");
            Vector3 medianPosition = alliance.GetPlayer().DME.NaiveMedianPos;
            GameObject domeObject = Instantiate(superWeaponPrefabs[3], medianPosition, Quaternion.identity) as GameObject;
            // The dome is pointed at the origin, then moved 100 units out along the line from the
            // origin through the median position. A median of (0,0,50) puts it at (0,0,100).
            domeObject.transform.LookAt(Vector3.zero);
            domeObject.transform.position = -domeObject.transform.forward * 100f;
            RaycastHit surfaceHit;
            // Casting from there back toward the origin snaps the dome onto the first surface hit;
            // with no hit it stays at radius 100.
            if (Physics.Raycast(domeObject.transform.position, -domeObject.transform.position, out surfaceHit)) {
                print("Ironddome is hitting something");
                domeObject.transform.position = surfaceHit.point;
            }
            domeObject.transform.parent = GameObject.Find("Introrocketlauncher").transform;
            IronDome dome = domeObject.GetComponentInChildren<IronDome>();
            dome.SetUpBases(alliance);
        }
    }
    private void LaunchSuperRocket(Vector3 myHitpoint, NationModel myEpicenter, AllianceModel alliance, GameObject myRocketBase, Transform myEmblemTransform, int rocketPrefab) {
        // Aims the holder at the target, using the emblem's direction from the origin as up.
        myRocketBase.transform.LookAt(myHitpoint, myEmblemTransform.position.normalized);
        // The rocket gets its own path object as parent. A weapon's Destroy removes its parent, so
        // this object is what gets cleaned up.
        GameObject rocketPath = new GameObject("Rocketpath");
        rocketPath.transform.position = myRocketBase.transform.position;
        rocketPath.transform.rotation = myRocketBase.transform.rotation;
        GameObject rocketObject = Instantiate(superWeaponPrefabs[rocketPrefab], myRocketBase.transform.position, myRocketBase.transform.rotation) as GameObject;
        rocketObject.transform.parent = rocketPath.transform;
        NRocket rocket = rocketObject.GetComponent<NRocket>();
        rocket.LaunchTo(myHitpoint, alliance.Nations[0], myEpicenter);
        rocketPath.transform.parent = GameObject.Find("Introrocketlauncher").transform;
        // Registers the rocket, its attacker, the target nation and the hit point with the AI
        // rocket map.
        AI.RocketMap.Instance.ReportRocketLaunch(rocket, alliance.Nations[0], myEpicenter, myHitpoint);
    }
    public static SuperWeaponBaseBuilder Instance {
        get {
            return _instance;
        }
    }
}
