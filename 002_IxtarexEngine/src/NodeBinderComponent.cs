/*
 * Moves named child nodes of a GameObject to follow weighted anchors found under its parent, using
 * binding descriptions held by a native object. The constructor creates that native object from
 * the GameObject's native handle, and every query goes through Self, which throws once the handle
 * is released. OnCreate resolves each binding name to a descendant node. OnStart, and later
 * GameObject changes while started, resolve the anchors under the parent whenever the parent
 * differs from the one last used. OnRender blends the anchors' world transforms into each node,
 * OnStop clears the resolved anchors, and Dispose releases the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [Component("Graphics/Node Binder", true)]
    public class NodeBinderComponent : Component, IDisposable, INativeReference
    {
        /// <summary>
        /// Entry points of the native counterpart; every one except Construct takes the handle that
        /// Construct returned.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NodeBinderComponent_Destruct(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NodeBinderComponent_Construct(IntPtr gameObject);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NodeBinderComponent_GetNumberOfNodeBindings_private(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NodeBinderComponent_GetNodeBindingName_private(IntPtr self, int index);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NodeBinderComponent_GetNumberOfBindingData_private(IntPtr self, int index);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NodeBinderComponent_GetBindingDataURL_private(IntPtr self, int bindingIndex, int dataIndex);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NodeBinderComponent_GetBindingDataTag_private(IntPtr self, int bindingIndex, int dataIndex);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern float NodeBinderComponent_GetBindingDataWeight_private(IntPtr self, int bindingIndex, int dataIndex);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NodeBinderComponent_GetBindingDataActive_private(IntPtr self, int bindingIndex, int dataIndex);

        /// <summary>
        /// One resolved anchor and the weight it contributes to its node's blended transform.
        /// </summary>
        private struct BindingData
        {
            public GameObject Anchor;
            public float Weight;
        }

        /// <summary>
        /// Node is the descendant named by the binding, or null if none was found. Bindings is null
        /// exactly when Node is null, so code must test Node first.
        /// </summary>
        private struct NodeBinding
        {
            public GameObject Node;
            public List<BindingData> Bindings;
        }

        /// <summary>
        /// Kept in native binding order, so index i here matches binding index i in every native
        /// query.
        /// </summary>
        private List<NodeBinding> bindings = new List<NodeBinding>();

        /// <summary>
        /// The parent the anchors were last resolved against; UpdateBindings resolves them again
        /// only when GameObject.Parent differs from it.
        /// </summary>
        private GameObject savedParent;

        [TemplateIgnore(true)]
        private IntPtr self;
        private bool disposed;
        private bool autoDestroy = true;

        /// <summary>
        /// The native object must exist before OnCreate, which reads binding names and counts
        /// through Self.
        /// </summary>
        public NodeBinderComponent() : base()
        {
            ConstructNative(((INativeReference)GameObject).Self);
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            GameObject.Changed += OnGameObjectChanged;

            // Nodes are looked up recursively under this GameObject. A missing node still gets an
            // entry, with null fields, so the indices stay aligned with the native list.
            bindings.Capacity = GetNumberOfNodeBindings_private();

            for (int i = 0; i < GetNumberOfNodeBindings_private(); ++i)
            {
                string bindingName = GetNodeBindingName_private(i);
                GameObject nodeInstance = GameObject.GetChildByName(bindingName, recursive : true);

                var binding = new NodeBinding
                {
                    Node     = nodeInstance,
                    Bindings = nodeInstance != null ? new List<BindingData>(GetNumberOfBindingData_private(i)) : null
                };

                bindings.Add(binding);
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            UpdateBindings();
        }

        /// <summary>
        /// For each node, positions are averaged by weight and rotations are blended step by step:
        /// each active anchor is slerped in with t = weight / running total. Weights 3 and 1 give t
        /// = 1 for the first anchor, taking its rotation outright, and t = 0.25 for the second; the
        /// position is (3A + B) / 4. Inactive anchors are skipped. When no anchor contributes, the
        /// transform is not written and the node is disabled.
        /// </summary>
        public override void OnRender(RenderInfo renderInfo)
        {
            base.OnRender(renderInfo);

            // Update Node Bindings
            for (int i = 0; i < bindings.Count; i++)
            {
                if (bindings[i].Node != null && bindings[i].Bindings.Count > 0)
                {
                    Vector3 worldPos = Vector3.Zero;
                    Quaternion worldRot = Quaternion.Identity;
                    float totalWeight = 0;
                    for (int j = 0; j < bindings[i].Bindings.Count; j++)
                    {
                        var b = bindings[i].Bindings[j];
                        if (b.Anchor.Active)
                        {
                            worldPos += b.Anchor.WorldPosition * b.Weight;

                            totalWeight += b.Weight;
                            worldRot = Quaternion.Slerp(worldRot, b.Anchor.WorldRotation, b.Weight / totalWeight);
                        }
                    }

                    if (totalWeight > 0f)
                    {
                        bindings[i].Node.WorldPosition = worldPos / totalWeight;
                        bindings[i].Node.WorldRotation = worldRot;
                    }

                    bindings[i].Node.Enabled = totalWeight > 0;
                }
            }
        }

        /// <summary>
        /// Clearing savedParent makes the next UpdateBindings see a parent change and resolve the
        /// anchors again after a restart, provided the GameObject has a parent.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();

            for (int i = 0; i < bindings.Count; i++)
            {
                bindings[i].Bindings?.Clear();
            }

            savedParent = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Undoes the subscription made in OnCreate.
            GameObject.Changed -= OnGameObjectChanged;

            bindings.Clear();
        }

        /// <summary>
        /// When the new parent is null, savedParent is updated but the existing anchor lists are
        /// left as they were. Otherwise each found node's list is rebuilt from its native entries.
        /// Only entries that are active, have a positive weight and match an object are kept,
        /// matched by uid or by the name fallback below; entries with no match are dropped without
        /// notice.
        /// </summary>
        private void UpdateBindings()
        {
            if (GameObject.Parent != savedParent)
            {
                savedParent = GameObject.Parent;
                if (savedParent != null)
                {
                    for (int i = 0; i < bindings.Count; ++i)
                    {
                        if (bindings[i].Node != null)
                        {
                            bindings[i].Bindings.Clear();
                            for (int j = 0; j < GetNumberOfBindingData_private(i); j++)
                            {
                                if (GetBindingDataActive_private(i, j) &&
                                    GetBindingDataWeight_private(i, j) > 0)
                                {
                                    string bindingURL = GetBindingDataURL(i, j);

                                    GameObject anchor = savedParent.GetChildByUid(bindingURL, true);
                                    if (anchor == null)
                                    {
                                        // compatibility with Juicer 5.0
                                        anchor = savedParent.GetChildByName(bindingURL.Replace("-node", ""), recursive : true);
                                    }

                                    if (anchor != null)
                                    {
                                        BindingData data = new BindingData { Anchor = anchor, Weight = GetBindingDataWeight_private(i, j) };
                                        bindings[i].Bindings.Add(data);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes before OnStart are ignored, since OnStart does the first resolution itself.
        /// </summary>
        private void OnGameObjectChanged(object sender, EventArgs e)
        {
            if (Started)
            {
                UpdateBindings();
            }
        }

        private string GetBindingDataURL(int bindingIndex, int dataIndex)
        {
            return GetBindingDataURL_private(bindingIndex, dataIndex);
        }

        /// <summary>
        /// Guards every native call: a zero handle, as left by CloseHandle, raises
        /// ObjectDisposedException instead of passing a null pointer to native code.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get
            {
                if (self == IntPtr.Zero)
                {
                    throw new ObjectDisposedException(string.Format("Object {0} is disposed.", GetType().Name));
                }

                return self;
            }
        }

        protected event Action Disposing;

        /// <summary>
        /// With autoDestroy false the native object is not owned here: CloseHandle leaves it alone
        /// and finalization is suppressed.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
            if (!autoDestroy)
            {
                GC.SuppressFinalize(this);
            }
        }

        private void CloseHandle()
        {
            if (self != IntPtr.Zero && autoDestroy)
            {
                NodeBinderComponent_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Suppressing finalization after disposal means the finalizer's warning appears only for
        /// instances that were never disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Runs once; the disposed flag turns later calls into no-ops. Disposing subscribers are
        /// notified only when disposing is true, and then the native handle is released.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Disposing?.Invoke();
                }

                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Only writes a console warning, which marks instances that reached finalization without
        /// Dispose.
        /// </summary>
        ~NodeBinderComponent()
        {
            Console.WriteLine("WARNING: Object of type NodeBinderComponent was not disposed");
        }

        /// <summary>
        /// Virtual, so a derived type can create its native object differently; the default creates
        /// one that is owned and destroyed on dispose.
        /// </summary>
        protected virtual void ConstructNative(IntPtr gameObject)
        {
            InitSelf(NodeBinderComponent_Construct(gameObject), true);
        }

        protected int GetNumberOfNodeBindings_private()
        {
            return NodeBinderComponent_GetNumberOfNodeBindings_private(((INativeReference)this).Self);
        }

        /// <summary>
        /// The native string is copied into a managed string as ANSI text. Like every accessor
        /// here, it throws ObjectDisposedException after disposal because it goes through Self.
        /// </summary>
        protected string GetNodeBindingName_private(int index)
        {
            return Marshal.PtrToStringAnsi(NodeBinderComponent_GetNodeBindingName_private(((INativeReference)this).Self, index));
        }

        protected int GetNumberOfBindingData_private(int index)
        {
            return NodeBinderComponent_GetNumberOfBindingData_private(((INativeReference)this).Self, index);
        }

        protected string GetBindingDataURL_private(int bindingIndex, int dataIndex)
        {
            return Marshal.PtrToStringAnsi(NodeBinderComponent_GetBindingDataURL_private(((INativeReference)this).Self, bindingIndex, dataIndex));
        }

        protected string GetBindingDataTag_private(int bindingIndex, int dataIndex)
        {
            return Marshal.PtrToStringAnsi(NodeBinderComponent_GetBindingDataTag_private(((INativeReference)this).Self, bindingIndex, dataIndex));
        }

        protected float GetBindingDataWeight_private(int bindingIndex, int dataIndex)
        {
            return NodeBinderComponent_GetBindingDataWeight_private(((INativeReference)this).Self, bindingIndex, dataIndex);
        }

        protected bool GetBindingDataActive_private(int bindingIndex, int dataIndex)
        {
            return NodeBinderComponent_GetBindingDataActive_private(((INativeReference)this).Self, bindingIndex, dataIndex);
        }
    }
}
