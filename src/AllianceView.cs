/*
 * Unity component that pairs a scene object with an AllianceModel for the alliance named in the
 * inspector, and registers itself as that model's view while enabled. Each frame it counts down a
 * delay. When the delay runs out and the model is running, it asks the model to act and uses the
 * returned value as the next delay. It also runs two coroutines for the model: a delayed conquest
 * of a nation and a timed highlight of the alliance's nations. Its remaining methods hand scene
 * objects, materials and settings back to the model.
 */
using UnityEngine;
using Models;
using static Models.UsedAlliances;
using System.Collections;
using System;

public class AllianceView : MonoBehaviour, IAllianceView, IObserver
{
    public AllianceName assignedAllianceName;
    AllianceModel model;
    public Material materialHighlighter;
    public tk2dSprite legacyAllianceEmblem;
    public int[] legacyTechTreeStart;
    public Material legacyMatreialAllianceIdle;
    public Material legacyMatreialAllianceBusy;
    public Material legacyMatreialAllianceHit;
    /// <summary>
    /// Seconds until the next model.Act call; Mathf.Infinity parks the countdown, because
    /// subtracting frame time from infinity never reaches zero.
    /// </summary>
    float actionDelay;
    /// <summary>
    /// Handles of the running coroutines, kept so CoroutineKiller can stop them; each coroutine
    /// sets its own handle to null when it finishes.
    /// </summary>
    IEnumerator highlightCoroutineRef;
    IEnumerator conquerCoroutineRef;
    /// <summary>
    /// Nations outlined by the current highlight, kept so a highlight that is stopped early can
    /// still switch their outlines off.
    /// </summary>
    NationModel[] nationsToHighlight;

    private void OnEnable()
    {
        SetUpModel();
    }

    private void OnDisable()
    {
        model.SetView(null);
        SetActionDelayToInfinity();
    }

    public void SetUpModel()
    {
        // An existing model is reused, so only Reset, which clears the field first, produces a
        // fresh one.
        if (model == null)
            model = new AllianceModel(assignedAllianceName);
        else
            Debug.Log("There is already a model on: " + model.Name);
        model.SetView(this);
        // With an infinite delay, Update will not call Act until something sets a finite delay
        // through SetActionDelay.
        SetActionDelayToInfinity();
    }

    void Update()
    {
        if (model.Running)
        {
            actionDelay -= Time.deltaTime;
            // Act returns the next delay; if it returns 0.5, Act runs again after roughly half a
            // second of game time.
            if (actionDelay <= 0)
                actionDelay = model.Act();
        }
    }

    public void Reset()
    {
        ActivateEmblem(false);
        SetActionDelayToInfinity();
        CoroutineKiller();
        // Clearing the model before SetUpModel makes it build a new AllianceModel instead of
        // logging and reattaching the old one.
        model = null;
        SetUpModel();
    }

    public void CoroutineKiller()
    {
        if (highlightCoroutineRef != null)
        {
            StopCoroutine(highlightCoroutineRef);
            // A stopped coroutine never reaches its own cleanup, so the outlines are turned off
            // here and the callback is never called.
            foreach (NationModel n in nationsToHighlight)
            {
                n.SetOutlineInactive();
            }
        }
        if (conquerCoroutineRef != null)
        {
            StopCoroutine(conquerCoroutineRef);
        }
    }

    public void StartConquer(float delay, NationModel targetNation)
    {
        conquerCoroutineRef = Conquer(delay, targetNation);
        StartCoroutine(conquerCoroutineRef);
    }

    IEnumerator Conquer(float delay, NationModel targetNation)
    {
        // WaitForSeconds counts scaled time, so the delay stretches when timeScale is low.
        yield return new WaitForSeconds(delay);
        model.Conquer(targetNation);
        conquerCoroutineRef = null;
    }

    public void HighlightAllianceNations(Action callback)
    {
        highlightCoroutineRef = DoHighlightAllianceNations(callback);
        StartCoroutine(highlightCoroutineRef);
    }

    IEnumerator DoHighlightAllianceNations(Action callback)
    {
        float infade = 1.0f;
        float waitime = 7.0f;
        float outfade = 5.0f;

        materialHighlighter.color = new Color(materialHighlighter.color.r, materialHighlighter.color.g, materialHighlighter.color.b, 0.0f);
        nationsToHighlight = model.Nations.ToArray();
        foreach(NationModel n in nationsToHighlight)
        {
            n.SetOutlineActive();
        }

        //Flicker Effect 
        float[] flickerAlpha = new float[] { 0.4f, 0.8f, 0.2f, 0.8f, 0.2f };
        foreach (float alpha in flickerAlpha)
        {
            // Multiplying by timeScale cancels the scaling of WaitForSeconds, so each flicker step
            // lasts about 0.05 real seconds whenever timeScale is not zero.
            yield return new WaitForSeconds(0.05f * Time.timeScale);
            materialHighlighter.color = new Color(materialHighlighter.color.r, materialHighlighter.color.g, materialHighlighter.color.b, alpha);
        }
        //Flicker Effect end

        float fadeinalpha = 0.0f;
        // The unscaled frame time keeps the fade at about one real second whatever the game
        // speed, paused too.
        for (float i = 0; i < infade; i += Time.unscaledDeltaTime)
        {
            fadeinalpha = i / infade;
            materialHighlighter.color = new Color(materialHighlighter.color.r, materialHighlighter.color.g, materialHighlighter.color.b, fadeinalpha);
            yield return new WaitForEndOfFrame();
        }
        // The loop exits before i reaches infade, so full opacity is set explicitly afterwards.
        materialHighlighter.color = new Color(materialHighlighter.color.r, materialHighlighter.color.g, materialHighlighter.color.b, 1.0f);


        // This hold uses scaled deltaTime, so it lasts 7 seconds of game time and changes length
        // with timeScale.
        for (float i = 0; i < waitime; i += Time.deltaTime)
            yield return new WaitForEndOfFrame();

        float fadeoutalpha = 0.0f;
        for (float i = 0; i < outfade; i += Time.unscaledDeltaTime)
        {
            // Alpha falls from 1 toward 0 over five real seconds; at i = 2.5 it is 1 - 0.5 = 0.5.
            fadeoutalpha = i / outfade;
            materialHighlighter.color = new Color(materialHighlighter.color.r, materialHighlighter.color.g, materialHighlighter.color.b, 1.0f - fadeoutalpha);
            yield return new WaitForEndOfFrame();
        }
        foreach (NationModel n in nationsToHighlight)
        {
            n.SetOutlineInactive();
        }
        highlightCoroutineRef = null;
        // The callback runs only when the whole sequence completes.
        callback();
    }

    public AllianceModel GetModel()
    {
        return model;
    }

    public void ActivateEmblem(bool active)
    {
        // Unity's object truth test skips an emblem that is unassigned or destroyed.
        if (legacyAllianceEmblem)
            legacyAllianceEmblem.gameObject.SetActiveRecursively(active);
    }

    public Transform GetEmblemTransform()
    {
        return legacyAllianceEmblem.gameObject.transform;
    }

    public int[] GetTechTreeStart()
    {
        return legacyTechTreeStart;
    }

    public void SetActionDelay(float delay)
    {
        actionDelay = delay;
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public void EndFogOfWar()
    {
        this.StartCoroutine(WriteFogAlpha.Instance.EndFogOfWar());
    }

    public Material GetMaterialHighlighter()
    {
        return materialHighlighter;
    }

    public SuperWeaponManagerModel GetOrCreateSuperWeaponManager()
    {
        GameObject superWeaponManagerGO;
        try
        {
            // Find returns null when no such child exists, and reading gameObject on that null
            // throws; the catch then builds the child, adds its view and parents it here.
            superWeaponManagerGO = transform.Find("SuperWeaponManager").gameObject;
        }
        catch(NullReferenceException)
        {
            superWeaponManagerGO = new GameObject("SuperWeaponManager");
            superWeaponManagerGO.AddComponent<SuperWeaponManagerView>();
            superWeaponManagerGO.transform.parent = transform;
        }
        
        return superWeaponManagerGO.GetComponent<SuperWeaponManagerView>().GetModel();
    }

    private void SetActionDelayToInfinity()
    {
        SetActionDelay(Mathf.Infinity);
    }
}
