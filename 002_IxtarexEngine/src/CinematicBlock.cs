/*
 * A sequence action block that plays a named clip on a cinematic component found in the world and
 * can raise an end-of-clip event back into the script. The component is looked up once at Init,
 * and again in Run when none was found or when the instance input is wired, since that input can
 * differ per run. Run stores the context, subscribes Cinematic_Stop only if the endOfClip output
 * is connected, sets looping and plays the clip, then reports Succeeded on the out connection
 * whether or not a component was found. When the component stops, Cinematic_Stop unsubscribes
 * itself and raises EventTriggered, which Init routes to the script context's handler.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    [SequenceBlock("Cinematic", "Action")]
    public class CinematicBlock : ActionBlock
    {
        /// <summary>
        /// The Choice attribute lists the keys of Clip_Values, so the editor offers the clip names
        /// of the component resolved at that moment; the value stays empty until one is picked.
        /// </summary>
        [BlockProperty]
        [Choice("Clip_Values")]
        public string ClipName { get; set; } = "";

        public event EventHandler<EventArgs> ClassNameChanged;

        public event EventHandler<EventArgs> InstanceNameChanged;

        public event EventTriggeredEventHandler EventTriggered;

        /// <summary>
        /// prefered instance type (name or id prefix, ex: gameobject, prefabref node, componentname, etc.)
        /// used for editor filtering of instances in the list
        /// </summary>
        protected ClassField className = (ClassField)"Ixtarex.Engine.CinematicComponent";

        /// <summary>
        /// The setter raises ClassNameChanged and then OnChanged; the value is the class filter
        /// passed to the owner lookup when the instance input is not wired.
        /// </summary>
        [BlockProperty]
        public ClassField ClassName
        {
            get { return className; }
            protected set { className = value; OnClassNameChanged(); }
        }

        protected InstanceField instanceName = (InstanceField)"";
        /// <summary>
        /// With no context the name is searched recursively under the world root; with a context it
        /// goes to the script owner together with ClassName. The setter raises InstanceNameChanged
        /// and then OnChanged.
        /// </summary>
        [BlockProperty]
        public InstanceField InstanceName
        {
            get { return instanceName; }
            protected set { instanceName = value; OnInstanceNameChanged(); }
        }

        /// <summary>
        /// Copied onto the component just before each Play, so a change takes effect on the next
        /// Run.
        /// </summary>
        [BlockProperty]
        public bool Loop { get; set; }

        /// <summary>
        /// Resolves the component without a context, which is a world-wide name search, and
        /// overwrites the cached cinematicComponent as a side effect. Returns an empty dictionary
        /// when nothing is found; keys and values are both clip names, and ToDictionary throws if
        /// two clips share a name.
        /// </summary>
        protected Dictionary<string, object> Clip_Values
        {
            get
            {
                cinematicComponent = GetCinematicComponent();

                if (cinematicComponent == null)
                    return new Dictionary<string, object>();

                return cinematicComponent.Cinematic.Clips.ToDictionary(x => x.Name, x => (object)x.Name);
            }
        }

        /// <summary>
        /// connection to trigger the cinematic component
        /// </summary>
        public Connection InConnection { get; private set; }

        /// <summary>
        /// used for instance name/ID input
        /// </summary>
        public Connection InputInstanceConnection { get; private set; }

        /// <summary>
        /// connection fired when Ixtarex.Engine.Cinematic component is triggered
        /// </summary>
        public Connection OutConnection { get; private set; }

        /// <summary>
        /// connection fired when the cinematic component has stopped the current clip
        /// </summary>
        public Connection EndOfClipConnection { get; private set; }

        public Connection OutInstanceConnection { get; private set; }

        /// <summary>
        /// The five connections are created once here and kept in properties that Run,
        /// GetCinematicComponent and Cinematic_Stop test with Connected.
        /// </summary>
        public CinematicBlock()
        {
            InConnection = AddInput("in");
            InputInstanceConnection = AddInstance("inInstance", true);
            OutConnection = AddOutput("out");
            EndOfClipConnection = AddEventOutput("endOfClip");
            OutInstanceConnection = AddResult("outInstance");
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            // Each Init adds the context's handler again, so every event raised by Cinematic_Stop
            // reaches the script context.
            EventTriggered += context.scriptContext_EventTriggered;

            cinematicComponent = GetCinematicComponent(context);
        }

        protected CinematicComponent cinematicComponent;
        /// <summary>
        /// Context of the latest Run, kept because Cinematic_Stop runs later from the component's
        /// event and must write the outInstance value into that context.
        /// </summary>
        private IScriptContext eventContext;

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Drops the handler of a previous run before a possibly different component is
            // resolved, so handlers do not pile up across runs.
            if (cinematicComponent != null)
                cinematicComponent.CinematicStop -= Cinematic_Stop;
            if (cinematicComponent == null || InputInstanceConnection.Connected)
                cinematicComponent = GetCinematicComponent(context);

            if (cinematicComponent != null)
            {
                eventContext = context;

                // Subscribed only when someone listens; each Run keeps at most one handler, and the handler
                // removes itself on the first stop.
                if (EndOfClipConnection.Connected)
                    cinematicComponent.CinematicStop += Cinematic_Stop;
                
                cinematicComponent.Loop = Loop;
                cinematicComponent.Play(ClipName);
            }

            // Passes the instance input value through unchanged, even when no component was found.
            if (OutInstanceConnection.Connected)
                OutInstanceConnection.SetValue(InputInstanceConnection.GetValue(context), context);

            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded);
        }

        /// <summary>
        /// Unsubscribing here means a clip that stops after the script has stopped raises no event.
        /// </summary>
        public override void OnStop(IScriptContext context)
        {
            base.OnStop(context);

            if (cinematicComponent != null)
                cinematicComponent.CinematicStop -= Cinematic_Stop;
        }

        private void Cinematic_Stop(object sender, EventArgs e)
        {
            var cc = sender as CinematicComponent;
            // Unsubscribing first makes the handler run at most once per Run, even if the
            // component reports several stops.
            cc.CinematicStop -= Cinematic_Stop;

            ////If timer is ending (think 30 secs VS 10 secs cinematic) fire off event
            if (cc.TimeRatio >= 1f && cc.CurrentClip == ClipName)
            {
                // Reached only when the clip ran to its end (TimeRatio at least 1) and the
                // component's current clip is still ClipName; for example a stop at ratio 0.4, or
                // while another clip plays, raises nothing. The outInstance output now carries the
                // component's GameObject rather than the input value Run passed on.
                if (OutInstanceConnection.Connected)
                    OutInstanceConnection.SetValue(cc.GameObject, eventContext);

                // The event carries the endOfClip connection and an empty value dictionary.
                EventTriggered?.Invoke(this, new EventTriggeredEventArgs(EndOfClipConnection, null, new Dictionary<Connection, object>()));
            }
        }

        /// <summary>
        /// Retrieves components attached to provided GameObject
        /// 
        /// Search is made by instance name or by instanceName input connection
        /// </summary>
        private CinematicComponent GetCinematicComponent(IScriptContext context = null)
        {
            object instance = null;
            // Without a context (the editor choice list) the first world object named InstanceName
            // that has a CinematicComponent wins. With a context, a wired instance input takes
            // precedence over InstanceName, and a null input value leaves the result null.
            if (context == null)
                instance = GameApplication.Instance.World.Root.GetChildrenByName(InstanceName.Value, true).Select(o => o.GetComponent<CinematicComponent>()).FirstOrDefault(c => c != null);
            else if (InputInstanceConnection.Connected)
            {
                var id = InputInstanceConnection.GetValue(context);

                if (id != null)
                    instance = context.GetScriptOwner().GetGameObjectComponent(id, typeof(CinematicComponent).FullName);
            }
            else
                instance = context.GetScriptOwner().GetGameObjectComponent(InstanceName.Value, ClassName.Value);

            // The as cast yields null when the owner lookup returns anything other than a
            // CinematicComponent.
            return instance as CinematicComponent;
        }

        protected virtual void OnInstanceNameChanged()
        {
            // Copying the delegate to a local before the null check keeps an unsubscribe between
            // check and call from causing a null invoke.
            var ev = InstanceNameChanged;
            if (ev != null)
                ev(this, EventArgs.Empty);

            OnChanged();
        }

        protected virtual void OnClassNameChanged()
        {
            var ev = ClassNameChanged;
            if (ev != null)
                ev(this, EventArgs.Empty);

            OnChanged();
        }

        public override string Text
        {
            get
            {
                // The label uses the instance field's string form, not the resolved component.
                return string.Format("Cinematic [{0}]", instanceName);
            }
        }
    }
}
