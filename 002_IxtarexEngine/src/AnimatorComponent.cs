/*
 * Wraps a native animator object as an engine component. The managed side stores the editor-facing
 * settings (database path, character, animation package, root state machine, clip dictionaries and
 * ignored targets) and passes them to native code through P/Invoke wrappers that all send the
 * handle from INativeReference.Self. A change to the database, character, package or state machine
 * rebuilds the native root context at once through UpdateRootContext, which then flags the
 * dictionary and filter settings for reapplication. OnUpdate applies any flagged settings before
 * it advances the native animation. Animation variables are read and written by an index obtained
 * from GetVariableIndex.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Linq;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [HelpURL("https://wiki.studio.example/display/PHANTOM/Animator+Component")]
    [Component("Animation/Animator", false)]
    [KeepInHeadlessMode(false)]
    public class AnimatorComponent : BaseAnimatorComponent, IFastAccess
    {
        /// <summary>
        /// Backing field for DatabasePath, also read by the name lists, UpdateRootContext,
        /// Game_DataChanged and EditGraphs. A null or empty value means no database, and
        /// UpdateRootContext then resets the native context instead of building one.
        /// </summary>
        private string databasePath;
        private string character;
        private string animationPackage;
        private string rootStateMachine;
        /// <summary>
        /// Set by UpdateRootContext and the Dictionaries setter, and cleared by OnUpdate after
        /// UpdateDictionary runs. The work is therefore deferred to the next update and done once,
        /// however many changes happen in between.
        /// </summary>
        private bool dictionaryIsDirty;
        private List<string> dictionaries;
        /// <summary>
        /// Same deferred pattern as dictionaryIsDirty, but for IgnoredTargets and
        /// UpdateAnimationFilter.
        /// </summary>
        private bool animationFilterIsDirty;
        private List<string> ignoredTargets;

        #region Construction and Disposal

        /// <summary>
        /// Subscribes to the application-wide DataChanged event and pairs it with a Disposing
        /// handler. The application therefore keeps a reference to this component until the
        /// component is disposed.
        /// </summary>
        public AnimatorComponent()
            : base()
        {
            GameApplication.Instance.DataChanged += Game_DataChanged;
            Disposing += AnimatorComponent_Disposing;
        }

        /// <summary>
        /// Removes the DataChanged subscription made in the constructor. Without it, a disposed
        /// component would still receive file-change notifications and call Reload on its native
        /// handle.
        /// </summary>
        public void AnimatorComponent_Disposing()
        {
            GameApplication.Instance.DataChanged -= Game_DataChanged;
        }
        #endregion


        #region Serialized Properties

        /// <summary>
        /// Setting a new path checks that the file exists, points the native side at the world's
        /// animation system, loads the database, and then rebuilds the root context. If the value
        /// is unchanged, nothing happens.
        /// </summary>
        [FileName("Collada Databases", "*.bdae")]
        public string DatabasePath
        {
            get
            {
                return databasePath;
            }
            set
            {
                if (databasePath != value)
                {
                    // The field is assigned before the existence check. After a
                    // FileNotFoundException, the getter returns the new path, and setting the same
                    // path again does nothing because of the equality guard above.
                    databasePath = value;
                    // An empty or null path skips the check and is still passed to
                    // LoadDatabase_private. UpdateRootContext then resets the context, because it
                    // needs a non-empty path.
                    if (!string.IsNullOrEmpty(databasePath) && !TalrolinStream.Exists(databasePath))
                    {
                        throw new System.IO.FileNotFoundException(databasePath);
                    }
                    // The animation system handle is set before LoadDatabase_private, so the
                    // native load runs against the current world's system.
                    AnimSystem_private = World.GetAnimSystemHandle();
                    LoadDatabase_private(databasePath);
                    UpdateRootContext();
                }
            }
        }

        /// <summary>
        /// The Choice argument names the CharacterNames property below, which builds the option
        /// list from the loaded database. Changing the value rebuilds the root context, and the
        /// equality guard stops a rebuild when the same name is assigned again.
        /// </summary>
        [Choice("CharacterNames")]
        public string Character
        {
            get
            {
                return character;
            }
            set
            {
                if (character != value)
                {
                    character = value;
                    UpdateRootContext();
                }
            }
        }

        /// <summary>
        /// The options come from AnimationPackageNames. Null or empty is allowed here;
        /// UpdateRootContext passes the value to CreateRootContext_private unchecked.
        /// </summary>
        [Choice("AnimationPackageNames")]
        public string AnimationPackage
        {
            get
            {
                return animationPackage;
            }
            set
            {
                if (animationPackage != value)
                {
                    animationPackage = value;
                    UpdateRootContext();
                }
            }
        }

        /// <summary>
        /// The options come from AnimationStateMachineNames. A null or empty value leaves the state
        /// machine unset when the context is rebuilt.
        /// </summary>
        [Choice("AnimationStateMachineNames")]
        public string RootStateMachine
        {
            get
            {
                return rootStateMachine;
            }
            set
            {
                if (rootStateMachine != value)
                {
                    rootStateMachine = value;
                    UpdateRootContext();
                }
            }
        }

        /// <summary>
        /// No managed copy is kept. Each get and set goes straight to the native side, so a value
        /// read back is whatever the native animator currently holds.
        /// </summary>
        public float GlobalTimeScale
        {
            get { return GlobalTimeScale_private; }
            set { GlobalTimeScale_private = value; }
        }

        /// <summary>
        /// The public string properties in this group each fetch a native string through a
        /// protected IntPtr property and turn it into a managed string with ConvertToString.
        /// </summary>
        public string AnimationVariables
        {
            get { return ConvertToString(AnimationVariables_private); }
        }

        public string AnimationTrackWeightTables
        {
            get { return ConvertToString(AnimationTrackWeightTables_private); }
        }

        public string AnimationEvents
        {
            get { return ConvertToString(AnimationEvents_private); }
        }

        public string CurrentClips
        {
            get { return ConvertToString(CurrentClips_private); }
        }

        /// <summary>
        /// Copies the native string into a managed one, then releases the native buffer. The order
        /// matters: the copy must be made before DestroyNativeString. Each call to one of the
        /// *_private getters yields a new pointer that this method then frees.
        /// </summary>
        private string ConvertToString(IntPtr ptr)
        {
            string currrent_states = MoreMarshal.NativeStringToString(ptr);
            MoreMarshal.DestroyNativeString(ptr);
            return currrent_states;
        }

        /// <summary>
        /// When true, UpdateRootContext runs one zero-length update right after building a context.
        /// The new context is then evaluated immediately instead of waiting for the next OnUpdate.
        /// </summary>
        public bool ForceUpdateOnContextChange { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Supplies the choices for Character, mapping each name to itself. With no database path,
        /// it returns an empty dictionary without calling native code. The native side is queried
        /// for a count and then for each name by index; a name that appears twice makes
        /// ToDictionary throw.
        /// </summary>
        [TemplateIgnore(true)]
        public Dictionary<string, string> CharacterNames
        {
            get
            {
                var characterNames = new List<string>();

                if (!string.IsNullOrEmpty(databasePath))
                {
                    var characterNumber = GetCharacterCount(databasePath);
                    for (uint i = 0; i < characterNumber; ++i)
                    {
                        characterNames.Add(GetCharacterName(databasePath, i));
                    }
                }

                var choice = characterNames?.ToDictionary(c => c);

                return choice ?? new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Supplies the choices for AnimationPackage by querying the package count and then each
        /// name by index. Unlike the state machine list, duplicates are not removed, so two
        /// packages with the same name make ToDictionary throw.
        /// </summary>
        [TemplateIgnore(true)]
        public Dictionary<string, string> AnimationPackageNames
        {
            get
            {
                var animationPackageNames = new List<string>();

                var animationPackageNumber = GetAnimationPackageCount();
                for (uint i = 0; i < animationPackageNumber; ++i)
                {
                    animationPackageNames.Add(GetAnimationPackageName(i));
                }

                return animationPackageNames.ToDictionary(a => a);
            }
        }



        /// <summary>
        /// Supplies the choices for RootStateMachine. Distinct runs before ToDictionary, so if the
        /// native side reports, for example, "Locomotion" twice, the result has one "Locomotion"
        /// entry instead of throwing.
        /// </summary>
        [TemplateIgnore(true)]
        public Dictionary<string, string> AnimationStateMachineNames
        {
            get
            {
                var animationStateMachineNames = new List<string>();

                var animationStateMachineNumber = GetAnimationStateMachineCount();
                for (uint i = 0; i < animationStateMachineNumber; ++i)
                {
                    animationStateMachineNames.Add(GetAnimationStateMachineName(i));
                }

                var choice = animationStateMachineNames.Distinct().ToDictionary(s => s);

                return choice ?? new Dictionary<string, string>();
            }

        }

        /// <summary>
        /// Follows the same copy-then-free pattern as ConvertToString. Each read asks the native
        /// side for a new string and frees it after copying.
        /// </summary>
        [TemplateIgnore(true)]
        public string CurrentStates
        {
            get
            {
                var ptr = CurrentStates_private;
                var currrent_states = MoreMarshal.NativeStringToString(ptr);
                MoreMarshal.DestroyNativeString(ptr);
                return currrent_states;
            }
        }

        /// <summary>
        /// Builds a new list on every read from the native dictionary count and names. Edits to the
        /// returned list do not affect the component.
        /// </summary>
        [TemplateIgnore(true)]
        public List<string> AnimationPackageDictionaries
        {
            get
            {
                uint count = GetAnimationDictionaryCount();
                var dictionaries = new List<string>();
                for (uint i = 0; i < count; ++i)
                {
                    dictionaries.Add(GetAnimationDictionaryName(i));
                }
                return dictionaries;
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Rebuilds the native root context, but only once the component is created; before that,
        /// property setters only store values. It needs both a database path and a character, and
        /// otherwise resets the native context. A successful rebuild sets the animation system
        /// handle first, creates the context, and applies the state machine if one is named.
        /// </summary>
        void UpdateRootContext()
        {
            if (Created)
            {
                if (!string.IsNullOrEmpty(databasePath) && !string.IsNullOrEmpty(character))
                {
                    AnimSystem_private = World.GetAnimSystemHandle();
                    // The owning GameObject's native handle is passed so the context is bound to
                    // this object. The animation package may be null or empty at this point.
                    CreateRootContext_private(databasePath, ((INativeReference)GameObject).Self, character, animationPackage);
                    if (!string.IsNullOrEmpty(rootStateMachine))
                    {
                        SetStateMachine_private(rootStateMachine);
                    }
                    if (ForceUpdateOnContextChange)
                    {
                        Update_private(0.0f);
                    }

                    // the root context has changed so all our configuration is lost
                    dictionaryIsDirty = true;
                    animationFilterIsDirty = true;
                }
                else
                {
                    ResetRootContext_private();
                }
            }
        }

        /// <summary>
        /// Activation rebuilds the context from the stored settings, so properties assigned while
        /// inactive take effect here.
        /// </summary>
        public override void OnActivate()
        {
            UpdateRootContext();
        }

        /// <summary>
        /// Deactivation drops the native context. The stored settings stay, so OnActivate can
        /// rebuild the context from them.
        /// </summary>
        public override void OnDeactivate()
        {
            ResetRootContext_private();
        }

        /// <summary>
        /// Reapplies flagged dictionaries and ignored targets before advancing the animation, so a
        /// change made this frame is already in effect for this update. Each flag is cleared only
        /// after its update has run.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            if (dictionaryIsDirty)
            {
                UpdateDictionary();
                dictionaryIsDirty = false;
            }
            if (animationFilterIsDirty)
            {
                UpdateAnimationFilter();
                animationFilterIsDirty = false;
            }

            // DeltaTime.Milliseconds is the whole span in milliseconds, so a delta of 1.25 s
            // passes 1250 and sub-millisecond parts are kept.
            Update_private(World.DeltaTime.Milliseconds);
        }


        /// <summary>
        /// Handles the application-wide data change event. Reload is called only when the native
        /// side cannot watch the database file itself.
        /// </summary>
        void Game_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
            // if the database watcher is supported we got a notification already
            if (!IsDatabaseWatcherSupported())
            {
                // if the database file has been changed -> reload animations
                if (databasePath != null && databasePath.Contains(e.FilePath))
                {
                    // The match is a substring test on the stored path. A change to "hero.bdae"
                    // reloads a component whose path is "anims/hero.bdae", and an empty FilePath
                    // matches any non-null path.
                    Reload(databasePath);
                }
            }
        }
        #endregion


        #region Dictionaries

        /// <summary>
        /// Source of the Dictionaries choices, mapping each dictionary name from
        /// AnimationPackageDictionaries to itself. A duplicate name makes ToDictionary throw.
        /// </summary>
        private Dictionary<string, string> DictionariesDatabase
        {
            get
            {
                return AnimationPackageDictionaries.ToDictionary(t => t, t => t);
            }
        }

        /// <summary>
        /// The setter keeps the list reference as given and flags it for UpdateDictionary on the
        /// next OnUpdate. Adding to or removing from the same list later sets no flag, so such
        /// changes reach the native side only when this setter runs again or the root context is
        /// rebuilt.
        /// </summary>
        [Choice("DictionariesDatabase")]
        public List<string> Dictionaries
        {
            get
            {
                return dictionaries;
            }

            set
            {
                dictionaries = value;
                dictionaryIsDirty = true;
            }
        }

        /// <summary>
        /// Restores the original clips first, so overrides from an earlier call do not carry over.
        /// It then applies each named dictionary in list order, skipping null entries. Clips are
        /// resolved at the end, even when the list is null or empty.
        /// </summary>
        private void UpdateDictionary()
        {
            RestoreClips_private();

            if (dictionaries != null)
            {
                foreach (var dictName in dictionaries)
                {
                    if (dictName == null)
                    {
                        continue;
                    }

                    OverrideClips_private(dictName);
                }
            }

            ResolveDictionaryClips_private();
        }
        #endregion


        #region Animation Filtering

        /// <summary>
        /// Works like Dictionaries: the setter stores the reference and flags UpdateAnimationFilter
        /// for the next OnUpdate, and changes made inside the list later are not detected.
        /// </summary>
        public List<string> IgnoredTargets
        {
            get
            {
                return ignoredTargets;
            }

            set
            {
                ignoredTargets = value;
                animationFilterIsDirty = true;
            }
        }

        /// <summary>
        /// Clears the native filter, then ignores each listed target. Null and empty names are
        /// skipped, so a null list leaves no target ignored.
        /// </summary>
        private void UpdateAnimationFilter()
        {
            ResetAnimationFilter_private();

            if (ignoredTargets != null)
            {
                foreach (var ignoredTarget in ignoredTargets)
                {
                    if (string.IsNullOrEmpty(ignoredTarget))
                    {
                        continue;
                    }

                    // The native call receives the name with "-node" appended, so an entry "Spine"
                    // is sent as "Spine-node".
                    IgnoreTarget_private(ignoredTarget + "-node");
                }
            }
        }
        #endregion


        #region Utilities
        /// <summary>
        /// Opens the graph editor on the database, resolving the stored path to an absolute one. If
        /// no path is set, it passes an empty string.
        /// </summary>
        [Verb("Edit Graphs")]
        public void EditGraphs()
        {
            OpenGlitchAGE(databasePath != null ? GameApplication.GetAbsolutePath(databasePath) : string.Empty);
        }
        #endregion


        #region Native Methods and Properties

        /// <summary>
        /// Creates the native animator and hands the returned handle to InitSelf. Every wrapper
        /// below reads this handle through INativeReference.Self, so they are only usable after
        /// this has run.
        /// </summary>
        protected override void ConstructNative()
        {
            InitSelf(AnimatorComponent_Construct(), true);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static private extern IntPtr AnimatorComponent_Construct();

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static private extern void AnimatorComponent_CreateRootContext_private(IntPtr self, string databasePath, IntPtr gameObject, string actor, string animPackRef);

        /// <summary>
        /// Low-level context creation used by UpdateRootContext. It builds the context and does
        /// nothing else, so a caller that uses it directly must still set the animation system,
        /// state machine and dirty flags.
        /// </summary>
        protected void CreateRootContext_private(string databasePath, IntPtr gameObject, string actor, string animPackRef)
        {
            AnimatorComponent_CreateRootContext_private(((INativeReference)this).Self, databasePath, gameObject, actor, animPackRef);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static private extern void AnimatorComponent_ResetRootContext_private(IntPtr self);

        protected void ResetRootContext_private()
        {
            AnimatorComponent_ResetRootContext_private(((INativeReference)this).Self);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static private extern void AnimatorComponent_SetStateMachine_private(IntPtr self, string stateMachine);

        protected void SetStateMachine_private(string stateMachine)
        {
            AnimatorComponent_SetStateMachine_private(((INativeReference)this).Self, stateMachine);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_RaiseEvent(IntPtr self, string eventName);

        /// <summary>
        /// Sends a named event to the native animator's current context.
        /// </summary>
        public void RaiseEvent(string eventName)
        {
            AnimatorComponent_RaiseEvent(((INativeReference)this).Self, eventName);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern int AnimatorComponent_GetVariableIndex(IntPtr self, string variableName);

        /// <summary>
        /// Returns the index that the Set*Value and Get*Value methods expect for a variable name.
        /// Looking up the index once and reusing it saves a name lookup on every access.
        /// </summary>
        public int GetVariableIndex(string variableName)
        {
            return AnimatorComponent_GetVariableIndex(((INativeReference)this).Self, variableName);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetBoolValue(IntPtr self, int idx, [MarshalAs(UnmanagedType.U1)] bool value);

        public void SetBoolValue(int idx, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            AnimatorComponent_SetBoolValue(((INativeReference)this).Self, idx, value);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetIntValue(IntPtr self, int idx, int value);

        public void SetIntValue(int idx, int value)
        {
            AnimatorComponent_SetIntValue(((INativeReference)this).Self, idx, value);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetUIntValue(IntPtr self, int idx, uint value);

        public void SetUIntValue(int idx, uint value)
        {
            AnimatorComponent_SetUIntValue(((INativeReference)this).Self, idx, value);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetFloatValue(IntPtr self, int idx, float value);

        public void SetFloatValue(int idx, float value)
        {
            AnimatorComponent_SetFloatValue(((INativeReference)this).Self, idx, value);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetVector2Value(IntPtr self, int idx, IntPtr value);

        /// <summary>
        /// Passes the address of the by-value parameter, which sits on this method's stack. The
        /// native side can read it only during the call, and the Vector2 layout must match what the
        /// native code expects. The Vector3, Quaternion and Color setters work the same way.
        /// </summary>
        public unsafe void SetVector2Value(int idx, Vector2 value)
        {
            AnimatorComponent_SetVector2Value(((INativeReference)this).Self, idx, new IntPtr(&value));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetVector3Value(IntPtr self, int idx, IntPtr value);

        public unsafe void SetVector3Value(int idx, Vector3 value)
        {
            AnimatorComponent_SetVector3Value(((INativeReference)this).Self, idx, new IntPtr(&value));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetQuaternionValue(IntPtr self, int idx, IntPtr value);

        public unsafe void SetQuaternionValue(int idx, Quaternion value)
        {
            AnimatorComponent_SetQuaternionValue(((INativeReference)this).Self, idx, new IntPtr(&value));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetColorValue(IntPtr self, int idx, IntPtr value);

        public unsafe void SetColorValue(int idx, Color value)
        {
            AnimatorComponent_SetColorValue(((INativeReference)this).Self, idx, new IntPtr(&value));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetStringValue(IntPtr self, int idx, string value);

        public void SetStringValue(int idx, string value)
        {
            AnimatorComponent_SetStringValue(((INativeReference)this).Self, idx, value);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool AnimatorComponent_GetBoolValue(IntPtr self, int idx);

        public bool GetBoolValue(int idx)
        {
            return AnimatorComponent_GetBoolValue(((INativeReference)this).Self, idx);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern int AnimatorComponent_GetIntValue(IntPtr self, int idx);

        public int GetIntValue(int idx)
        {
            return AnimatorComponent_GetIntValue(((INativeReference)this).Self, idx);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern uint AnimatorComponent_GetUIntValue(IntPtr self, int idx);

        public uint GetUIntValue(int idx)
        {
            return AnimatorComponent_GetUIntValue(((INativeReference)this).Self, idx);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern float AnimatorComponent_GetFloatValue(IntPtr self, int idx);

        public float GetFloatValue(int idx)
        {
            return AnimatorComponent_GetFloatValue(((INativeReference)this).Self, idx);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_GetVector2Value(IntPtr self, int idx, IntPtr ret);

        /// <summary>
        /// The native call writes the value through a pointer into a local struct, which is then
        /// returned by value. The other struct getters below follow the same pattern.
        /// </summary>
        public unsafe Vector2 GetVector2Value(int idx)
        {
            Vector2 result = new Vector2();
            AnimatorComponent_GetVector2Value(((INativeReference)this).Self, idx, new IntPtr(&result));
            return result;
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_GetVector3Value(IntPtr self, int idx, IntPtr ret);

        public unsafe Vector3 GetVector3Value(int idx)
        {
            Vector3 result = new Vector3();
            AnimatorComponent_GetVector3Value(((INativeReference)this).Self, idx, new IntPtr(&result));
            return result;
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_GetQuaternionValue(IntPtr self, int idx, IntPtr ret);

        public unsafe Quaternion GetQuaternionValue(int idx)
        {
            Quaternion result = new Quaternion();
            AnimatorComponent_GetQuaternionValue(((INativeReference)this).Self, idx, new IntPtr(&result));
            return result;
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_GetColorValue(IntPtr self, int idx, IntPtr ret);

        public unsafe Color GetColorValue(int idx)
        {
            Color result = new Color();
            AnimatorComponent_GetColorValue(((INativeReference)this).Self, idx, new IntPtr(&result));
            return result;
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetStringValue(IntPtr self, int idx);

        /// <summary>
        /// Converts the returned pointer as an ANSI string. Unlike ConvertToString, no native
        /// buffer is released here.
        /// </summary>
        public string GetStringValue(int idx)
        {
            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(AnimatorComponent_GetStringValue(((INativeReference)this).Self, idx));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_Reload(IntPtr self, string databasePath);

        /// <summary>
        /// Reloads the given database in the native animator. Game_DataChanged calls it with the
        /// stored path when the native side cannot watch the file.
        /// </summary>
        public void Reload(string databasePath)
        {
            AnimatorComponent_Reload(((INativeReference)this).Self, databasePath);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_RestoreClips_private(IntPtr self);

        /// <summary>
        /// First step of UpdateDictionary: returns clips to their state before any dictionary
        /// overrides.
        /// </summary>
        protected void RestoreClips_private()
        {
            AnimatorComponent_RestoreClips_private(((INativeReference)this).Self);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_OverrideClips_private(IntPtr self, string dictionaryName);

        /// <summary>
        /// Applies one dictionary's clip overrides. UpdateDictionary calls it once per non-null
        /// name, after RestoreClips_private and before ResolveDictionaryClips_private.
        /// </summary>
        protected void OverrideClips_private(string dictionaryName)
        {
            AnimatorComponent_OverrideClips_private(((INativeReference)this).Self, dictionaryName);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_ResolveDictionaryClips_private(IntPtr self);

        /// <summary>
        /// Last step of UpdateDictionary, run after all overrides have been applied.
        /// </summary>
        protected void ResolveDictionaryClips_private()
        {
            AnimatorComponent_ResolveDictionaryClips_private(((INativeReference)this).Self);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_IgnoreTarget_private(IntPtr self, string name);

        /// <summary>
        /// Adds one target to the native filter. UpdateAnimationFilter has already appended the
        /// "-node" suffix to the name.
        /// </summary>
        protected void IgnoreTarget_private(string name)
        {
            AnimatorComponent_IgnoreTarget_private(((INativeReference)this).Self, name);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_ResetAnimationFilter_private(IntPtr self);

        /// <summary>
        /// Clears every ignored target, so UpdateAnimationFilter can rebuild the filter from the
        /// current list.
        /// </summary>
        protected void ResetAnimationFilter_private()
        {
            AnimatorComponent_ResetAnimationFilter_private(((INativeReference)this).Self);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetAnimSystem_private(IntPtr self, IntPtr animSystem);

        /// <summary>
        /// Write-only handle to the animation system. The DatabasePath setter and UpdateRootContext
        /// set it from World.GetAnimSystemHandle before loading a database or creating a context.
        /// </summary>
        protected IntPtr AnimSystem_private
        {
            set
            {
                AnimatorComponent_SetAnimSystem_private(((INativeReference)this).Self, value);
            }
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_Update_private(IntPtr self, float dtMs);

        /// <summary>
        /// Advances the native animator by the given time, named in milliseconds. OnUpdate calls it
        /// every frame, and UpdateRootContext calls it with zero to evaluate a fresh context
        /// without moving time forward.
        /// </summary>
        protected void Update_private(float dtMs)
        {
            AnimatorComponent_Update_private(((INativeReference)this).Self, dtMs);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_LoadDatabase_private(IntPtr self, string databasePath);

        /// <summary>
        /// Loads the database file into the native animator. The DatabasePath setter calls it after
        /// the existence check and before rebuilding the context.
        /// </summary>
        protected void LoadDatabase_private(string databasePath)
        {
            AnimatorComponent_LoadDatabase_private(((INativeReference)this).Self, databasePath);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern uint AnimatorComponent_GetCharacterCount(IntPtr self, string databasePath);

        /// <summary>
        /// The count and name queries take the path as an argument. CharacterNames passes the
        /// stored databasePath.
        /// </summary>
        public uint GetCharacterCount(string databasePath)
        {
            return AnimatorComponent_GetCharacterCount(((INativeReference)this).Self, databasePath);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetCharacterName(IntPtr self, string databasePath, uint index);

        /// <summary>
        /// Returns the name at the given index, converted as an ANSI string; the pointer is not
        /// freed here. Callers loop from zero up to the count returned by GetCharacterCount.
        /// </summary>
        public string GetCharacterName(string databasePath, uint index)
        {
            return Marshal.PtrToStringAnsi(AnimatorComponent_GetCharacterName(((INativeReference)this).Self, databasePath, index));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern uint AnimatorComponent_GetAnimationPackageCount(IntPtr self);

        /// <summary>
        /// Count used by AnimationPackageNames to bound its index loop over
        /// GetAnimationPackageName.
        /// </summary>
        public uint GetAnimationPackageCount()
        {
            return AnimatorComponent_GetAnimationPackageCount(((INativeReference)this).Self);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetAnimationPackageName(IntPtr self, uint index);

        public string GetAnimationPackageName(uint index)
        {
            return Marshal.PtrToStringAnsi(AnimatorComponent_GetAnimationPackageName(((INativeReference)this).Self, index));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern uint AnimatorComponent_GetAnimationStateMachineCount(IntPtr self);

        /// <summary>
        /// Count used by AnimationStateMachineNames. Its names can repeat, which is why that
        /// property applies Distinct.
        /// </summary>
        public uint GetAnimationStateMachineCount()
        {
            return AnimatorComponent_GetAnimationStateMachineCount(((INativeReference)this).Self);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetAnimationStateMachineName(IntPtr self, uint index);

        public string GetAnimationStateMachineName(uint index)
        {
            return Marshal.PtrToStringAnsi(AnimatorComponent_GetAnimationStateMachineName(((INativeReference)this).Self, index));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern uint AnimatorComponent_GetAnimationDictionaryCount(IntPtr self);

        /// <summary>
        /// Count used by AnimationPackageDictionaries to bound its loop over
        /// GetAnimationDictionaryName.
        /// </summary>
        public uint GetAnimationDictionaryCount()
        {
            return AnimatorComponent_GetAnimationDictionaryCount(((INativeReference)this).Self);
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetAnimationDictionaryName(IntPtr self, uint index);

        public string GetAnimationDictionaryName(uint index)
        {
            return Marshal.PtrToStringAnsi(AnimatorComponent_GetAnimationDictionaryName(((INativeReference)this).Self, index));
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern float AnimatorComponent_GetGlobalTimeScale_private(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_SetGlobalTimeScale_private(IntPtr self, float newTimeScale);

        /// <summary>
        /// Backing accessors for the public GlobalTimeScale property. Both go directly to the
        /// native side.
        /// </summary>
        protected float GlobalTimeScale_private
        {
            get { return AnimatorComponent_GetGlobalTimeScale_private(((INativeReference)this).Self); }
            set { AnimatorComponent_SetGlobalTimeScale_private(((INativeReference)this).Self, value); }
        }

        /// <summary>
        /// Each read returns a new native string. The public CurrentStates property frees it after
        /// copying; a caller reading this property directly must release it with
        /// MoreMarshal.DestroyNativeString.
        /// </summary>
        protected IntPtr CurrentStates_private
        {
            get
            {
                return AnimatorComponent_GetCurrentStates_private(((INativeReference)this).Self);
            }
        }

        /// <summary>
        /// Like CurrentStates_private, each of these getters returns a new native string. Its
        /// public counterpart passes the string through ConvertToString, which copies and then
        /// frees it.
        /// </summary>
        [TemplateIgnore(true)]
        protected IntPtr AnimationVariables_private
        {
            get
            {
                return AnimatorComponent_GetAnimationVariables_private(((INativeReference)this).Self);
            }
        }

        [TemplateIgnore(true)]
        protected IntPtr AnimationTrackWeightTables_private
        {
            get
            {
                return AnimatorComponent_GetAnimationTrackWeightTables_private(((INativeReference)this).Self);
            }
        }

        [TemplateIgnore(true)]
        protected IntPtr AnimationEvents_private
        {
            get
            {
                return AnimatorComponent_GetAnimationEvents_private(((INativeReference)this).Self);
            }
        }

        [TemplateIgnore(true)]
        protected IntPtr CurrentClips_private
        {
            get
            {
                return AnimatorComponent_GetCurrentClips_private(((INativeReference)this).Self);
            }
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetCurrentStates_private(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetAnimationVariables_private(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetAnimationTrackWeightTables_private(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetAnimationEvents_private(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr AnimatorComponent_GetCurrentClips_private(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool AnimatorComponent_IsDatabaseWatcherSupported();

        /// <summary>
        /// Static because it concerns the native runtime, not one animator. Game_DataChanged checks
        /// it to avoid reloading a database that the native watcher already handles.
        /// </summary>
        public static bool IsDatabaseWatcherSupported()
        {
            return AnimatorComponent_IsDatabaseWatcherSupported();
        }

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        static extern void AnimatorComponent_OpenGlitchAGE(string databasePath);

        /// <summary>
        /// Static wrapper that EditGraphs calls with the resolved database path, or with an empty
        /// string when no path is set.
        /// </summary>
        public static void OpenGlitchAGE(string databasePath)
        {
            AnimatorComponent_OpenGlitchAGE(databasePath);
        }
        #endregion
    }
}
