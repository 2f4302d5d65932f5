/*
 * Sets up a display of two figures facing each other in a room while simulations run, plus a
 * progress text label. The figures trade attack and hit clips back and forth through clip-end
 * events. GoToCompleteState then turns both figures to the camera in a looping victory pose and
 * changes the text.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using UserInterface;
using Game.Components;
using Game.Components.UI;

namespace Game
{
	public class SimulationDisplayController : GameComponent
	{
        private GameObject figOne;
        private GameObject figTwo;
        /// <summary>
        /// Read by FlipAttackAnims to choose which figure is the target.
        /// </summary>
        private GameObject attacker;

        private CSTextfield mTextField;

        public void StartDisplay()
		{
            // The camera is placed at the room's position and then moved by a fixed offset.
            GameObject roomObject = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");
            World.MainCamera.GameObject.WorldPosition = roomObject.WorldPosition;
            World.MainCamera.GameObject.WorldPosition += new Vector3(0.257f, 0.616f, 1.259f);

            figOne = MinifigManagerComponent.Instance.SpawnMinifig(roomObject, new MinifigData("Minifig_col135_ChickenGuy"));
            figOne.WorldPosition += new Vector3(-0.1f, 0, 0);

            figTwo = MinifigManagerComponent.Instance.SpawnMinifig(roomObject, new MinifigData("Minifig_pi055_CaptainRedBeard"));
            figTwo.WorldPosition += new Vector3(-0.5f, 0, 0);

            figOne.LookAt(figTwo);
            figTwo.LookAt(figOne);

            RuntimeAnimationBinderComponent animFigOne = figOne.GetComponent<RuntimeAnimationBinderComponent>();
			// The attack and hit exchange starts only when figOne has an animation binder; figOne
			// attacks first and carries the clip-end handler.
			if (animFigOne != null)
			{
                animFigOne.CurrentClipName = "battle_attack_0";
                animFigOne.EventHandlers += Animator_EventHandlers;
                figTwo.GetComponent<RuntimeAnimationBinderComponent>().CurrentClipName = "battle_hit";
            }

            LegoSWFComponent swfROM = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

			mTextField = new CSTextfield();

			mTextField.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
			mTextField.TextColor32 = Color32.White;
			mTextField.Scale = new Vector3(1.5f, 1.5f, 1f);

			// The label starts 25 units right of the screen's horizontal centre, and its width
			// equals that X value; for a width of 1280, X and Width are both 665.
			mTextField.X = UIRootNode.Instance.LocalBounds.Width / 2 + 25;
			mTextField.Y = UIRootNode.Instance.LocalBounds.Height / 2;
			mTextField.Width = mTextField.X;

			mTextField.Text = "Test test mutha Fucka!";
			swfROM.Root.AddChild(mTextField);
		}

		public void GoToCompleteState()
		{
            RuntimeAnimationBinderComponent animFigOne = figOne.GetComponent<RuntimeAnimationBinderComponent>();
            animFigOne.CurrentClipName = "battle_victory";
            animFigOne.Loop = true;
            // Removes the handler from both figures, which stops the attack and hit exchange
            // whichever figure currently holds it.
            animFigOne.EventHandlers -= Animator_EventHandlers;
            figOne.LookAt(World.MainCamera.GameObject);

            RuntimeAnimationBinderComponent animFigTwo = figTwo.GetComponent<RuntimeAnimationBinderComponent>();
            animFigTwo.CurrentClipName = "battle_victory";
            animFigTwo.Loop = true;
            animFigTwo.EventHandlers -= Animator_EventHandlers;
            figTwo.LookAt(World.MainCamera.GameObject);

            mTextField.Text = "Simulation Completed!";
        }

		public void UpdateText(int currentNum, int maxNum)
		{
			// For example, 3 and 10 produce "Simulating battle: 3/10".
			mTextField.Text = $"Simulating battle: {currentNum}/{maxNum}";
		}


		private void Animator_EventHandlers(object sender, AnimatorEventArgs e)
		{
			// When the attacking figure's clip ends, the two figures swap roles. The other figure
			// attacks and takes over the handler, so only the current attacker ever listens for
			// clip end.
			if (e.Name == "clipEnd")
			{
                GameObject animee = (sender as GameObject);
                RuntimeAnimationBinderComponent animeeAnim = animee.GetComponent<RuntimeAnimationBinderComponent>();
                animeeAnim.EventHandlers -= Animator_EventHandlers;

                GameObject attacker = animee == figOne ? figTwo : figOne;
                RuntimeAnimationBinderComponent attackerAnim = attacker.GetComponent<RuntimeAnimationBinderComponent>();
                attackerAnim.CurrentClipName = "battle_attack_0";
                attackerAnim.EventHandlers += Animator_EventHandlers;
                
                animeeAnim.CurrentClipName = "battle_hit";
            }
		}

        /// <summary>
        /// Plays a hit clip and then an ability clip on the figure that is not attacker, then
        /// queues itself again. Once started, it keeps repeating.
        /// </summary>
        private void FlipAttackAnims()
		{
            GameObject target = attacker == figOne ? figTwo : figOne;
            List<GameTask> tasks = new List<GameTask>();
            tasks.Add(new AnimateMinifigTask(target, "battle_hit", 1, false));
            tasks.Add(new AnimateMinifigTask(target, "battle_ability_0", 1, false));
            tasks.Add(new GenericGameTask(() => FlipAttackAnims()));
            GameTaskUtils.RunInSequence(tasks);
		}
    }
}
