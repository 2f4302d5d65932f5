using Game.AI.Extensions;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Game
{
    /// <summary>
    /// Provides enhanced runtime and property accessapabilities for SequenceProperty items.
    /// There's two ways of setting and getting properties for this class. By using simple attributes, it will automatically find ports/parameters in SequenceScripts and map them.
    /// The other way is to call SetBlockParameters from inside OnRun and handling the returns explictly.
    /// 
    /// Block parameters support the following nuances:
    ///  - AllowConnection / AllowImmediate of BlockParameterAttribute can be set so that parameter connections / parameter fields can be forcefully disabled.
    ///  - DefaultConnectionVisibility on BlockParameterAttribute can be set to true to initially show connection on new blocks.
    ///  - If a parameter is both externally connected AND has a value, the connection takes priority
    ///  
    /// Block results support the following nuances:
    ///  - ForceApplyOnFailure can be attached to a block result to force it's application even if Run(...) returned Failure.
    /// </summary>
    public abstract class BehaviorTreeActionBlock : BT_ActionBlock
    {
        /// <summary>
        /// Symbolic guard for cases where we want to assume, OnRun succeeded even if it actually returned a failure code.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        protected class ForceApplyOnFailureAttribute : Attribute { }

        /// <summary>
        /// Keeps track of block parameters.
        /// </summary>
        class ParameterInfo
        {
            /// <summary>
            /// PropertyInfo represents the accessor.
            /// </summary>
            public PropertyInfo PropertyInfo { get; set; }

            /// <summary>
            /// Internal connection to the block.
            /// </summary>
            public Connection Connection { get; set; }

            /// <summary>
            /// Immediate value, if any.
            /// </summary>
            public SequenceProperty SequenceProperty { get; set; }

            /// <summary>
            /// Returns PropertyItem value or UseConnection value, depending on the presence of UseConnection.
            /// </summary>
            /// <returns>The value.</returns>
            /// <param name="context">Context.</param>
            public object GetValue(IScriptContext context)
            {
                // An immediate property takes priority over the connection; with neither present
                // the value is null.
                return (SequenceProperty != null)
                    ? SequenceProperty.Evaluate(context)
                    : Connection?.GetValue(context);
            }
        }

        /// <summary>
        /// Block parameters by name.
        /// </summary>
        Dictionary<string, ParameterInfo> mParameters = new Dictionary<string, ParameterInfo>();

        /// <summary>
        /// Block results by name.
        /// </summary>
        Dictionary<string, PropertyInfo> mResults = new Dictionary<string, PropertyInfo>();

        /// <summary>
        /// Instantiate a new instance of the class.
        /// </summary>
        public BehaviorTreeActionBlock() : base()
        {
            // The name comes from SequenceBlockAttribute when present, otherwise the base default
            // stays.
            SequenceBlockAttribute blockAttribute = (SequenceBlockAttribute)GetType().GetCustomAttributes(typeof(SequenceBlockAttribute), true).FirstOrDefault();

            // if the user specified a name for the block set it
            if (blockAttribute != null)
                DefaultName = blockAttribute.Name;

            // Ports are built in the constructor from reflection, so each parameter or result
            // property must be public.
            CreateConnections();
        }

        /// <summary>
        /// Runs the block's own logic.
        /// </summary>
        /// <returns>The run.</returns>
        /// <param name="input">Input.</param>
        /// <param name="context">Context.</param>
        /// <param name="result">Result.</param>
        public abstract BehaviorTreeFlowResult OnRun(Connection input, IScriptContext context, RunResult result);

        /// <summary>
        /// Run the block. Take care of setting custom properties (BlockParameterAttributes), execute the OnRun method. If the method was successful, set the results (BlockResultAttributes), if any.
        /// </summary>
        /// <returns>The run.</returns>
        /// <param name="input">Input.</param>
        /// <param name="context">Context.</param>
        /// <param name="result">Result.</param>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Parameters are read into properties before OnRun so the block logic sees the current
            // inputs.
            SetBlockParameters(context);
            BehaviorTreeFlowResult code = OnRun(input, context, result);

            // Again means the block is still running, so results are held back until it finishes.
            if (code != BehaviorTreeFlowResult.Again)
            {
                // On Failure results are written only for properties marked ForceApplyOnFailure.
                SetBlockResults(context, code == BehaviorTreeFlowResult.Success);
            }

            SetResult(result, code);
        }

        /// <summary>
        /// Creates the connections.
        /// </summary>
        void CreateConnections()
        {
            var properties = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);

            foreach (PropertyInfo prop in properties)
            {
                var parameterAttribute = (BlockParameterAttribute)prop.GetCustomAttributes(typeof(BlockParameterAttribute), true).FirstOrDefault();
                var resultAttribute = (BlockResultAttribute)prop.GetCustomAttributes(typeof(BlockResultAttribute), true).FirstOrDefault();

                if (parameterAttribute != null)
                {
                    var name = parameterAttribute.Name ?? prop.Name;

                    // A parameter allowing neither connection nor immediate value has no way to
                    // get a value, so construction throws.
                    if (!parameterAttribute.AllowConnection && !parameterAttribute.AllowImmediate)
                        throw new SequenceException(String.Format("Parameter '{0}' in simple block '{1}' doesn't allow any access.", name, GetType().Name));

                    Connection connection = null;
                    if (parameterAttribute.AllowConnection)
                    {
                        connection = AddConnection(name, ConnectionType.Value, prop.PropertyType, false);
                    }

                    SequenceProperty immediateProperty = null;
                    if (parameterAttribute.AllowImmediate)
                    {
                        // The immediate property is tied to the connection, letting the editor
                        // switch between the field and the port.
                        immediateProperty = AddProperty(prop.PropertyType, name, connection);
                        immediateProperty.UseConnection = parameterAttribute.DefaultConnectionVisibility;
                    }

                    // Names must be unique across parameters; a duplicate name makes
                    // Dictionary.Add throw during construction.
                    mParameters.Add(name, new ParameterInfo
                    {
                        PropertyInfo = prop,
                        Connection = connection,
                        SequenceProperty = immediateProperty
                    });
                }

                if (resultAttribute != null)
                {
                    var name = resultAttribute.Name ?? prop.Name;

                    mResults.Add(name, prop);

                    AddResult(name, null);
                }
            }
        }

        /// <summary>
        /// Sets the block results.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="isSuccess">If set to <c>true</c> is success.</param>
        void SetBlockResults(IScriptContext context, bool isSuccess)
        {
            // Only data connections are checked; one with no matching result property is skipped.
            foreach (var connection in Connections.Where(c => c.Type == ConnectionType.Data))
            {
                var result = GetResult(connection.Name);

                if (result != null)
                {
                    var forceApplyOnFailure = result.GetCustomAttribute<ForceApplyOnFailureAttribute>() != null;

                    if (forceApplyOnFailure || isSuccess)
                    {
                        connection.SetValue(result.GetValue(this), context);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <returns>The result.</returns>
        /// <param name="name">Name.</param>
        PropertyInfo GetResult(string name)
        {
            return (mResults.ContainsKey(name) ? mResults[name] : null);
        }

        /// <summary>
        /// Sets the block parameters.
        /// </summary>
        /// <param name="context">Context.</param>
        void SetBlockParameters(IScriptContext context)
        {
            // Every parameter is overwritten on each run, including with null when nothing
            // supplies a value.
            mParameters.ForEach(p => p.Value.PropertyInfo.SetValue(this, p.Value.GetValue(context), null));
        }
    }
}
