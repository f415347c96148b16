/*
 * Unity component that gathers every AllianceView and NationView in the scene into static lists
 * and links alliance models to the nation models assigned to them. Harvest fills the lists, and it
 * must run before SetupAlliance, GetAlliance or GetAllNationViews, because those read the lists
 * directly. The component also schedules the game model's decision map recalculation on a
 * repeating timer.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;
using static Models.UsedAlliances;
using System.Linq;

public class GameView : MonoBehaviour, IGameView, IObserver {

    /// <summary>
    /// InvokeRepeating calls the method by name, so renaming CallDecisionMapRecalculation means
    /// updating this constant too.
    /// </summary>
    private const string DM_RECALC_METHOD_NAME = "CallDecisionMapRecalculation";

    public GameModel model;
    /// <summary>
    /// These lists are static, so every GameView shares them; Harvest only fills a list that is
    /// null, so views created later are not picked up.
    /// </summary>
    static List<AllianceView> legacyAllianceCollection;
    public static List<NationView> legacyNationCollection;

    public void Harvest()
    {
        if (legacyAllianceCollection == null)
        {
            HarvestAlliances();
        }
        if(legacyNationCollection == null)
        {
            HarvestNations();
        }
    }

    public void SetupAlliance(AllianceModel allianceToSet)
    {
        // A nation joins an alliance when its legacy alliance name matches the alliance's name.
        List<NationView> alliancenations = GetAllNationViews()
                                           .Where(nv => nv.GetModel().GetLegacyAllianceName() == allianceToSet.Name)
                                           .ToList();
        alliancenations.ForEach(item => {
                allianceToSet.AddNation(item.GetModel());
            });
    }

    #region geterei

    private void HarvestAlliances()
    {
        legacyAllianceCollection = new List<AllianceView>();
        foreach (AllianceView av in FindObjectsOfType(typeof(AllianceView)))
        {
            legacyAllianceCollection.Add(av);
        }
        Debug.Log(legacyAllianceCollection.Count + " Alliances harvested");        
    }

    private void HarvestNations()
    {
        legacyNationCollection = new List<NationView>();
        foreach (NationView nv in FindObjectsOfType(typeof(NationView)))
        {
            legacyNationCollection.Add(nv);
        }
        Debug.Log(legacyNationCollection.Count + " Nations harvested");
    }

    public AllianceModel GetAlliance(AllianceName allianceName)
    {
        // First throws when no harvested alliance has the requested name.
        return legacyAllianceCollection.First(m => m.GetModel().Name == allianceName).GetModel();
    }

    #endregion

    #region DecisionMapAndCombat Methods
    /// <summary>
    /// Starts the invoking: Call DecisionMap compute method.
    /// </summary>
    public void StartInvokeRepeating()
    {
        // The guard keeps a second call from scheduling a duplicate timer; the first recalculation
        // comes one interval after the start, then once per interval.
        if (!IsInvoking(DM_RECALC_METHOD_NAME))
        {
            InvokeRepeating(DM_RECALC_METHOD_NAME, AI.AISettings.DECISION_MAP_RECALC_INTERVAL, AI.AISettings.DECISION_MAP_RECALC_INTERVAL);
        }
    }

    /// <summary>
    /// Stops the invoking: Call DecisionMap compute method.
    /// </summary>
    public void StopInvokeRepeating()
    {
        if (IsInvoking(DM_RECALC_METHOD_NAME))
        {
            CancelInvoke(DM_RECALC_METHOD_NAME);
        }
    }

    /// <summary>
    /// Calls the decision map recalculation.
    /// </summary>
    private void CallDecisionMapRecalculation()
    {
        model.CallDecisionMapRecalculation();
    }
    #endregion

    public static List<NationView> GetAllNationViews()
    {
        return legacyNationCollection;
    }

    #region I/O

    public IMenuSwitcher GetMenuSwitcher()
    {
        return Shell.Instance.Menuswitcher;
    }

    #endregion
}
