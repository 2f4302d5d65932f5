/*
 * Runs a state-machine sequence on a game object, loaded from an XML .seq asset, and exposes its
 * state, timing, randomness and object lookup to scripts. OnStart, or a later OnActivate, calls
 * Load. Load fetches the parsed document through the world's SequenceCacheComponent, builds a
 * Sequence, wraps it in a host and starts the state machine. Each frame, OnUpdate then advances
 * StateTime and the host. The constructor creates the state machine, which the host and the
 * forwarding event accessors share. Debug events from whichever sequence the host is executing
 * drive world pause, continue and single-step.
 */
using Ixtarex.Sequences;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixtarex.Util;
using System.ComponentModel;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [Scriptable]
    [Component("Scripting/Sequence")]
    public class SequenceComponent : Component, IScriptComponent, IDisposable
    {
        /// <summary>
        /// Only the creation of named profiler events reaches the engine profiler; the push and pop
        /// callbacks do nothing.
        /// </summary>
        static SequenceComponent()
        {
            Ixtarex.Sequences.Profiler.CreateNativeStringCallback = (string eventName) => { return Profiler.CreateNativeProfilerEvent(eventName); };
            Ixtarex.Sequences.Profiler.PushEventManagedStringCallback = (string eventName) => { };
            Ixtarex.Sequences.Profiler.PushEventNativeStringCallback = (IntPtr nativeEventName) => { };
            Ixtarex.Sequences.Profiler.PopEventCallback = () => { };
        }

        /// <summary>
        /// When this is false, LoadSequence skips loading in a headless world, and the component
        /// then runs without a host.
        /// </summary>
        public bool KeepInHeadless { get; set; } = true;

        private Random random;

        [FileName("Sequence", "*.seq")]
        public virtual string SequencePath { get; set; }

        [Scriptable]
        [Browsable(false)]
        public Int32 stateNum { get; set; }

        [Scriptable]
        [TemplateIgnore(true)]
        [Browsable(false)]
        public float StateTime { get; private set; } = 0.0f;

        [Scriptable]
        [TemplateIgnore(true)]
        [Browsable(false)]
        public float StateRandomNumber { get; private set; } = 0.0f;

        [Scriptable]
        [TemplateIgnore(true)]
        [Browsable(false)]
        public float RandomNumber
        {
            // Returns an integer from 0 to 99, because Next excludes its upper bound.
            get { return random.Next(0, 100); }
        }

        [Scriptable]
        public float NextFloatInRange(float min, float max)
        {
            float randomFloat = (float)random.NextDouble();
            // Maps the [0,1) draw linearly onto [min,max). For example, min 2, max 6 and a draw of
            // 0.25 give 2 + 0.25 * 4 = 3.
            return min + randomFloat * (max - min);
        }



        /// <summary>
        /// Null until CreateHost runs. It is set back to null after a load or update failure, and
        /// later frames then skip host updates.
        /// </summary>
        protected ISequenceHost host;

        private StateMachine stateMachine;

        protected Sequence sequence;
        protected SequenceCacheComponent sequenceCache;

        public SequenceComponent()
            : base()
        {
            random = new Random();

            // The state machine exists before any sequence loads, so subscriptions made through
            // the event accessors below attach at once.
            stateMachine = new StateMachine(this);
            stateMachine.EnterState += new StateChangedDelegate(stateMachine_EnterState);
            sequence = null;
        }

        protected virtual void LoadSequence()
        {
            // Loading is skipped silently when no path is set, when the world is headless and
            // KeepInHeadless is false, or when the asset is missing. In those cases sequence stays
            // null and CreateHost does nothing.
            if (SequencePath != null && (KeepInHeadless || !World.Headless))
            {
                try
                {
                    if (!GlfStream.Exists(SequencePath))
                    {
                        return;
                    }
                    // sequenceCache must be bound before GetXml is called; repeated calls keep the
                    // cache that was first bound.
                    InitLoadingCacheEvents();
                    XDocument doc = sequenceCache.GetXml(SequencePath);
                    if (doc != null)
                    {
                        // Passes the loader the parsed document together with an absolute path,
                        // built from the application data directory and SequencePath.
                        this.sequence = SequenceLoader.FromXml(doc, null, true, false, false, true, System.IO.Path.GetFullPath(System.IO.Path.Combine(GameApplication.Instance.DataPath, SequencePath)));
                    }
                }
                catch (Exception e)
                {
                    host = null;
                    throw new SequenceException("Could not load sequence " + SequencePath, e);
                }
            }
        }

        /// <summary>
        /// Derived components can override this to supply their own ISequenceHost, which is still
        /// wired up by CreateHost.
        /// </summary>
        protected virtual ISequenceHost CreateHostInstance()
        {
            return new SequenceHost(this, stateMachine);
        }
        protected void CreateHost()
        {
            if (sequence != null)
            {
                host = CreateHostInstance();
                // The handler is attached before Init and SetSequence, so a change of executed
                // sequence raised during those calls is still seen.
                host.CurrentSequenceExecutedChanged += Host_CurrentSequenceExecutedChanged;
                sequence.Init(host);
                host.SetSequence(sequence);
            }
        }

        private void Host_CurrentSequenceExecutedChanged(object sender, Ixtarex.Sequences.PropertyChangedEventArgs e)
        {
            // Moves the breakpoint, continue and step subscriptions from the previously executed
            // sequence to the new one. Only the running sequence's debugger then controls the
            // world. Either side may be null or have no debug context.
            Sequence oldSeq = e.OldValue as Sequence;
            Sequence newSeq = e.NewValue as Sequence;
            if (oldSeq != null && oldSeq.DebugContext != null)
            {
                oldSeq.DebugContext.BreakpointReached -= host_BreakpointReached;
                oldSeq.DebugContext.Continue -= Sequence_Continue;
                oldSeq.DebugContext.Step -= Sequence_Step;
            }
            if (newSeq != null && newSeq.DebugContext != null)
            {
                newSeq.DebugContext.BreakpointReached += host_BreakpointReached;
                newSeq.DebugContext.Continue += Sequence_Continue;
                newSeq.DebugContext.Step += Sequence_Step;
            }
        }

        private void host_BreakpointReached(object sender, InstanceEventArgs e)
        {
            World.PauseNow(Resume);
            World.Pause();
        }

        void Sequence_Continue(object sender, EventArgs e)
        {
            World.PlayMode = PlayMode.Playing;
            World.Unpause();
        }

        private void Sequence_Step(object sender, EventArgs e)
        {
            // The world resumes and the debug context is told to continue only when host.Step
            // returns true.
            if (host.Step())
            {
                World.PlayMode = PlayMode.Playing;
                World.Unpause();
                if (sequence.DebugContext != null)
                {
                    sequence.DebugContext.OnContinue();
                }
            }
        }

        public void Resume()
        {
            host.Resume();
        }

        /// <summary>
        /// Disposes the host before the sequence and nulls both, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (host != null)
            {
                ((IDisposable)host).Dispose();
                host.CurrentSequenceExecutedChanged -= Host_CurrentSequenceExecutedChanged;
                host = null;
            }
            if (sequence != null)
            {
                sequence.Dispose();
                sequence = null;
            }
        }

        private void stateMachine_EnterState(object sender, StateChangedEventArgs e)
        {
            // Each state entry restarts StateTime at zero and draws a fresh StateRandomNumber from
            // 0 to 99.
            StateTime = 0f;
            StateRandomNumber = random.Next(0, 100);
        }

        /// <summary>
        /// Subscriptions are forwarded to the state machine, so handlers are stored there and not
        /// on this component.
        /// </summary>
        public event StateChangedDelegate EnterState
        {
            add
            {
                if (stateMachine != null)
                    stateMachine.EnterState += value;
            }
            remove
            {
                if (stateMachine != null)
                    stateMachine.EnterState -= value;
            }
        }

        public event StateChangedDelegate PostEnterState
        {
            add
            {
                if (stateMachine != null)
                    stateMachine.PostEnterState += value;
            }
            remove
            {
                if (stateMachine != null)
                    stateMachine.PostEnterState -= value;
            }
        }

        public event StateChangedDelegate ChangingState
        {
            add
            {
                if (stateMachine != null)
                    stateMachine.ChangingState += value;
            }
            remove
            {
                if (stateMachine != null)
                    stateMachine.ChangingState -= value;
            }
        }

        public event StateChangedDelegate ExitState
        {
            add
            {
                if (stateMachine != null)
                    stateMachine.ExitState += value;
            }
            remove
            {
                if (stateMachine != null)
                    stateMachine.ExitState -= value;
            }
        }

        [Scriptable]
        public event EventHandler SequenceStart
        {
            add
            {
                if (stateMachine != null)
                    stateMachine.SequenceStart += value;
            }
            remove
            {
                if (stateMachine != null)
                    stateMachine.SequenceStart -= value;
            }
        }

        [Scriptable]
        public event EventHandler OnSequenceEnabled;

        [Scriptable]
        public event EventHandler OnSequenceDisabled;

        [Scriptable]
        [TemplateIgnore(true)]
        [Browsable(false)]
        public string State
        {
            get { return stateMachine.State; }
        }

        [Scriptable]
        public event EventHandler UpdateState;

        [Scriptable]
        public void Log(string message)
        {
            GameLog(message);
        }

        public void GameLog(string message)
        {


        }

        public override void OnUpdate()
        {

            // StateTime advances even without a host, so it counts seconds since the last state
            // entry, or since construction if no state has been entered.
            StateTime += World.DeltaTime.Seconds;
            if (host != null)
            {
                try
                {
                    host.Update(World.DeltaTime.Seconds);
                }
                catch (Exception e)
                {
                    // The host is dropped before rethrowing, so later frames stop driving the
                    // failed sequence while StateTime and UpdateState carry on.
                    host = null;
                    throw new SequenceException("Error while updating sequence " + SequencePath, e);
                }
            }
            // UpdateState is raised after the host update, so scripts see the state reached in
            // this frame.
            OnUpdateSequence();
        }

        public override void OnStart()
        {
            // Binds the cache before Load so that LoadSequence can read documents from it.
            InitLoadingCacheEvents();
            Load();
        }

        public override void OnStop()
        {
            // The host passed here may be null if loading or updating failed.
            if (sequence != null)
                sequence.OnStop(host);
        }

        void Load()
        {
            // Nothing loads while the component is disabled; OnActivate retries the load once the
            // component is active after start.
            if (Enabled)
            {
                if (sequence == null)
                    LoadSequence();
                CreateHost();
                if (stateMachine != null)
                {
                    stateMachine.Start();
                }
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // The late load covers components that were disabled at OnStart, or whose earlier load
            // produced no sequence.
            if (Started && sequence == null)
                //Trigger late load
                Load();

            if (OnSequenceEnabled != null)
                OnSequenceEnabled(this, EventArgs.Empty);
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            if (OnSequenceDisabled != null)
                OnSequenceDisabled(this, EventArgs.Empty);
        }

        protected virtual void OnUpdateSequence()
        {
            if (UpdateState != null)
                UpdateState(this, EventArgs.Empty);
        }

        public object[] GetGameObjectComponents()
        {
            // Casts the result of GetGameObject, so overrides must return a GameObject for this
            // and GetGameObjectName to work.
            object[] result = (GetGameObject() as GameObject).Components.ToArray();
            return result;
        }

        public object GetGameObjectComponent(String type)
        {
            return GetGameObjectComponent(GetGameObject() as GameObject, type);
        }
        /// <summary>
        /// A World type name returns the world before any lookup. Otherwise an empty instanceName
        /// means this object. Any other name is resolved in order: FindObject from this object,
        /// then a recursive search of its children, then a recursive search from the world root.
        /// </summary>
        public object GetGameObjectComponent(String instanceName, String type)
        {
            if (type == typeof(World).FullName)
            {
                return GameObject.World;
            }

            GameObject initialGameObject = GetGameObject() as GameObject;
            GameObject targetGameObject = initialGameObject;
            if (instanceName != "")
            {
                targetGameObject = initialGameObject.FindObject(instanceName);
                if (targetGameObject == null)
                {
                    targetGameObject = initialGameObject.GetChildByName(instanceName, true);
                }
                if (targetGameObject == null)
                {
                    targetGameObject = World.Root.GetChildByName(instanceName, true);
                }
            }

            if (targetGameObject == null)
                return null;

            return GetGameObjectComponent(targetGameObject, type);
        }

        public object GetGameObjectComponent(object gameObject, String type)
        {
            if (gameObject is GameObject)
            {
                return GetGameObjectComponent(gameObject as GameObject, type);
            }
            return null;
        }

        /// <summary>
        /// Returns the first component, in component order, whose type or any base type has exactly
        /// the given full name. For example, a RotatorComponent matches the full name of Component.
        /// </summary>
        private object GetGameObjectComponent(GameObject gameObject, String type)
        {
            if (type == typeof(World).FullName)
            {
                return gameObject.World;
            }
            if (type == typeof(GameObject).FullName)
            {
                return gameObject;
            }
            return gameObject.Components.FirstOrDefault(c =>
            {
                for (Type current = c.GetType(); current != null; current = current.BaseType)
                    if (current.FullName == type)
                        return true;
                return false;
            });
        }

        public virtual object GetGameObject()
        {
            return GameObject;
        }

        public string GetGameObjectName()
        {
            return (GetGameObject() as GameObject).Path;
        }

        public IStateMachine GetStateMachine()
        {
            return stateMachine;
        }

        public float Time
        {
            get { return World.TotalTime.Milliseconds; }
        }

        public bool IsPaused
        {
            get { return World.PlayMode == PlayMode.PlayingPaused; }
        }

        protected void InitLoadingCacheEvents()
        {
            // Fetched once per component; FromWorld creates the world's cache on the first
            // request.
            if (sequenceCache == null)
            {
                sequenceCache = SequenceCacheComponent.FromWorld(World);
            }
        }
    }
}
