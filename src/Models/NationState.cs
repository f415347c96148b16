/*
 * Holds a nation's state, alliance and neighbor list, and derives the highlight, destroyed and
 * cobalt checks from them. It subscribes to its model's AllianceAssignedEvent on construction;
 * each assignment reloads the neighbors from the view and sets the state to active.
 */
using System;
using System.Collections.Generic;

namespace Models
{
public class NationState
{
	NationModel nationModel;
	
	/// <summary>
	/// Null until the first alliance assignment.
	/// </summary>
	List<NationView> _allNeighbors;
	
	public enum States
	{
		idle,
		active,
		building,
		researching,
		aquiring,
		disarming,
		getaquired,
		destroyed,
		cooldown,
		cobalt
			}
	
	
	public NationState(NationModel nationModel)  
	{
		this.nationModel = nationModel;
		this.nationModel.AllianceAssignedEvent += HandleAllianceAssignedEvent;

		State = States.idle;
	}

	public AllianceModel Alliance
	{
		get;
		set;
	}
	
	public States State 
	{
		get;
		set;
	}
	
	
	void HandleAllianceAssignedEvent(object sender, EventArgs e)
	{
		_allNeighbors = nationModel.GetLegacyNeighborViews();
		State = States.active;
	}
	
	public bool CanBeHighlighted{
		get {
			return State != States.getaquired &&
				State != States.cobalt &&
				Alliance == null;
		}
	}
	
	public bool WasDestroyed {
		get {
			return State == States.destroyed;
		}
	}
	
	public bool WasCobaltized {
		get {
			return State == States.cobalt;
		}
	}

	public List<NationView> AllNeighbors { get { return _allNeighbors; } }
}

}
