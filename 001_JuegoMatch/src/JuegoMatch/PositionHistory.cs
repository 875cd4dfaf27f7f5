/*
 * Fixed-size ring buffer: Push overwrites the oldest slot once full, historyCount stops at
 * capacity, and GetHistory(0) is the newest entry. With capacity 3 and pushes a, b, c, d, index 0
 * gives d and index 2 gives b.
 */
using Torravan;
using UnityEngine;

namespace JuegoMatch {
	public class PositionHistory<T> {

		int inIndex;
		T[] history;

		public int historyCount {get; private set;}

		public PositionHistory(int historyCount) {
			this.historyCount = 0;
			inIndex = 0;

			history = new T[historyCount];
		}

		public int length {
			get {
				return history.Length;
			}
		}

		public void Clear() {
			historyCount = 0;
			inIndex = 0;
		}
		public void Push(T pos) {
			history[inIndex] = pos;
			++inIndex;
			inIndex = inIndex % history.Length;
			if(historyCount < history.Length) {
				++historyCount;
			}
		}
		public T GetHistory(int index) {
			int pos = inIndex - 1 - index;
			if(pos < 0) {
				pos += history.Length;
			}
			pos %= history.Length;

			return history[pos];
		}
	}
}
