/*
 * On post-start, creates the state named by StartingState and makes it the only state when none
 * exists or OverrideCurrentState is set. Scene states go through a GSTransition so their loading
 * tasks run. The setter then destroys its own object.
 */
using System;

namespace Game
{
	/// <summary>
	/// Stub component for setting the game state on Component.Start().
	/// </summary>
	[Ixtarex.Engine.Component(
		"Game State/", false)]
	public sealed class GameStateSetter : GameComponent
	{
		[System.ComponentModel.Description("Sets the current state to this value if one doesn't already exist.")]
		public string StartingState { get; set; }

		[System.ComponentModel.Description("Forces the current state to be overridden with the new one.")]
		public bool OverrideCurrentState { get; set; }
		
		public override void OnPostStart()
		{
			base.OnPostStart();

			if (StartingState == null)
			{
				return;
			}

			Type type = null;
			try
			{
				// Type.GetType needs an assembly-qualified name unless the type is in the calling
				// assembly or the core library; a TypeLoadException is swallowed here.
				type = Type.GetType(StartingState);
			}
			catch (TypeLoadException)
			{ }

			var stateManager = GameStateManager.Instance;
			if ((stateManager.CurrentGameState == null) || OverrideCurrentState)
			{
				var newState = (GameState)Activator.CreateInstance(type);
				SceneGameState sceneState = newState as SceneGameState;
				if (sceneState != null)
				{
					// The transition is taken from the component on the state manager's own
					// object, so that object must carry a GSTransitionComponent.
					stateManager.SetCurrentState(GSTransition.Create(GameStateManager.Component.GameObject, sceneState));
				}
				else
				{
					stateManager.SetCurrentState(newState);
				}
			}

			// The object is destroyed whether or not a state was set, so the setter acts only
			// once.
			base.GameObject.Destroy();
		}
	}
}
