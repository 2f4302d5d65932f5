/*
 * A game state that captures the main camera's world position and rotation when it is constructed,
 * uses that position as its anchor, and places LookAt 2.5 units ahead of it along Z. Stopping the
 * state returns the camera to the captured pose.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;
using Game.Components.UI.Popups;
using UserInterface;
using static OizysManager;
using GL = Game.Localization;
using GAME_LOCALE = Game.Localization.ENTRY;
using Newtonsoft.Json;
using System.Timers;
using lannelia;
using Ixtarex.Engine.UI.Flash.Display;
using static Game.InputManagerComponent;

namespace Game
{
  internal class GSSetExaminationMode : GameState
  {
    Vector3 mSetAnchor;
    Vector3 mCameraOriginalPosition;
    Quaternion mCameraOriginalRotation;
    public Vector3 LookAt { get; set; }
    World World { get => GameApplication.Instance.World; }

    public GSSetExaminationMode() : base()
    {
      mCameraOriginalPosition = World.MainCamera.GameObject.WorldPosition;
      mCameraOriginalRotation = World.MainCamera.GameObject.WorldRotation;

      mSetAnchor = mCameraOriginalPosition;
      Vector3 cameraStep = new Vector3() { Z = 2.5f };
        LookAt = mSetAnchor + cameraStep;
    }

    protected override void OnStateStopped()
    {
      base.OnStateStopped();
      // This restores the pose captured in the constructor, which undoes any panning or zooming
      // done while examining.
      World.MainCamera.GameObject.WorldPosition = mCameraOriginalPosition;
      World.MainCamera.GameObject.WorldRotation = mCameraOriginalRotation;
    }
  }
}
