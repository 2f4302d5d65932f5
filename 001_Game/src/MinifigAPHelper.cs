using System;
using Common;
using Game.Components.UI;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Provides access into all the logic and components attached to an Action Platformer character's action point reticle.
	/// </summary>
	public class MinifigAPHelper
	{
		/// <summary>
		/// Gets action point targeted reticle component.
		/// </summary>
		public SpriteComponent TargetReticle { get; private set; }

		/// <summary>
		/// Gets action point selected reticle component.
		/// </summary>
		public SpriteComponent SelectedReticle { get; private set; }

		/// <summary>
		/// Gets taunt reticle component.
		/// </summary>
		public SpriteComponent TauntingReticle { get; private set; }

		/// <summary>
		/// Gets or sets the type of action point selected reticle to generate.
		/// </summary>
		/// <value>The type of the selected reticle.</value>
		public APReticleType SelectedReticleType
		{
			get { return mSelectedReticleType; }
			set
			{
				if (mSelectedReticleType != value)
				{
					mSelectedReticleType = value;

					// Drop the old reticle before generating the new one so only one selected
					// reticle stays on the character.
					APReticle.RemoveReticle(SelectedReticle);
					// Needs Init to have run first, since Controller supplies the parent object;
					// setting this earlier has nothing to attach to.
					SelectedReticle = APReticle.GenerateGroundReticle(Controller.GameObject, mSelectedReticleType, new Vector2(0.5f, 0.5f));
					// A fresh reticle takes the current Selected state so swapping its type never
					// shows or hides it by itself.
					SelectedReticle.GameObject.Enabled = Selected;
					SelectedReticle.GameObject.RenderLayers = "1";
				}
			}
		}
		private APReticleType mSelectedReticleType = APReticleType.BlueBase;

		/// <summary>
		/// Gets or sets the type of action point targeted reticle to generate.
		/// </summary>
		/// <value>The type of the targeted reticle.</value>
		public APReticleType TargetedReticleType
		{
			get { return mTargetReticleType; }
			set
			{
				if (mTargetReticleType != value)
				{
					mTargetReticleType = value;

					// Same swap as the selected reticle: remove the old one, generate the new
					// type, then copy the Targeted state onto it.
					APReticle.RemoveReticle(TargetReticle);
					TargetReticle = APReticle.GenerateGroundReticle(Controller.GameObject, mTargetReticleType, new Vector2(0.5f, 0.5f));
					TargetReticle.GameObject.Enabled = Targeted;
					TargetReticle.GameObject.RenderLayers = "1";
				}
			}
		}
		private APReticleType mTargetReticleType = APReticleType.RedBase;

		readonly APReticleType mTauntReticleType = APReticleType.TauntBase;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Game.MinifigAPHelper"/> is targeted by the caller.
		/// </summary>
		/// <value><c>true</c> if targeted; otherwise, <c>false</c>.</value>
		public bool Targeted
		{
			get { return mTargeted; }
			set
			{
				if (mTargeted != value)
				{
					mTargeted = value;
					RefreshReticles();
				}
			}
		}
		private bool mTargeted = false;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Game.MinifigAPHelper"/> is selected.
		/// </summary>
		/// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
		public bool Selected
		{
			get { return mSelected; }
			set
			{
				if (mSelected != value)
				{
					mSelected = value;
					RefreshReticles();
				}
			}
		}
		private bool mSelected = false;

		/// <summary>
		/// Gets the controller.
		/// </summary>
		/// <value>The controller.</value>
		MinifigAPControllerFrontEnd Controller { get; set; }

		/// <summary>
		/// Init the specified controller.
		/// </summary>
		/// <param name="controller">The target character's action platformer controller</param>
		public void Init(MinifigAPControllerFrontEnd controller)
		{
			// Every reticle is parented to the controller's object, so a null controller cannot be
			// worked around further down.
			LogUtils.Assert(controller != null, "MinifigAPController is null.");

			Controller = controller;

			TargetReticle = APReticle.GenerateGroundReticle(Controller.GameObject, mTargetReticleType, new Vector2(0.5f, 0.5f));
			TargetReticle.GameObject.RenderLayers = "1";

			SelectedReticle = APReticle.GenerateGroundReticle(Controller.GameObject, mSelectedReticleType, new Vector2(0.5f, 0.5f));
			SelectedReticle.GameObject.RenderLayers = "1";

			TauntingReticle = APReticle.GenerateGroundReticle(Controller.GameObject, mTauntReticleType, new Vector2(0.5f, 0.5f));
			TauntingReticle.GameObject.RenderLayers = "1";

			// Brings the new reticles in line with the current Targeted, Selected and taunt state.
			RefreshReticles();
		}

		/// <summary>
		/// Clear this instance.
		/// </summary>
		public void Clear()
		{
			// The taunt reticle is not removed here, so it stays on the object after Clear.
			Controller.GameObject.RemoveComponent(SelectedReticle);
			Controller.GameObject.RemoveComponent(TargetReticle);

			// With Controller null, RefreshReticles skips the taunt check and the type setters can
			// no longer generate reticles.
			Controller = null;
		}

		/// <summary>
		/// Refreshs the reticles.
		/// </summary>
		public void RefreshReticles()
		{
			// A reticle whose object reports the path "unrooted" is not touched, so a removed
			// reticle is never re-enabled.
			if (TargetReticle != null && TargetReticle.GameObject.Path != "unrooted")
			{
				TargetReticle.GameObject.Enabled = Targeted;
			}

			if (SelectedReticle != null && SelectedReticle.GameObject.Path != "unrooted")
			{
				SelectedReticle.GameObject.Enabled = Selected;
			}

			// Taunt visibility comes from the live status effects, not a stored flag, so it only
			// changes when this method runs.
			if (TauntingReticle != null && Controller != null && TauntingReticle.GameObject.Path != "unrooted")
			{
				var statusEffectManager = Controller.EffectsManager;
				TauntingReticle.GameObject.Enabled = statusEffectManager.HasStatusEffect(StatusEffectType.Taunt);
			}
		}
	}
}
