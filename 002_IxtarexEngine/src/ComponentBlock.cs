/*
 * A sequence value block that, at script init, finds a component by path relative to the owning
 * sequence's GameObject and returns it from Get. The expected type is picked by full name from the
 * component types marked Scriptable, and an empty name means any Component. Setting Path raises
 * PathChanged, whose handler reruns the parameterless Init to refresh the block's label, and then
 * OnChanged.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    [SequenceBlock("Component", "Value")]
    public class ComponentBlock : ValueBlock
    {
        private event EventHandler PathChanged;

        private string path;
        [BlockProperty]
        public string Path
        {
            get { return path; }
            set { path = value; OnPathChanged(); OnChanged(); }
        }

        /// <summary>
        /// The type name and the resolved Type are kept in step by the ComponentType setter; the
        /// default empty name pairs with Component.
        /// </summary>
        private string componentTypeName = "";
        private Type componentType = typeof(Component);

        [BlockProperty]
        [Choice("ComponentTypes_Values")]
        public string ComponentType
        {
            get { return componentTypeName; }
            set
            {
                // An unchanged value skips the type lookup and OnChanged.
                if (componentTypeName != value)
                {
                    componentTypeName = value;
                    if (!string.IsNullOrEmpty(componentTypeName))
                        componentType = SequenceReflection.Instance.GetType(componentTypeName);
                    else
                        componentType = typeof(Component);

                    OnChanged();
                }
            }
        }

        private Connection getConnection;

        /// <summary>
        /// An empty entry comes first so the choice can be cleared; Add throws if two listed types
        /// share a full name.
        /// </summary>
        private Dictionary<string, object> ComponentTypes_Values
        {
            get
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                d.Add("", "");

                var type = typeof(ScriptableAttribute);

                foreach (var x in ComponentAssemblies.ComponentTypes.Where(x => x.CustomAttributes.Any(y => y.AttributeType == type)))
                    d.Add(x.FullName, x.FullName);

                return d;
            }
        }

        public ComponentBlock()
        {
            getConnection = AddResult("get");
            path = "";
            PathChanged += ComponentBlock_PathChanged;
        }

        public override void Init()
        {
            base.Init();

            Text = Path;
        }

        private Component obj;

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            // Expects the script owner to be a SequenceComponent; the lookup happens once here, so
            // Get returns the same component until Init runs again.
            var sequence = context.GetScriptOwner() as SequenceComponent;
            obj = sequence.GameObject.FindComponent(path);

            if (obj == null)
                throw new SequenceException(this, string.Format("Path {0} does not exist.", Path));

            // The found component must be assignable to DataType; with ComponentType empty any
            // component passes.
            if (!DataType.IsAssignableFrom(obj.GetType()))
                throw new SequenceException(this, string.Format("Object with path {0} is not of specified type {1}.", Path, DataType.FullName));
        }

        /// <summary>
        /// Unsubscribing around Init keeps this handler from re-entering itself if Init raises
        /// PathChanged.
        /// </summary>
        private void ComponentBlock_PathChanged(object sender, EventArgs e)
        {
            PathChanged -= ComponentBlock_PathChanged;
            Init();
            PathChanged += ComponentBlock_PathChanged;
        }

        private void OnPathChanged()
        {
            if (PathChanged != null)
            {
                PathChanged(this, EventArgs.Empty);
            }
        }

        public override object Get(IScriptContext context)
        {
            // Returns the component cached by Init, ignoring the context it is given.
            return obj;
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override Type DataType
        {
            get { return componentType; }
        }
    }
}
