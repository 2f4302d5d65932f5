// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.MovieClip: a Sprite with a timeline.
// No art is loaded (SWF files are blank placeholders): the timeline has the frames and labels that
// code gives it, and a clip's children are created from the public DisplayObject fields that its
// class declares, each named after its field. A clip whose class declares no such field but keeps a
// text field in a property that it sets (a text clip, which takes the field from its art) holds the
// one blank Textfield of its art, named "tf"; a generated view clip (007's SwfInterface namespaces)
// that declares neither holds its art as one blank Shape.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class MovieClip : Sprite
	{
		[ThreadStatic]
		static HashSet<Type> typesBeingBuilt;

		readonly Dictionary<int, FrameScript> frameScripts = new Dictionary<int, FrameScript>();
		readonly List<string> labels = new List<string>();
		int totalFrames = 1;

		public MovieClip()
		{
			CreateChildrenFromFields();
			// Playing clips need the stage to advance them.
			NeedsAdvance = true;
		}

		/// <summary>Frame count; at least 1.</summary>
		public int TotalFrames
		{
			get { return totalFrames; }
			set { totalFrames = System.Math.Max(1, value); }
		}

		/// <summary>0-based index of the frame shown.</summary>
		public int CurrentFrame { get; private set; }

		public bool IsPlaying { get; private set; } = true;

		public string CurrentLabel { get { return CurrentFrame < labels.Count ? labels[CurrentFrame] : null; } }

		/// <summary>Names a frame; adds frames as needed.</summary>
		public void SetFrameLabel(int frame, string label)
		{
			while (labels.Count <= frame)
				labels.Add(null);
			labels[frame] = label;
			TotalFrames = System.Math.Max(TotalFrames, frame + 1);
		}

		/// <summary>The frame named label (case-insensitive), or -1.</summary>
		public int GetFrameIndex(string label)
		{
			return labels.FindIndex(l => l != null && string.Equals(l, label, StringComparison.OrdinalIgnoreCase));
		}

		public void AddFrameScript(int frame, FrameScript script)
		{
			if (frame < 0)
				return;
			if (frameScripts.ContainsKey(frame))
				frameScripts[frame] += script;
			else
				frameScripts[frame] = script;
		}

		public void AddFrameScript(string label, FrameScript script)
		{
			AddFrameScript(GetFrameIndex(label), script);
		}

		public void RemoveFrameScript(int frame)
		{
			frameScripts.Remove(frame);
		}

		public void Play() { IsPlaying = true; }

		public void Stop() { IsPlaying = false; }

		public void GotoAndPlay(int frame) { GotoFrame(frame); IsPlaying = true; }

		public void GotoAndStop(int frame) { GotoFrame(frame); IsPlaying = false; }

		public void GotoAndPlay(string label) { GotoAndPlay(GetFrameIndex(label)); }

		public void GotoAndStop(string label) { GotoAndStop(GetFrameIndex(label)); }

		public void NextFrame() { GotoAndStop(CurrentFrame + 1); }

		void GotoFrame(int frame)
		{
			if (frame < 0 || frame >= TotalFrames)
				return;
			CurrentFrame = frame;
			RunFrameScript();
		}

		void RunFrameScript()
		{
			FrameScript script;
			if (frameScripts.TryGetValue(CurrentFrame, out script))
				script(this);
		}

		/// <summary>A playing clip moves one frame a call, wrapping to the first, and runs that frame's script.</summary>
		public override void Advance(ref TimeSpan dt)
		{
			base.Advance(ref dt);
			if (IsPlaying)
			{
				CurrentFrame = (CurrentFrame + 1) % TotalFrames;
				RunFrameScript();
			}
		}

		void CreateChildrenFromFields()
		{
			Type type = GetType();
			if (typesBeingBuilt == null)
				typesBeingBuilt = new HashSet<Type>();
			// A class holding a field of a class being built above it would never end.
			if (!typesBeingBuilt.Add(type))
				return;
			try
			{
				bool childFields = false;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					Type fieldType = field.FieldType;
					childFields |= typeof(DisplayObject).IsAssignableFrom(fieldType);
					if (!typeof(DisplayObject).IsAssignableFrom(fieldType) || fieldType.IsAbstract || typesBeingBuilt.Contains(fieldType)
						|| field.IsInitOnly || field.GetValue(this) != null || fieldType.GetConstructor(Type.EmptyTypes) == null)
						continue;
					DisplayObject child = (DisplayObject)Activator.CreateInstance(fieldType);
					child.Name = field.Name;
					field.SetValue(this, child);
					AddChild(child);
				}
				// A base class's private setter shows only on the class that declares it.
				for (Type t = type; !childFields && t != typeof(MovieClip); t = t.BaseType)
				{
					if (Array.Exists(t.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
						p => typeof(Text.Textfield).IsAssignableFrom(p.PropertyType) && p.SetMethod != null))
					{
						AddChild(new Text.Textfield { Name = "tf" });
						childFields = true;
					}
				}
				if (!childFields && (type.Namespace ?? "").StartsWith("SwfInterface"))
					AddChild(new Shape());
			}
			finally
			{
				typesBeingBuilt.Remove(type);
			}
		}
	}
}
