/*
 * Prepares each set model under a diorama scene's Sets child and answers hit tests and taps on
 * them. Sets already in the scene are set up in OnPostStart, and sets loaded by active DLC loaders
 * are set up when OnDLCLoaded fires. Setup shows the built model for sets with profile data and
 * registers the set's collider. FindCollidedSet serves this component's tap handling and the tool
 * drag and drop in GSSetDioramaMode, and GetSetUIInfo projects UI anchors to screen positions for
 * HUD cards. Hover animations are kept per set name in a dictionary of timer-driven material
 * controllers.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Game.Components.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using UserInterface;

namespace Game
{
    [Component("Diorama/Set Diorama", false)]
    public class SetDiorama : Component
    {
        private GameObject mSetsContainer;
        /// <summary>
        /// Filled by SetupSet in setup order, which is also the order FindCollidedSet tests them
        /// in.
        /// </summary>
        private List<EmbeddedCustomColliderComponent> mColliders;

        /// <summary>
        /// Re-evaluated on each access; only active loaders are included, so inactive ones never
        /// get the OnDLCLoaded handler.
        /// </summary>
        private IEnumerable<DLCLoaderComponent> DLCLoaders => mSetsContainer.Children.Select(go => go.GetComponent<DLCLoaderComponent>()).Where(c => c != null && c.Active);
        private Dictionary<string, SetMaterialAnimController> mSetEffectAnims = new Dictionary<string, SetMaterialAnimController>();

        public SetDiorama() : base()
        {
            mColliders = new List<EmbeddedCustomColliderComponent>();
        }

        public override void OnPostStart()
        {
            mSetsContainer = mSetsContainer != null ? mSetsContainer : GameObject.GetChildByName("Sets");

            var prebuiltSets = mSetsContainer.Children.Where(c => c.GetComponent<DLCLoaderComponent>() == null);
            foreach (var set in prebuiltSets)
            {
                SetupSet(set);
            }

            foreach (var loader in DLCLoaders)
            {
                loader.OnDLCLoaded += OnDLCLoaded;
            }

            World.GetInputManager().TouchEventCallback += OnTouchEvent;
        }

        private void OnDLCLoaded(object sender, GameObject e) => SetupSet(e);

        /// <summary>
        /// Switches to the built variant only when the profile has data for the set's store id;
        /// otherwise both children keep their template state. A set without an
        /// EmbeddedCustomColliderComponent is never registered, so it can never be hit.
        /// </summary>
        private void SetupSet(GameObject set)
        {
            string storeId = "Set_" + set.Name;
            if (PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(storeId) != null)
            {
                set.GetChildByName("setBuilt").Enabled = true;
                set.GetChildByName("setUnbuilt").Enabled = false;
            }

            EmbeddedCustomColliderComponent col = set.GetComponent<EmbeddedCustomColliderComponent>();
            if (col != null)
            {
                mColliders.Add(col);
            }
        }

        public IEnumerable<GameObject> GetUIAnchors()
        {
            return GameObject.GetChildByName("UIAnchors")?.Children ?? Enumerable.Empty<GameObject>();
        }

        public struct SetUIInfo
        {
            public readonly string StoreId;
            public Vector2 SetPosition;

            public SetUIInfo(string storeId, Vector2 setPosition)
            {
                StoreId = storeId;
                SetPosition = setPosition;
            }
        }

        /// <summary>
        /// A lazy iterator that does nothing until enumerated; SpawnDiorama calls ToList at once.
        /// Anchors whose name does not form a known set id are skipped.
        /// </summary>
        public IEnumerable<SetUIInfo> GetSetUIInfo()
        {
            foreach (GameObject child in GetUIAnchors())
            {
                string legoSetStoreId = $"Set_{child.Name}";
                SetItem legoSetItem = GameDatabase.Instance.TryGetSetItem(legoSetStoreId);
                if (child != null && legoSetItem != null)
                { 
                    // Divides the screen size by the UI root scale so positions come out in UI
                    // units. For example, a 2048x1536 screen at scale 2 gives 1024x768.
                    Vector2 screenSize = GameApplication.Instance.World.GetScreenSize() / new Vector2(UIRootNode.Instance.Scale.X, UIRootNode.Instance.Scale.Y);
                    Vector2 setScreenPos = SetDioramaController.Instance.SetsDioramaCamera.WorldToScreen(child.WorldPosition, screenSize);

                    yield return new SetUIInfo(legoSetStoreId, setScreenPos);
                }
            }
        }

        protected override void OnDestroy()
        {
            World.GetInputManager().TouchEventCallback -= OnTouchEvent;
        }

        private void OnTouchEvent(TouchEventArgs obj)
        {
            // Only touches aimed at the stage itself, not at a UI element over it, count as scene
            // taps, and the hit test runs on touch end.
            if (obj.Target != UIRootNode.Instance.Stage)
            {
                return;
            }
                
            if (obj.Type == TouchEventArgs.TouchType.END)
            {
                GameObject hit = FindCollidedSet(obj.GlobalPos);
                
                if (hit != null)
                {
                    SetDioramaController.Instance.OnSetDioramaClicked(hit);
                }
            }
        }

        /// <summary>
        /// Returns the first registered collider the camera ray hits, in registration order rather
        /// than by distance, or null when none is hit.
        /// </summary>
        public GameObject FindCollidedSet(Vector2 globalPos)
        {
            Line3 ray = World.MainCamera.ScreenToWorld(globalPos);
            foreach (EmbeddedCustomColliderComponent col in mColliders)
            {
                bool hitTestPassed = col?.TestLineHit(ray) == true;
                if (hitTestPassed)
                {
                    return col.GameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks for the material under setBuilt/&lt;name&gt;_shell/Materials, so only the built
        /// model animates. A set with no entry gets a new controller, which removes its own entry
        /// through the callback when it stops. A set already in the dictionary just gets Loop set
        /// back to true.
        /// </summary>
        public void StartSetHoverAnimation(GameObject setObject)
        {
            string setName = setObject?.Name;
            GameObject materialsGo = setObject.GetChildByName("setBuilt")?.GetChildByName(setName + "_shell")?.GetChildByName("Materials");
            Material material = materialsGo?.GetComponent<MaterialComponent>()?.Material;
            if (material != null)
            {
                if (!mSetEffectAnims.ContainsKey(setName))
                {
                    SetMaterialAnimController anim = new SetMaterialAnimController(setName, material, (id) => mSetEffectAnims.Remove(id));
                    mSetEffectAnims.Add(setName, anim);
                    mSetEffectAnims[setName].SetTimerForSetHoverAnim();
                }
                else
                {
                    mSetEffectAnims[setName].Loop = true;
                }
            }
            else
            {
                LogUtils.Error($"Cannot find material on set {setName} to trigger animation on.");
            }
        }

        /// <summary>
        /// Stops every hover timer and empties the dictionary; RemoveDiorama calls this before
        /// destroying the scene.
        /// </summary>
        public void Cleanup()
        {
            mSetEffectAnims.ForEach(kvp => kvp.Value.KillTimer());
            mSetEffectAnims.Clear();
        }

        /// <summary>
        /// Iterates a copy because entries are removed inside the loop. A controller mid-sweep gets
        /// Loop off, so it finishes the sweep and removes itself; one waiting between sweeps is
        /// stopped and removed at once.
        /// </summary>
        public void EndAllOtherSetHoverAnimations(string setName = "")
        {
            var anims = mSetEffectAnims.ToList();
            foreach (var setEffect in anims)
            {
                if (setEffect.Key != setName)
                {
                    if (setEffect.Value.IsAnimating)
                    {
                        setEffect.Value.Loop = false;
                    }
                    else
                    {
                        setEffect.Value.KillTimer();
                        mSetEffectAnims.Remove(setEffect.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Drives the material's parameter from 0 towards 1 once per sweep, then waits
        /// kHoverAnimWaitDuration before the next sweep while Loop stays true. IsAnimating is true
        /// during a sweep and false while waiting.
        /// </summary>
        class SetMaterialAnimController
        {
            public event Action<string> OnRemove;
            public float AnimPercent { get; set; }
            public Ixtarex.Engine.Material Material { get; private set; }
            public bool Loop { get; set; } = true;
            public bool IsAnimating { get; private set; } = true;
            private string mSetId;
            private TimerWrapper mTimer;

            private const int kHoverAnimDuration = 600;
            private const int kHoverAnimWaitDuration = 2000;
            private const string kMaterialAnimId = "Speed";

            public SetMaterialAnimController(string setId, Ixtarex.Engine.Material mat, Action<string> onRemove)
            {
                mSetId = setId;
                Material = mat;
                OnRemove = onRemove;
            }

            /// <summary>
            /// Each call creates a new TimerWrapper; both callers stop the current timer before
            /// calling this.
            /// </summary>
            public void SetTimer(int interval, bool isAnimating, TimerWrapper.TimerEventHandler tickCallback)
            {
                AnimPercent = 0;
                IsAnimating = isAnimating;
                mTimer = new TimerWrapper(interval, mSetId);
                mTimer.Tick += tickCallback;
                mTimer.Start();
            }

            public void KillTimer()
            {
                AnimPercent = 0;
                IsAnimating = false;
                mTimer.Stop();
            }

            public void SetTimerForSetHoverAnim()
            {
                SetTimer(30, true, OnTickAnimSetEffect);
            }

            private void ApplyMaterialParameter()
            {
                IMaterialParameter param = Material?.GetParameter(kMaterialAnimId);
                if (param != null && param.IsValid)
                {
                    param.SetValue(AnimPercent);
                }
                else
                {
                    LogUtils.Error($"Failed to apply value to parameter '{kMaterialAnimId}' on material '{Material.Name}'");
                }
            }

            /// <summary>
            /// The parameter is written before the increment, so the value that reaches 1 is
            /// applied on the next tick, which ends the sweep. With ElapsedMilliseconds at 30, each
            /// step adds 30/600 = 0.05, about 20 ticks per sweep.
            /// </summary>
            private void OnTickAnimSetEffect(TimerWrapper timer, TimerEventArgs timerData)
            {
                ApplyMaterialParameter();
                if (AnimPercent >= 1.0f)
                {
                    KillTimer();

                    if (Loop)
                    {
                        SetTimer(kHoverAnimWaitDuration, false, OnWaitForNextAnimSetEffect);
                    }
                    else
                    {
                        OnRemove?.Invoke(mSetId);
                    }
                }
                else
                    AnimPercent += ((float)timer.ElapsedMilliseconds / (float)kHoverAnimDuration);
            }

            /// <summary>
            /// Fires once after the wait, stopping the wait timer and starting a fresh sweep.
            /// </summary>
            private void OnWaitForNextAnimSetEffect(TimerWrapper timer, TimerEventArgs timerData)
            {
                timer.Stop();
                SetTimerForSetHoverAnim();
            }
        }
    }
}
