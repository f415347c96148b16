/*
 * Data carrier for one AI instruction: its type, a priority that OrderQueue uses to choose a
 * stack, the game time at creation, and optional targets set after construction.
 */
using Models;

namespace AI {

	public class Order{
		public enum OrderPrio { High, Default, Low }

		public enum OrderType { 
			/// <summary>
			/// None marks the placeholder order that OrderQueue returns when all stacks are empty.
			/// </summary>
			None,
			Arm, 
			Disarm, 
			Attack, 
			Defend, 
			AutoDefend, 
			FirstStrike,
			CounterStrike,
			Expand,
			Research
		}

		OrderType _type;
		OrderPrio _prio;
		float time;
		AllianceModel _focusOn;
		NationModel _nationInNeed;
		Weapon _attackingWeapon;

		public Order(OrderType type, OrderPrio prio = OrderPrio.Default) {
			_type = type;
			_prio = prio;
			_focusOn = null;
			// Records the Unity game time at which the order was created.
			time = UnityEngine.Time.time;
		}

		public OrderType Type { get { return _type; } }
		public OrderPrio Priority { get { return _prio; } }
		public AllianceModel FocusOn { get { return _focusOn; } set { _focusOn = value; } }
		public NationModel nationInNeed { get { return _nationInNeed; } set { _nationInNeed = value; } }
		public Weapon attackingWeapon { get { return _attackingWeapon; } set { _attackingWeapon = value; } }

		
	}
}
