// Stand-in for Unity's coroutines and yield instructions (Unity is not present): a coroutine steps its stack of enumerators when what it waits on is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction {
		internal int requestFrame;
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done, stopped;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly List<Coroutine> waiters = new List<Coroutine>();
		object waitingOn;
		float resumeTime;
		int yieldFrame, yieldFixedStep;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool ReadyIn(Engine.Phase phase) {
			if (done) return false;
			if (waitingOn is WaitForFixedUpdate) return phase == Engine.Phase.Fixed && Engine.FixedSteps > yieldFixedStep;
			if (waitingOn is WaitForEndOfFrame) return phase == Engine.Phase.EndOfFrame;
			if (phase != Engine.Phase.Update || Time.frameCount <= yieldFrame) return false;
			if (waitingOn is WaitForSeconds) return Time.time >= resumeTime;
			if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
			if (waitingOn is AsyncOperation) return ((AsyncOperation)waitingOn).isDone;
			if (waitingOn is WWW) return ((WWW)waitingOn).isDone;
			return true;
		}

		internal void Step() {
			while (true) {
				if (stopped || !owner) { Finish(); return; }
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(); return; }
				if (stopped) { Finish(); return; }
				if (!moved) {
					stack.Pop();
					if (stack.Count == 0) { Finish(); return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
				Coroutine child = current as Coroutine;
				if (child != null) {
					if (child.done) continue;
					child.waiters.Add(this);
				}
				waitingOn = current;
				yieldFrame = Time.frameCount;
				yieldFixedStep = Engine.FixedSteps;
				if (current is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
		}

		void Finish() {
			if (done) return;
			done = true;
			foreach (Coroutine w in waiters.ToArray()) if (!w.done && w.waitingOn == this) w.Step();
		}
	}
}
