using System.Security;
using System.Security.Cryptography;
using Ixtarex.Engine;
using Ixtarex.Util;
using Common;
using Game.Components.UI.Popups;

#pragma warning disable CS1998

namespace Game
{
  public class GameState
  {
    protected TRACKING_SCREEN TrackingScreen;
    public virtual TRACKING_SCREEN GetTrackingScreen() => TrackingScreen;

    public string PointcutLocation { get; protected set; }

    public CameraDirectorComponent CameraDirector = new CameraDirectorComponent();

    public GameState()
    {
    }

    ////////////////////////////////////////////////////////////////////////////////
    // Internal
    ////////////////////////////////////////////////////////////////////////////////
    #region GameState Functions
    // Called when the manager starts this state (called only once)
    public void StartState()
    {
      OnStateStarted();
    }
    // Called when this state is actually started.
    protected virtual void OnStateStarted()
    {
      CameraDirector.ResetCameras();
      // A disconnect that happened while no state was listening is handled on the first update
      // after a new state starts.
      if( TorNetServerManager.Instance.HasDisconected )
      {
        mDisconnectPending = true;
      }
    }

    private bool mDisconnectPending = false;

    private bool mRecentlyResumed = false;
    protected virtual void OnAppResumed()
    {
      // This flag picks the resumed or the hard variant of the next reconnect tracking event. It
      // is cleared once that event has been sent.
      mRecentlyResumed = true;
    }
    private void TornetServer_StateChangedEvent(object sender, LorsaRa.StateChangedEventArgs e )
    {
      if( e.NewState == LorsaRa.ClientServerInterface.State.Running )
      {
        if( e.PreviousState == LorsaRa.ClientServerInterface.State.StartingUp )
        { 
          // A first connection that follows a lost session still sends the player back to the town
          // square.
          if( TorNetServerManager.Instance.HasDisconected )
          {
            HandleDisconnect();
          }
          TrackingEventHelper.CreateServerConnectEvent( TRACKING_TARGET_SERVER.TRACKING_TARGET_SERVER_GAME_SERVER, TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_SUCCESS);
        }
        else if( PlayerProfile.Instance.IsInit && e.PreviousState == LorsaRa.ClientServerInterface.State.Reconnecting)
        {
          // reconnect when the player has already loaded in
          TrackingEventHelper.CreateServerConnectEvent( TRACKING_TARGET_SERVER.TRACKING_TARGET_SERVER_GAME_SERVER, mRecentlyResumed ? TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_PAUSED_RECONNECT_SUCCESS : TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_RECONNECT_SUCCESS);
          mRecentlyResumed = false;
        }
      }
      else if( e.NewState == LorsaRa.ClientServerInterface.State.Reconnecting)
      {
        LogUtils.Info( "Disconnected from gameserver, attempting to reconnect to the same one" );
      }
      else if( e.NewState == LorsaRa.ClientServerInterface.State.Disconnected )
      {
        // Profile and tutorial data are cleared before the popup so a later reconnect loads them
        // fresh.
        if(this.ShouldTransitionOnDisconnect())
        {
          TutorialManager.Instance.Reset();
          PlayerProfile.Instance.Reset();
        }
        if( e.PreviousState == LorsaRa.ClientServerInterface.State.Reconnecting )
        {
          // With no device connectivity the failure is not tracked, because it is not a
          // server-side drop.
          if(OnlineUtils.HasConnectivity())
          {
            TrackingEventHelper.CreateServerConnectEvent(TRACKING_TARGET_SERVER.TRACKING_TARGET_SERVER_GAME_SERVER, mRecentlyResumed ? TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_PAUSED_RECONNECT_FAIL : TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_RECONNECT_FAIL);
            // A failed reconnect records two events: the reconnect failure, then the hard
            // disconnect.
            TrackingEventHelper.CreateServerConnectEvent( TRACKING_TARGET_SERVER.TRACKING_TARGET_SERVER_GAME_SERVER, TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_HARD_DISCONNECT );
            mRecentlyResumed = false;
          }
        }
        else if( e.PreviousState == LorsaRa.ClientServerInterface.State.StartingUp )
        {
          if(OnlineUtils.HasConnectivity())
          {
            TrackingEventHelper.CreateServerConnectEvent( TRACKING_TARGET_SERVER.TRACKING_TARGET_SERVER_GAME_SERVER, TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_FAILURE );
          }
        }
        if(this.ShouldShowDisconnectionPopup())
        {
          TorNetServerManager.Instance.SpawnDisconnectedPopup();
        }
      } 
      else if( e.NewState == LorsaRa.ClientServerInterface.State.StartingUp )
      {
        // Going from Running back to StartingUp counts as a disconnect that was recovered from
        // on its own.
        if( e.PreviousState == LorsaRa.ClientServerInterface.State.Running )
        {
          if( OnlineUtils.HasConnectivity() )
          {
            TrackingEventHelper.CreateServerConnectEvent(TRACKING_TARGET_SERVER.TRACKING_TARGET_SERVER_GAME_SERVER, mRecentlyResumed ? TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_PAUSED_SOFT_DISCONNECT : TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_SOFT_DISCONNECT);
          }
        }
      }
    }

    // Called when the state is ready to take control
    public void ReadyState()
    {
      OnStateReady();
    }
    // Called when this state is ready to take control (after loading [if async] or right after start [if sync])
    protected virtual void OnStateReady()
    {
    }

    // Called when the state is resumed to take control
    public void ResumeState()
    {
      Components.UI.UIPopupManager popupManager = Components.UI.UIPopupManager.Instance;
      // Popups tied to this state are queued again before it takes control.
      if(popupManager != null) popupManager.QueueAllOfState(this);
      OnStateResumed();
    }
    // Called when the state is resumed to take control
    protected virtual void OnStateResumed()
    {
      GameApplication.Instance.AppResumed += OnAppResumed;
      // Removing the handler before adding it keeps one subscription across repeated resumes.
      TorNetServerManager.Instance.StateChangedEvent -= TornetServer_StateChangedEvent;
      TorNetServerManager.Instance.StateChangedEvent += TornetServer_StateChangedEvent;
    }

    // Called each frame
    public void UpdateState()
    {
      if( mDisconnectPending )
      {
        mDisconnectPending = false;
        if( TorNetServerManager.Instance.HasDisconected )
        {
          HandleDisconnect();
          return;
        }
      }
      OnStateUpdated();
    }
    // Called each frame
    protected virtual void OnStateUpdated()
    {
    }

    // Called when the state is suspended to regain control
    public void SuspendState()
    {
      GameApplication.Instance.AppResumed -= OnAppResumed;
      OnStateSuspended();
    }
    // Called when the state is suspended to regain control
    protected virtual void OnStateSuspended()
    {
      CameraDirector.ResetCameras();

      // A suspended state stops reacting to server changes. The state on top handles them.
      TorNetServerManager.Instance.StateChangedEvent -= TornetServer_StateChangedEvent;
    }

    // Called when this state is stopped
    public void StopState()
    {
      OnStateStopped();
    }
    // Called when this state is stopped
    protected virtual void OnStateStopped()
    {
    }


    public bool PopIfTopmost() => GameStateManager.Instance.PopIfTopmost( this );

    #endregion

    public virtual void TriggerPointCut( string name, bool first_time = false, bool resumed = false )
    {
      PointCutManager.Instance?.OnNewSectionEntered( PointcutLocation, name, first_time, resumed );
    }

    /// <summary>
    /// Subclasses return false to keep the player where they are when the connection drops.
    /// </summary>
    public virtual bool ShouldTransitionOnDisconnect()
    {
      return true;
    }
    
    public virtual bool ShouldShowDisconnectionPopup()
    {
      return true;
    }

    private void HandleDisconnect()
    {
      // The flag is cleared first so that the state swap below does not handle the same disconnect
      // again.
      TorNetServerManager.Instance.HasDisconected = false;
      if(this.ShouldTransitionOnDisconnect())
      {
      // Clear all popups first as there may still be an upcoming popup queued
        Components.UI.UIPopupManager.Instance?.PopAll();
        // The stack is cleared and the player goes to the town square through a transition state.
        GameStateManager.Instance.ClearStates();
        GSTransition transition = GSTransition.Create( GameStateManager.Component.GameObject, new GSTownSquare() );
        GameStateManager.Instance.SetCurrentState( transition );
      }
    }

  }
}
