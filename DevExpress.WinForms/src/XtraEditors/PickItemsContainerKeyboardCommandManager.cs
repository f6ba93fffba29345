/*
 * Collects typed digits and turns them into an item number in the range that starts at
 * Container.FirstItemIndex. AddChar queues each digit, and CheckQueue either drops the input,
 * trims leading digits until the number fits, or sets Ready once no further digit could still give
 * a valid number.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace DevExpress.XtraEditors {
	public class PickItemsContainerKeyboardCommandManager {
		enum PickItemsContainerKeyboardCommandManagerState {
			Read,
			Ready
		}
		Queue<char> queue;
		IPickItemsContainerKeyboardCommandInfo container;
		PickItemsContainerKeyboardCommandManagerState state;
		public PickItemsContainerKeyboardCommandManager(IPickItemsContainerKeyboardCommandInfo container) {
			queue = new Queue<char>();
			this.container = container;
			state = PickItemsContainerKeyboardCommandManagerState.Read;
		}
		public bool IsReady() {
			return state == PickItemsContainerKeyboardCommandManagerState.Ready;
		}
		public bool AddChar(char c) {
			queue.Enqueue(c);
			return CheckQueue();
		}
		public void Clear() {
			queue.Clear();
			state = PickItemsContainerKeyboardCommandManagerState.Read;
		}
		public int GetValue() {
			if(queue.Count == 0)
				return 0;
			return Int32.Parse(new String(queue.ToArray()));
		}
		protected bool CheckQueue() {
			int maxValue = Container.FirstItemIndex + Container.ItemsCount - 1;
			int maxValueLength = maxValue.ToString().Length;
			// minTail is the largest number the typed digits can still grow into: with
			// FirstItemIndex 20 and 10 items, maxValue is 29, and typing 1 gives (1+1)*10-1 = 19,
			// which is below 20, so the input is cleared.
			int minTail = (((GetValue() + 1) * (int)Math.Pow(10, maxValueLength - queue.Count)) - 1);
			if(minTail < Container.FirstItemIndex) {
				Clear();
				return false;
			}
			// With FirstItemIndex 1 and 12 items, typing 1 and then 3 gives 13, so the 1 is
			// dropped; the remaining 3 times 10 is 30, which exceeds 12, so the state becomes
			// Ready.
			if(GetValue() > maxValue)
				queue.Dequeue();
			if(GetValue() > maxValue)
				queue.Dequeue();
			if(((GetValue() * 10) > maxValue) || ((queue.Count + 1) > maxValueLength))
				state = PickItemsContainerKeyboardCommandManagerState.Ready;
			return true;
		}
		public static PickItemsContainerKeyCommandType CheckKeyEvent(KeyEventArgs e) {
			if(e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
				return PickItemsContainerKeyCommandType.HorzShift;
			if(e.KeyCode == Keys.Down || e.KeyCode == Keys.Up ||
				e.KeyCode == Keys.Next || e.KeyCode == Keys.Prior)
				return PickItemsContainerKeyCommandType.VertShift;
			if(e.KeyCode == Keys.Home)
				return PickItemsContainerKeyCommandType.Home;
			if(e.KeyCode == Keys.End)
				return PickItemsContainerKeyCommandType.End;
			if((int)e.KeyCode >= (int)Keys.D0 && (int)e.KeyCode <= (int)Keys.D9)
				return PickItemsContainerKeyCommandType.Number;
			if((int)e.KeyCode >= (int)Keys.NumPad0 && (int)e.KeyCode <= (int)Keys.NumPad9)
				return PickItemsContainerKeyCommandType.NumPadNumber;
			return PickItemsContainerKeyCommandType.None;
		}
		public IPickItemsContainerKeyboardCommandInfo Container { get { return container; } }
	}
}
