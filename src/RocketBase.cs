/*
 * Fires attack, intercept and dummy rockets from this base. Each method turns the base toward the
 * target and creates an empty launcher object with the base's pose. It then spawns the matching
 * prefab from GraphicsManager as the launcher's child, starts the rocket's own script and files
 * the launcher under GraphicsManager.Instance.IntroRocket. Attack launches are also reported to
 * AI.RocketMap.
 */
using UnityEngine;


public class RocketBase : MonoBehaviour
{
    public Transform rockettarget;
    public Vector3 initialup;

    // Use this for initialization
    void Start ()
    {
        // The up vector is captured once so every later LookAt keeps the same roll. LookAt changes
        // transform.up, so reading it again after a shot would drift.
        initialup = transform.up;
    }


    public void FireRocket(Vector3 target, bool upgrade, Weapon.WeaponType type, Models.NationModel firingNation, Models.NationModel targetNation)
    {

        transform.LookAt(target, initialup);

        // The rocket is parented to this separate object rather than to the base, so re-aiming the
        // base for the next shot leaves rockets already in flight untouched.
        GameObject launcher = new GameObject();
        launcher.transform.position = transform.position;
        launcher.transform.rotation = transform.rotation;
        GameObject thisrocket;

        // upgrade picks the advanced prefab set, and type picks the variant within that set.
        if (!upgrade)
            thisrocket = Instantiate(GraphicsManager.Instance.BasicRocket(type), transform.position, transform.rotation) as GameObject;

        else
            thisrocket = Instantiate(GraphicsManager.Instance.AdvancedRocket(type), transform.position, transform.rotation) as GameObject;


        thisrocket.transform.parent = launcher.transform;
        NRocket rocketScript = thisrocket.GetComponent<NRocket>();
        rocketScript.LaunchTo(target, firingNation, targetNation);

        // The launcher is reparented only after the rocket is launched. Assigning parent this way
        // keeps the launcher's world position.
        launcher.transform.parent = GraphicsManager.Instance.IntroRocket;

        // Only attack rockets are reported; the intercept and dummy methods skip this step.
        AI.RocketMap.Instance.ReportRocketLaunch(rocketScript, firingNation, targetNation, target);
    }



    public void FireInterceptRocket(GameObject target, bool upgrade)
    {
        FireInterceptRocket(target, upgrade, false);
    }

    public void FireInterceptRocketToMissTarget(GameObject target, bool upgrade)
    {
        FireInterceptRocket(target, upgrade, true);
    }

    /// <summary>
    /// Both public wrappers pass willMiss explicitly, so they differ only in whether LaunchAt or
    /// LaunchAndMissAt is called.
    /// </summary>
    private void FireInterceptRocket(GameObject target, bool upgrade, bool willMiss = false)
    {
        transform.LookAt(target.transform.position, initialup);

        GameObject launcher = new GameObject();
        launcher.transform.position = transform.position;
        launcher.transform.rotation = transform.rotation;
        GameObject thisrocket;

        if (!upgrade)
            thisrocket = Instantiate(GraphicsManager.Instance.InterceptRocket, transform.position, transform.rotation) as GameObject;

        else
            thisrocket = Instantiate(GraphicsManager.Instance.AdvancedInterceptRocket, transform.position, transform.rotation) as GameObject;

        thisrocket.transform.parent = launcher.transform;

        
        Rocket_Intercept rocketScript = thisrocket.GetComponent<Rocket_Intercept>();
        if (!willMiss)
            rocketScript.LaunchAt(target);
        else
            rocketScript.LaunchAndMissAt(target);

        
        launcher.transform.parent = GraphicsManager.Instance.IntroRocket;

    }

    public void FireDummyRocket(Vector3 target, int type)
    {
        transform.LookAt(target, initialup);

        GameObject launcher = new GameObject();
        launcher.transform.position = transform.position;
        launcher.transform.rotation = transform.rotation;
        GameObject thisrocket;

        thisrocket = Instantiate(GraphicsManager.Instance.DummyRocket(type), transform.position, transform.rotation) as GameObject;
       


        thisrocket.transform.parent = launcher.transform;
        RocketDummy rocketScript = thisrocket.GetComponent<RocketDummy>();
        rocketScript.LaunchTo(target);

        launcher.transform.parent = GraphicsManager.Instance.IntroRocket;
    }
}
