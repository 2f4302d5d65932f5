/*
 * Login screen state that draws Facebook and Skip buttons into the view of an intro controller
 * passed in at construction. Starting the state builds the buttons inside a private container clip
 * and attaches that clip to the controller's view. Stopping detaches it only if it is still
 * attached there. Skip pops this state and hands off to a transition into the town square, with
 * the transition's events routed to the intro controller. Every social login handler first turns
 * away age-restricted players, and the Facebook button is hidden for them.
 */
using Game.Components;

using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;

using Ixtarex.Engine.UI.Flash.Geom;

using Game.Components.UI;
using System;

using Game.Localization;

namespace Game
{
internal class GSLoginScreen : GameState
{
   
	/// <summary>
	/// Re-reads the controller's view on every access; `as` gives null if the view is not a
	/// MovieClip.
	/// </summary>
	MovieClip mExternalContainer {
		get{ return mExternalController.View as MovieClip; }
	}
	IntroController mExternalController;

	//Our container for displaying our components
	MovieClip mScreenComponents = new MovieClip();



	public GSLoginScreen(IntroController cont) :base()
	{
		mExternalController = cont;

	}
	protected override void OnStateStarted()
	{
		CSButton fbButton = createGrossButton(400, 300, "Facebook");
		mScreenComponents.AddChild(fbButton);
		fbButton.TouchTap += OnFacebookButton;
		// The button is hidden rather than left out, so OnFacebookButton repeats the age check
		// before logging in.
		fbButton.Visible = !PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted();

		CSButton skipButton = createGrossButton(600, 500, "Skip");
		mScreenComponents.AddChild(skipButton);
		skipButton.TouchTap += OnSkipButton;

		mExternalContainer.AddChild(mScreenComponents);


		base.OnStateStarted();
	}


	protected override void OnStateStopped()
	{
		// Removes the container only while it is still a child of the controller's view, so a
		// container already detached elsewhere is left alone.
		if (mScreenComponents.Parent == mExternalContainer)
		{
			mExternalContainer.RemoveChild(mScreenComponents);
		}

		base.OnStateStopped();
	}

	async void OnFacebookButton(object sender, TouchEventArgs touchEvent)
	{
		if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
		{
			Common.LogUtils.Error("Player age is restricted, we shouldn't allow SNS login!!!");
			return;
		}

		lannelia.SocialLibResponse res = await OizysManager.GetSystem<lannelia.SocialSystem>().LoginToSNSAsync(lannelia.SocialSystem.SNS.Facebook);

		if (res.Success)
		{
		}
    }
	void OnGCButton(object sender, TouchEventArgs touchEvent)
	{
		if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
		{
			Common.LogUtils.Error("Player age is restricted, we shouldn't allow SNS login!!!");
			return;
		}
		
	}
	void OnGoogleButton(object sender, TouchEventArgs touchEvent)
	{
		if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
		{
			Common.LogUtils.Error("Player age is restricted, we shouldn't allow SNS login!!!");
			return;
		}
	}

	void OnSkipButton(object sender, TouchEventArgs touchEvent)
	{
		GotoNextState();
	}

	void GotoNextState()
	{
		GameStateManager stateManager = GameStateManager.Instance;

		if (stateManager != null)
		{
			// Pops this state before setting the transition as current. The transition's load and
			// finish events call the intro controller's handlers.
			GameStateManager.Instance.PopState();

			GSTransition transition = GSTransition.Create(GameStateManager.Component.GameObject, new GSTownSquare());
			transition.StateLoaded += mExternalController.Transition_StateLoaded;
			transition.TaskFinished += mExternalController.Transition_TaskFinished;
			stateManager.SetCurrentState<GSTransition>(transition);
		}
	}


	/// <summary>
	/// Builds a button from a yellow bar bitmap with the text label added as its child, placed at
	/// the given x and y.
	/// </summary>
	CSButton createGrossButton(int x, int y, string text) {
		CSTextfield label = new CSTextfield(22);
		label.SetText(text);


		CSBitmap buttonLook = new CSBitmap("Menus/images/hud/freemiumBar/freemium_bar_yellow_backer.png");
		buttonLook.AddChild(label);
		CSButton newButton = new CSButton(buttonLook);

		newButton.X = x;
		newButton.Y = y;

		return newButton;
	}
	
}
}
