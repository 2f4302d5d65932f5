/*
 * Spawns flair visual effects, or plays sounds, for animation events sent to the FlairManager
 * receiver. Spawn splits one pipe-separated argument into a template path, an attachment target
 * and a URL-encoded transform, then creates the effect and records it by file name. An effect
 * whose child objects have embedded animators is destroyed when all of them finish, through a
 * parallel task. DestroyVFX removes an effect early and unhooks its task. Animator time scales
 * follow the battle speed, both at spawn and on every reported change.
 */
using Common;
using Game;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Game
{
    [Component("Minifig/Animation/VFXFlairEventComponent")]
    public class VFXFlairEventComponent : AnimationEventListenerComponent
    {
        /// <summary>
        /// Live effects, keyed by template file name without folders or extension; while a key is
        /// present, a new spawn of that name is skipped.
        /// </summary>
        Dictionary<string, GameObject> mFlairVFX;
        /// <summary>
        /// Maps each running completion task to the key of the effect it will destroy.
        /// </summary>
        Dictionary<GameTask, string> mTaskToGameObject = new Dictionary<GameTask, string>();

        public VFXFlairEventComponent() : base()
        {
            AnimationReceiver = "FlairManager";
            mFlairVFX = new Dictionary<string, GameObject>();
        }

        public bool DestroyVFX(GameObject vfx)
        {
            // FirstOrDefault on a dictionary yields a default pair with a null Value when vfx is
            // not tracked, and the null check below turns that into a false return.
            var element = mFlairVFX.Where(kv => kv.Value == vfx).FirstOrDefault();
            GameObject flVfx = element.Value;
            if (flVfx != null)
            {
                mFlairVFX.Remove(element.Key);
                // Unsubscribing and forgetting the task before destroying keeps a later task
                // completion from looking up the removed key.
                foreach (var t in mTaskToGameObject.Where(kv => kv.Value == element.Key).Select(kv => kv.Key).ToList())
                {
                    t.Finished -= ParallelTaskFinished;
                    mTaskToGameObject.Remove(t);
                }
                flVfx.Destroy();
                return true;
            }

            return false;
        }

        [AnimationEventHandler]
        void Spawn(List<string> args)
        {
            if (args != null)
            {
                // Events with more than one argument are ignored.
                if (args.Count > 1)
                {
                    return;
                }

                // A "PlaySound|name" argument plays that sound through GameSoundManager instead of
                // spawning anything.
                if (args[0].StartsWith("PlaySound"))
                {
                    var a = args[0].Split('|');
                    var soundName = a[1];
                    GameSoundManager.Instance.PlaySound(soundName);
                    return;
                }

                string[] a2 = args[0].Split('|');
                if (a2.Length == 3)
                {
                    // Example: "Data/FX/Flair/Spark.tx|Decoupled|<json>" gives the path
                    // "FX/Flair/Spark.tx" and the name "Spark".
                    string path = a2[0].Replace("Data/", "");
                    GameObject parent = null;
                    float time = 0.0f;

                    string name = path.Split('/').Last();
                    name = name.Split('.').First();

                    if (!mFlairVFX.ContainsKey(name))
                    {
                        string jsonStr = WebUtility.UrlDecode(a2[2]);

                        JObject json = JObject.Parse(jsonStr)["Transform"] as JObject;
                        JArray jP = json["Position"] as JArray;
                        JArray jR = json["Rotation"] as JArray;
                        float[] tP = jP.Select(jv => (float)jv).ToArray();
                        float[] tR = jR.Select(jv => (float)jv).ToArray();
                        Vector3 p = new Vector3(tP[0], tP[1], tP[2]);
                        var r = new Quaternion { X = tR[0], Y = tR[1], Z = tR[2], W = tR[3]  };

                        // Decoupled effects are attached to this object's parent, so the position
                        // is converted from the root child's space into the parent's space, and
                        // the object's own local rotation is used.
                        if (a2[1] == "Decoupled")
                        {
                            parent = GameObject.Parent;

                            var runtimeAnimRoot = GameObject.GetComponent<RuntimeAnimationBinderComponent>();

                            if (runtimeAnimRoot != null)
                            {
                                time = runtimeAnimRoot.Time;
                                float transitionTime = runtimeAnimRoot.TransitionLength;
                                // While a clip transition is still running, blending is advanced
                                // and animations are dry-updated before the root transform is read
                                // below; the binder time is later copied into each animator.
                                if (transitionTime > 0 && runtimeAnimRoot.TimeMS < transitionTime)
                                {
                                    runtimeAnimRoot.UpdateBlending(runtimeAnimRoot.CurrentClipLength);
                                    World.DryUpdateAnimations();
                                }
                            }

                            var m = Matrix4.Identity;

                            m.Translation = p;

                            var worldMat = Matrix4.Multiply(m, GameObject.GetChildByName("root", false).GetRelativeTransformation(parent));

                            p = worldMat.Translation;
                            r = GameObject.LocalRotation;
                        }
                        else
                        {
                            // Otherwise the second part names a descendant, searched recursively,
                            // to attach to.
                            parent = GameObject?.GetChildByName(a2[1], true);
                        }

                        var vfxGameobject = TemplateUtils.CreateObject(parent, path);

                        if (ActionPhaseManager.Instance != null)
                        {
                            // Removing the handler before adding it keeps one subscription however
                            // many effects are spawned.
                            ActionPhaseManager.Instance.OnBattleSpeedChanged -= OnBattleSpeedChanged;
                            ActionPhaseManager.Instance.OnBattleSpeedChanged += OnBattleSpeedChanged;
                        }

                        if (vfxGameobject != null)
                        {
                            vfxGameobject.RenderLayers = "7001";
                            vfxGameobject.LocalPosition = p;
                            vfxGameobject.LocalRotation = r;

                            // Create a list of all the our embedded animators
                            IEnumerable<EmbeddedAnimatorComponent> animatorComponents = vfxGameobject.AllChildren
                                .Where(g => g.GetComponent<EmbeddedAnimatorComponent>() != null)
                                .Select(g => g.GetComponent<EmbeddedAnimatorComponent>());

                            List<GameTask> parallelTasks = new List<GameTask>();
                            foreach (var animator in animatorComponents)
                            {
                                animator.Time = time;
                                // New animators start at the current battle speed, or at 1 when
                                // there is no action phase manager.
                                animator.TimeScale = ActionPhaseManager.Instance != null ? ActionPhaseManager.Instance.BattleSpeed : 1f;
                                parallelTasks.Add(new ListenToAnimationEndEventTask(animator.GameObject));
                            }

                            // this is useful for FLAIR VFX which contain only VFX with animators
                            if (parallelTasks.Any())
                            {
                                var task = new ParallelGameTask(parallelTasks);
                                task.Finished += ParallelTaskFinished;
                                mTaskToGameObject.Add(task, name);
                                task.Run();
                            }

                            // Effects with no animators are still recorded but get no task, so
                            // they stay until DestroyVFX removes them.
                            mFlairVFX.Add(name, vfxGameobject);
                        }
                    }
                }
            }
        }

        void OnBattleSpeedChanged(object sender, float speed)
        {
            foreach (var flairVfxGO in mFlairVFX.Values)
            {
                IEnumerable<EmbeddedAnimatorComponent> animatorComponents = flairVfxGO.AllChildren
                                .Where(g => g.GetComponent<EmbeddedAnimatorComponent>() != null)
                                .Select(g => g.GetComponent<EmbeddedAnimatorComponent>());

                foreach (var animator in animatorComponents)
                {
                    animator.TimeScale = speed;
                }
            }
        }

        void ParallelTaskFinished(object sender, GameTaskEventArgs e)
        {
            // Looks up the effect the finished task owned, then destroys and forgets it, which
            // frees its name for another spawn.
            var flairVFXName = mTaskToGameObject[e.Task];
            mTaskToGameObject.Remove(e.Task);

            mFlairVFX[flairVFXName].Destroy();
            mFlairVFX.Remove(flairVFXName);
        }
    }
}
