/*
 * Binds bdae animation files to the owning object through the native binder and keeps the managed
 * state around it. Creation is deferred in stages. OnCreate posts Load to World.Context, Load
 * binds the non-blank files and posts Initialize, and Initialize marks the component created,
 * pushes the current settings back to native, then runs the queued OnInitialize handlers once.
 * Setters called before creation queue their work on OnInitialize instead of touching native.
 */
using System;
using System.ComponentModel;
using Ixtarex.Engine.Math;
using Ixtarex.Util;
using Ixtarex.Templates;
using glitch.collada;
using Math = Ixtarex.Engine.Math.Math;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[Component("Animation/Runtime Animation Binder", false)]
	public partial class RuntimeAnimationBinderComponent : BaseAnimatorComponent, IAnimator, ICinematicPlayable, IFastAccess
	{
		/// <summary>
		/// The fixed seed of 1 means RandomizeTimeOffset gives the same offsets, in the same order,
		/// on every run.
		/// </summary>
		private static Random random = new Random(1);
		private List<string> filenames = new List<string>();
		private Dictionary<string, int> currentClip_Values = new Dictionary<string, int>();
		private bool isCreated = false;
		private bool loop = false;
		private event EventHandler<EventArgs> OnInitialize;
		
		private string Filename {
			get {
				if(Filenames.Count != 1) return null;
				return Filenames[0];
			}
		}
		
		[FileName("Bdae animation", "*.bdae")]
		public List<string> Filenames {
			get {
				return filenames;
			}
			set {
				filenames = value;
				if(isCreated)
					Load();
			}
		}
		
		public bool RandomizeTimeOffset { get; set; }
		
		[Choice("CurrentClip_Values")]
		[AnimationClip]
		public int CurrentClip {
			get {
				return CurrentClip_private;
			}
			set {
				if(!isCreated)
				{
					// This assignment is queued until Initialize runs. If no file ever binds,
					// Initialize is never posted and the handler never runs.
					OnInitialize += (object sender, EventArgs args) => {
						CurrentClip_private = value;
					};
					return;
				}
				CurrentClip_private = value;
			}
		}
	
		[TemplateIgnore(true)]
		[Browsable(false)]
		public Dictionary<string, int> CurrentClip_Values {
			get {
				// The dictionary is rebuilt from native on each read. Dictionary.Add throws if two
				// clips share a name.
				currentClip_Values.Clear();
				for (int i=0; i<ClipCount; i++)
				{
					currentClip_Values.Add(GetClipName(i), i);
				}
				return currentClip_Values;
			}
		}
	
		[TemplateIgnore(true)]
		public string CurrentClipName {
			get {
				return GetClipName(CurrentClip_private);
			}
			set {
				if(!isCreated)
				{
					OnInitialize += (object sender, EventArgs args) => {
						CurrentClipName = value;
					};
					return;
				}
				int idx = GetClipIndex(value);
				if(0 <= idx && idx < ClipCount)
				{
					CurrentClip_private = idx;
				}
				else
				{
					// An unknown name reports clipEnd with 0 instead of changing the clip.
					DispatchEventCallbackDelegate?.Invoke(GetUid(), "clipEnd", 0);
				}
			}
		}
		
		public bool Loop {
			get {
				return loop;
			}
			set {
				loop = value;
				Loop_private = value;
			}
		}
		
		protected override void OnCreate()
		{
			base.OnCreate();
			World.Context.Post (x => {
				Load();
				isCreated = true;
			}, null);
		}
		
		public override void OnStart()
		{
			base.OnStart ();
			if(RandomizeTimeOffset)
			{
				// For example, a NextDouble of 0.25 with a CurrentClipLength of 2000 sets Time to
				// 500.
				Time = (float)random.NextDouble() * CurrentClipLength;
			}
			if(!Active)
			{
				OnDeactivate();
			}
		}
		
		public override void OnActivate ()
		{
			Activate_private();
		}
		
		public override void OnDeactivate ()
		{
			Deactivate_private();
		}
		
		public override void OnUpdate ()
		{
			UpdateBlending(World.DeltaTime.Milliseconds);
		}
		
		public void AddAnimation(string bdaeFile)
		{
			if(!filenames.Contains (bdaeFile))
			{
				filenames.Add(bdaeFile);
				if(isCreated)
					Load();
				else
				{
					OnInitialize += (object sender, EventArgs args) => {
						Load();
					};
				}
			}
		}
		
		public void RemoveAnimation(string bdaeFile)
		{
			if(filenames.Contains (bdaeFile))
			{
				filenames.Remove(bdaeFile);
				if(isCreated)
					Load();
				else
				{
					OnInitialize += (object sender, EventArgs args) => {
						Load();
					};
				}
			}
		}
		
		private void Load()
		{
			if(!Destroyed)
			{
				// Blank and whitespace-only names are dropped first. If none are left, binding
				// still runs but Initialize is skipped.
				var bdaeToBind = Filenames.Where(fn => !string.IsNullOrWhiteSpace(fn)).ToList();
				
				BindAnimationToNode(bdaeToBind);
				if(bdaeToBind.Count > 0)
				{
					Initialize();
				}
			}
		}
		
		private void Initialize()
		{
			World.Context.Post(x => {
				if(!Destroyed)
				{
					isCreated = true;
					CurrentClip = CurrentClip_private;
					// Each self-assignment sends the current value through its setter again. For
					// Loop, this rewrites native from the managed copy in loop.
					TimeMS = TimeMS;
					Time = Time;
					Loop = Loop;
					TimeScale = TimeScale;
					
					if(OnInitialize != null)
					{
						OnInitialize(this, null);
						// The event is cleared so that queued handlers run only once.
						OnInitialize = null;
					}
				}
			}, null);
		}
		
		public bool UseBaseFileName {
			get {
				return useBaseFileName;
			}
			set {
				if(useBaseFileName != value)
				{
					useBaseFileName = value;
				}
			}
		}
		
		public bool IsDirty { get { return true; } }
		private bool useBaseFileName = false;
		
		private void BindAnimationToNode(List<string> fileNames)
		{
			string[] fs = fileNames != null ? fileNames.ToArray() : new string[0];
			
			BindAnimationToNode_private(((INativeReference)GameObject).Self, fs, (uint)fileNames.Count);
		}
		
		void ICinematicPlayable.BeginPlay()
		{
			TimeScale = 0;
		}
		
		void ICinematicPlayable.Play(float absoluteTime, float relativeTime)
		{
			// A culler is added at most once while animCullerComp is held, and only when culling
			// is enabled.
			if (animCullerComp == null && AnimationCullerComponent.AnimationCullerEnabled)
				animCullerComp = GameObject.AddComponent<AnimationCullerComponent>();
			
			// This converts seconds to milliseconds: a relativeTime of 1.5 gives 1500.
			TimeMS = relativeTime * 1000;
		}
		
		void ICinematicPlayable.EndPlay()
		{
			if (animCullerComp != null)
            {
                GameObject.RemoveComponent(animCullerComp);
                animCullerComp = null;
            }
		}
	}

}
