/*
 * Makes an actor's object hierarchy follow a role's hierarchy. Setting Role walks the role's nodes
 * and pairs each with a matching node under the actor, stored as bindings. After each update,
 * Animate copies the chosen local transform parts from every role node to its paired actor node,
 * optionally combined with offsets captured at bind time against the base transforms. It then
 * snaps the actor's world position and rotation to the role's. The role's Destroying event, this
 * component's destruction and its deactivation all clear Role, and activation and deactivation
 * raise bubbling routed events through World.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Scriptable]
    [Component("Animation/Cutscene/Actor", false)]
    public class ActorComponent : Component
    {
        private RoleComponent role;
        private bool firstUpdateMade;
        /// <summary>
        /// Keyed by actor node name and read only while bindings are built, so SetBaseTransforms
        /// must come before Role is set or be followed by UpdateBindings.
        /// </summary>
        private Dictionary<string, Transform> baseTransforms = new Dictionary<string, Transform>();
        /// <summary>
        /// Per actor node, its distance from its base translation at bind time; UpdateBindings does
        /// not clear these dictionaries, so a rebind overwrites entries for nodes it binds again
        /// and keeps the rest.
        /// </summary>
        private Dictionary<GameObject, Vector3> additivePositionOffsets;
        private Dictionary<GameObject, Quaternion> additiveRotationOffsets;
        /// <summary>
        /// Pairs of role node and actor node; null until a non-null role has been bound.
        /// </summary>
        private List<Tuple<GameObject, GameObject>> bindings;

        public static readonly RoutedEvent<ActorActivatedEventArgs> ActorActivatedEvent =
            new RoutedEvent<ActorActivatedEventArgs>(RoutingStrategy.Bubble);

        public static readonly RoutedEvent<ActorDeactivatedEventArgs> ActorDeactivatedEvent =
            new RoutedEvent<ActorDeactivatedEventArgs>(RoutingStrategy.Bubble);

        public event EventHandler<RoleChangedEventArgs> RoleChangedEvent;

        public class RoleChangedEventArgs : EventArgs
        {
            public readonly ActorComponent Actor;

            public RoleChangedEventArgs(ActorComponent actor)
            {
                Actor = actor;
            }
        }

        public RoleComponent Role
        {
            get { return role; }
            set
            {
                if (role != value)
                {
                    if (role != null)
                        role.Destroying -= OnRoleDestroyed;

                    role = value;

                    if (role != null)
                        role.Destroying += OnRoleDestroyed;

                    // Reset so that, with AnimateAtFirstFrameOnly, the new role is still applied
                    // once on the next post-update.
                    firstUpdateMade = false;

                    // Runs after role is assigned because UpdateBindings reads the field; with a
                    // null role the bindings are left null.
                    UpdateBindings();

                    if (RoleChangedEvent != null)
                        RoleChangedEvent.Invoke(this, new RoleChangedEventArgs(this));
                }
            }
        }

        public bool AnimateChildPosition { get; set; }
        public bool AnimateChildRotation { get; set; } = true;
        public bool AnimateChildScale { get; set; }

        public bool UseAdditivePosition { get; set; } = true;

        public bool UseAdditiveRotation { get; set; } = true;

        public bool AnimateAtFirstFrameOnly { get; set; }

        /// <summary>
        /// With AnimateAtFirstFrameOnly set, only the first post-update after a role change
        /// animates; otherwise every post-update does.
        /// </summary>
        public override void OnPostUpdate()
        {
            if (!AnimateAtFirstFrameOnly || !firstUpdateMade)
                Animate();
        }

        public void SetBaseTransforms(Dictionary<string, Transform> baseTransforms)
        {
            this.baseTransforms = baseTransforms;
        }

        public void Animate()
        {
            if (Role == null) return;

            firstUpdateMade = true;

            // Item1 is the role node and Item2 the actor node.
            foreach (var binding in bindings)
            {
                if (AnimateChildPosition)
                {
                    binding.Item2.LocalPosition = binding.Item1.LocalPosition;

                    // Example: base translation (0,1,0) and actor node at (0,1.5,0) when bound
                    // give offset (0,0.5,0); a role node later at (0,2,0) puts the actor node at
                    // (0,2.5,0).
                    if (UseAdditivePosition)
                        binding.Item2.LocalPosition += additivePositionOffsets.ContainsKey(binding.Item2)
                            ? additivePositionOffsets[binding.Item2]
                            : Vector3.Zero;
                }

                if (AnimateChildRotation)
                {
                    binding.Item2.LocalRotation = binding.Item1.LocalRotation;

                    // The offset multiplies on the right, matching how Bind computed it as the
                    // inverse base rotation times the bound rotation.
                    if (UseAdditiveRotation)
                        binding.Item2.LocalRotation *= additiveRotationOffsets.ContainsKey(binding.Item2)
                            ? additiveRotationOffsets[binding.Item2]
                            : Quaternion.Identity;
                }

                if (AnimateChildScale)
                    binding.Item2.LocalScale = binding.Item1.LocalScale;
            }

            // Only world position and rotation follow the role at the root; scale does not.
            GameObject.WorldPosition = Role.GameObject.WorldPosition;
            GameObject.WorldRotation = Role.GameObject.WorldRotation;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Setting Role to null also unsubscribes from the role's Destroying event.
            Role = null;
        }

        public override void OnActivate()
        {
            base.OnActivate();
            World.RaiseEvent(ActorActivatedEvent, new ActorActivatedEventArgs(this));
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            Role = null;
            World.RaiseEvent(ActorDeactivatedEvent, new ActorDeactivatedEventArgs(this));
        }

        /// <summary>
        /// Recurses through source's children. An editor-only source node is not bound itself, yet
        /// its children are still searched under the same target; a child with no match in the
        /// actor hierarchy is skipped together with its whole subtree.
        /// </summary>
        private void Bind(GameObject source, GameObject target)
        {
            if (bindings == null)
                bindings = new List<Tuple<GameObject, GameObject>>();

            if (additivePositionOffsets == null && UseAdditivePosition)
                additivePositionOffsets = new Dictionary<GameObject, Vector3>();

            if (additiveRotationOffsets == null && UseAdditiveRotation)
                additiveRotationOffsets = new Dictionary<GameObject, Quaternion>();

            if (!source.IsEditorOnly())
            {
                bindings.Add(new Tuple<GameObject, GameObject>(source, target));

                if (UseAdditivePosition && baseTransforms.ContainsKey(target.Name))
                {
                    var basePos = baseTransforms[target.Name].Translation;
                    additivePositionOffsets[target] = target.LocalPosition - basePos;
                }

                if (UseAdditiveRotation && baseTransforms.ContainsKey(target.Name))
                {
                    var baseRot = baseTransforms[target.Name].Rotation;
                    // Chosen so that the base rotation times this offset gives the node's rotation
                    // at bind time.
                    additiveRotationOffsets[target] = baseRot.Inverse() * target.LocalRotation;
                }
            }
            
            foreach (var child in source.Children)
            {
                var bindTo = FindTarget(child, target);
                if (bindTo != null)
                    Bind(child, bindTo);
            }
        }

        /// <summary>
        /// Searches only targetParent's direct children: first by equal name, then for one holding
        /// a child named like source's first child, which matches a node whose own name differs.
        /// Returns null when neither fits.
        /// </summary>
        private GameObject FindTarget(GameObject source, GameObject targetParent)
        {
            var result = targetParent.GetChildByName(source.Name, false);
            if (result != null)
                return result;


            if (source.ChildrenCount > 0)
            {
                var childName = source.Children.First().Name;

                foreach (var gameObject in targetParent.Children)
                {
                    if (gameObject.Children.Select(x => x.Name).Contains(childName))
                        return gameObject;
                }
            }

            return default(GameObject);
        }

        public void UpdateBindings()
        {
            // Dropped first so pairs from the previous role never survive a rebuild.
            bindings = null;

            if (role != null)
                Bind(role.GameObject, GameObject);
        }

        private void OnRoleDestroyed(Component role)
        {
            Role = null;
        }
    }
}
