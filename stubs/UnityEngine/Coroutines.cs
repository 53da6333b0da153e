// Stand-in for Unity's coroutines: Coroutine, the yield instructions (null, WaitForSeconds on scaled
// time, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, a nested Coroutine or IEnumerator) and
// the scheduler that resumes them in the player loop.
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
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>
    /// Unity's AsyncOperation also has a completed event, allowSceneActivation and priority; this
    /// stub has only isDone and progress, whose setters are internal and are driven by EngineLoop's
    /// scene loading.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        internal int _stage;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Scheduler.Wait wait;
        internal int setFrame, setPass;
        internal double until;
        internal object waitingOn;
    }

    static class Scheduler
    {
        internal enum Phase { Fixed, Frame, EndOfFrame }
        internal enum Wait { Null, Seconds, EndOfFrame, Fixed, Operation, Routine }

        static readonly List<Coroutine> s_All = new List<Coroutine>();
        static int s_Pass;   // counts resume passes, so a wait set during a pass is not resumed by it

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (ReferenceEquals(owner._go, null) || owner._destroyed || !owner._go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            (owner._routines ??= new List<Coroutine>()).Add(c);
            s_All.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;   // stopped while it ran (e.g. it deactivated its own object)
            if (!more)
            {
                Finish(c);
                return;
            }
            c.setFrame = EngineLoop.frame;
            c.setPass = s_Pass;
            c.waitingOn = null;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.wait = Wait.Seconds; c.until = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: c.wait = Wait.EndOfFrame; break;
                case WaitForFixedUpdate _: c.wait = Wait.Fixed; break;
                case AsyncOperation op: c.wait = Wait.Operation; c.waitingOn = op; break;
                case Coroutine sub: c.wait = Wait.Routine; c.waitingOn = sub; break;
                case IEnumerator nested:
                    Coroutine child = Start(c.owner, nested);
                    c.wait = child == null ? Wait.Null : Wait.Routine;
                    c.waitingOn = child;
                    break;
                default: c.wait = Wait.Null; break;
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            if (c.setPass >= s_Pass) return false;
            switch (c.wait)
            {
                case Wait.Null: return phase == Phase.Frame && c.setFrame < EngineLoop.frame;
                case Wait.Seconds: return phase == Phase.Frame && c.setFrame < EngineLoop.frame && Time.s_Time + 1e-6 >= c.until;
                case Wait.EndOfFrame: return phase == Phase.EndOfFrame;
                case Wait.Fixed: return phase == Phase.Fixed;
                case Wait.Operation: return phase == Phase.Frame && ((AsyncOperation)c.waitingOn).isDone;
                default: return ((Coroutine)c.waitingOn).done;
            }
        }

        internal static void Resume(Phase phase)
        {
            s_Pass++;
            int n = s_All.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = s_All[i];
                if (!c.done && Ready(c, phase)) Advance(c);
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner._routines.Remove(c);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = owner._routines?.Find(r => r.routine == routine);
            if (c != null) Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner._routines == null) return;
            foreach (Coroutine c in owner._routines) c.done = true;
            owner._routines.Clear();
        }

        internal static void Compact() => s_All.RemoveAll(c => c.done);

        internal static void Reset()
        {
            s_All.Clear();
            s_Pass = 0;
        }
    }
}
