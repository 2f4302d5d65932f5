/*
 * A prop node that is Regular when MinifigID is non-empty, naming the minifig meant for it, and
 * Misfit when MinifigID is empty, with MisfitAnimation choosing its loop. Validate runs on
 * creation: it replaces a null ID and checks that regular IDs carry no stray edge spaces or
 * newlines. IsSuitable combines the inherited free-node check with an exact ID match.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Common;
using static Common.LogUtils;
using System.ComponentModel;
using Game.Components;
using GL = Game.Localization;
using Ixtarex.Templates;

namespace Game
{
    [Component("Set/Nodes/Props Node", false)]
    public class SetPropsNode : SetNode
    {
        public enum AnimationID
        {
            Default,
            Idle,
        }

        public enum TypeID
        {
            Regular,
            Misfit
        }

        [AllowNull(false)]
        [Description("[Art] Specifies which minifig is perfect for this position, if there is one. This should be left empty for misfit nodes.")]
        public string MinifigID { get; set; } = string.Empty;
        [Description("[Art] Specifies which animation to use.  Default will use the shelf_loop_default animation. This should be left alone for regular nodes.")]
        public AnimationID MisfitAnimation { get; set; }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public EmbeddedAnimatorComponent Animator { get; set; }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public EmbeddedAnimatorComponent VFX { get; set; }

        /// <summary>
        /// The type is recomputed from the ID length on every read, so changing MinifigID changes
        /// the type.
        /// </summary>
        public TypeID Type { get { return MinifigID.Length > 0 ? TypeID.Regular : TypeID.Misfit; } }

        public string MisfitAnimationName
        {
            get
            {
                LogUtils.Assert(Type == TypeID.Misfit, "A misfit animation name is being retrieved but this node is a regular node.");
                switch (MisfitAnimation)
                {
                    case AnimationID.Default: return "shelf_loop_default";
                    case AnimationID.Idle: return "idle";
                    // This branch is reached only for values outside the enum. It logs the value
                    // and falls back to the default loop.
                    default: LogUtils.Error($"Unhandled type: {MisfitAnimation}"); return "shelf_loop_default";
                }
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            Validate();
        }

        public bool IsSuitable(string minifigID)
        {
            // Because a misfit node's ID is empty, passing an empty string matches any free misfit
            // node.
            return User == null && MatchesID(minifigID);
        }

        public bool MatchesID(string minifigID)
        {
            // String == is an exact, case-sensitive comparison, so "Abc" does not match "abc".
            return MinifigID == minifigID;
        }

        public void Validate()
        {
            // The null check has to come before the switch below, because Type reads
            // MinifigID.Length.
            if (MinifigID == null)
            {
                Error($"{GameObject.Name} has an invalid MinifigID");
                MinifigID = string.Empty;
            }

            switch (Type)
            {
                // Only spaces and newlines at the ends are checked. For example, "abc " fails,
                // while a trailing tab passes.
                case TypeID.Regular: Assert(MinifigID == MinifigID.Trim(' ', '\n'), $"{GameObject.Name} has a MinifigID with some invalid characters ({MinifigID})"); break;
                case TypeID.Misfit: break;
                default: Error($"Unhandled type: {Type}"); break;
            }
        }
    }
}
