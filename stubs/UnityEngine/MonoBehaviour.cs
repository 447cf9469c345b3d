// Stand-in for Unity: MonoBehaviour and coroutines, stepped by Host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool finished;

		internal bool Routine(IEnumerator routine) { return stack.Count > 0 && stack.ToArray()[stack.Count - 1] == routine; }

		// May it go on in this phase of the frame?
		internal bool Ready(bool endOfFrame)
		{
			if (finished || (waitingFor is WaitForEndOfFrame) != endOfFrame) return false;
			switch (waitingFor)
			{
				case Coroutine c: return c.finished;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				case WaitForEndOfFrame _: return true;
				default: return Host.frameCount >= resumeFrame && Time.time >= resumeTime;
			}
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			while (!finished)
			{
				if (!owner || !owner.gameObject.activeInHierarchy) { finished = true; break; }
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); finished = true; break; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) finished = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitingFor = y;
				resumeFrame = Host.frameCount + 1;
				resumeTime = y is WaitForSeconds w ? Time.time + w.seconds : 0;
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = (IEnumerator)Host.Call(this, methodName, value, true);
			return routine == null ? null : Host.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(this, c => c.Routine(routine)); }
		public void StopCoroutine(Coroutine routine) { Host.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Host.StopCoroutines(this, c => true); }

		public static void print(object message) { Debug.Log(message); }
	}
}
