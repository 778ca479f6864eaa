// Stand-in for the Unity engine: MonoBehaviour, coroutines and Invoke, run by the simulated frame loop (Engine).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Engine.FindMethod(GetType(), methodName, 1);
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.coroutines)
				if (c.owner == this && c.methodName == methodName) c.done = true;
		}


		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines)
				if (c.owner == this) c.done = true;
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, due = Time.time + time });
		}

		public void CancelInvoke()
		{
			Engine.invokes.RemoveAll(i => i.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeTime;
		internal int lastFrame = -1;
		internal bool done;

		internal bool Ready
		{
			get
			{
				// Any yielded value other than these three resumes on the next step; Unity holds
				// WaitForEndOfFrame and WaitForFixedUpdate until their own point in the frame.
				if (waitFor is WaitForSeconds) return Time.time >= resumeTime;
				if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
				if (waitFor is WWW) return ((WWW)waitFor).isDone;
				return true;
			}
		}

		internal void Step()
		{
			lastFrame = Time.frameCount;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitFor = current;
				if (current is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
		}
	}
}
