/*
 * Holds pending orders in three LimitedStacks, one per priority, each sized by
 * AISettings.ORDER_STACK_LENGTHS. InsertOrder routes an order by its Priority. GetNextOrder drains
 * High before Default before Low, popping from one stack per call.
 */
using Models;
using UnityEngine;

namespace AI {
	public class OrderQueue {
        protected LimitedStack<Order> stackHigh;
        protected LimitedStack<Order> stackDefault;
        protected LimitedStack<Order> stackLow;

        public OrderQueue() {
            stackHigh = new LimitedStack<Order>(AISettings.ORDER_STACK_LENGTHS);
            stackDefault = new LimitedStack<Order>(AISettings.ORDER_STACK_LENGTHS);
            stackLow = new LimitedStack<Order>(AISettings.ORDER_STACK_LENGTHS);
        }

        public void InsertOrder(Order order) {
            switch(order.Priority) {
                case Order.OrderPrio.High:      stackHigh.Push(order); break;
                case Order.OrderPrio.Default:   stackDefault.Push(order); break;
                case Order.OrderPrio.Low:       stackLow.Push(order); break;
                // Values outside the three defined priorities, such as a cast integer, are filed
                // as Low.
                default:                        stackLow.Push(order); break;
            }
        }

		public Order GetNextOrder() {
            if(stackHigh.Count > 0) {
                return stackHigh.Pop();
            }
            else if(stackDefault.Count > 0) {
                return stackDefault.Pop();
            }
            else if(stackLow.Count > 0) {
                return stackLow.Pop();
            }
            
			// Never returns null: with every stack empty it builds a fresh None order, which the
			// ministers' Act treats as a failure.
			return new Order(Order.OrderType.None, Order.OrderPrio.Default);
		}

        public void Clear() {
            stackHigh.Clear();
            stackDefault.Clear();
            stackLow.Clear();
        }
	}
}
