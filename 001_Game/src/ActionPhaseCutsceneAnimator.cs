/*
 * Runs the scripted cutscenes of a battle: the player intro, the enemy intro, and the victory or
 * defeat ending. SetupSequence must be called before Play. It records the sequence id, loads a
 * queue of follow-up actions, and through a Setup method picks which minifigs act, which animation
 * they play, and how the camera moves. Play starts the camera move, runs the chosen animation on
 * every actor, and hands NextSequenceInQueue over as the callback, which runs one queued action.
 * The victory and defeat actions settle rewards, profile progress, achievements and server
 * notices, then show the results screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components.UI;

namespace Game
{

    [ComponentAttribute( "Action Phase/ActionPhaseCutsceneAnimator", false )]
    public class ActionPhaseCutsceneAnimator : ActionPhaseAnimationBase
    {
        private const string kIntroAnimName = "intro";
        private const string kVictoryAnimName = "victory";
        /// <summary>
        /// Filled by each Setup method and read by Play, which builds one animation task per entry.
        /// </summary>
        private List<MinifigAPController> Actors;
        /// <summary>
        /// Animation played by every actor in Play.
        /// </summary>
        private string ActorAnimationName;

        enum LookDirection
        {
            Forward,
            Backward
        }

        /// <summary>
        /// Written only by the tweened-camera branch of SetupCamera.
        /// </summary>
        private Vector3 CameraStartPos;
        private Vector3 CameraEndPos;

        /// <summary>
        /// Replaced by SetupSequence for every sequence except EnemyIntro. Play takes at most one
        /// action from it per call.
        /// </summary>
        Queue<Action> SequenceQueue;

        private Action mStartTween;

        public event EventHandler Completed;

        /// <summary>
        /// Read by SetupCamera and Play, so it must be set before the Setup method runs.
        /// </summary>
        CutsceneSequenceId sequenceId;

        /// <summary>
        /// Non-null only after the cinematic-camera branch of SetupCamera. OnComplete uses it to
        /// decide whether to pop and destroy that camera.
        /// </summary>
        private CameraComponent mCamera = null;

        /// <summary>
        /// Replaces the queue and the actor list on each call. For EnemyIntro the queue is left as
        /// it was, so an enemy intro played on a fresh instance has no queued step to run when the
        /// animations end.
        /// </summary>
        public void SetupSequence( CutsceneSequenceId sequenceType )
        {
            // Assigned first because SetupCamera, called from the Setup methods below, reads it to
            // choose between the cinematic camera and the tween.
            sequenceId = sequenceType;
            switch( sequenceType )
            {
                // OnComplete is private and is queued only here, so Completed is raised only at
                // the end of a player intro.
                case CutsceneSequenceId.PlayerIntro: 
                    List<Action> SequenceActions = new List<Action>
                    { 
                        OnComplete
                    };
                    SequenceQueue = new Queue<Action>( SequenceActions );
                    SetupPlayerIntro();
                    break;
                case CutsceneSequenceId.EnemyIntro: 
                    SetupEnemyIntro(); 
                    break;
                case CutsceneSequenceId.Victory:
                case CutsceneSequenceId.Defeat:
                {
                    // Info popups are hidden before the ending shot is set up.
                    APUIControllerComponent.Instance?.HideInfoPopups();

                    List<Action> SequenceActions2 = new List<Action>
                    {                        
                        () =>
                        {
                            var Manager = ActionPhaseManager.Instance;
                            var Data = ActionPhaseDataManager.Instance;
                            // A win needs zero remaining enemies and the final wave; clearing an
                            // earlier wave does not count as a win.
                            bool bWonBattle = Manager.WaveManager.RemainingEnemies == 0 && Manager.WaveManager.IsFinalWave;                            
                            int starRating = 0;

                            // grant rewards after winning battle, not merely complete battle
                            BattleRewards Rewards;
                            // Pvp battles carry no rewards, so every later Rewards?. call passes
                            // null and the reward block below is skipped.
                            if ( Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp )
                            {
                                Rewards = null;
                            }
                            else
                            {
                                Rewards = Data.CurrentBattle.GetRewards();
                            }
                            int guildFigsUsed = 0;                            

                            if ( bWonBattle )
                            {
                                if ( Rewards != null )
                                {
                                    // Add guild currency if using external guest minifig
                                    if ( Data.GuestMinifigData != null)
                                    {
                                        // A guest minifig adds a fixed 10 GuildCurrency entry with
                                        // a 100 drop chance. It is appended before TryGiveRewards,
                                        // so it is both granted and listed on the results screen.
                                        RewardInfo guildCurrencyReward = new RewardInfo();
                                        guildCurrencyReward.Key = "GuildCurrency";
                                        guildCurrencyReward.ActualAmount = 10;
                                        guildCurrencyReward.DropChance = 100.0f;
                                        guildCurrencyReward.MaximumAmount = 10;
                                        guildCurrencyReward.MinimumAmount = 10;
                                        Rewards.Rewards.Add(guildCurrencyReward);
                                    }

                                    // Event maps to the TLE source and Challenge to the challenge
                                    // source. Every other type, None and Tutorial included, keeps
                                    // the campaign-quest source.
                                    TRACKING_INCOME_SOURCE incomeSource = TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_CAMPAIGN_QUEST_COMPLETED;
                                    if (Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Event)
                                        incomeSource = TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_TLE_QUEST_COMPLETED;
                                    else if (Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Challenge)
                                        incomeSource = TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_CHALLENGE_COMPLETED;                                

                                    RewardUtils.TryGiveRewards( Rewards, incomeSource );
                                }

                                // Pvp and Tutorial skip campaign progress; of the two, only Pvp
                                // counts a WinPvpFight achievement.
                                if( Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp || 
                                    Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Tutorial)
                                {
                                    if( Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp)
                                    {
                                        AchievementManager.Instance.UpdateAchievements(ActivitySubType.WinPvpFight, 1, null);
                                    }                                
                                }
                                else
                                {
                                    if (Manager != null)
                                    {
                                        // The count of surviving figures, clamped to at least 1,
                                        // is passed to CompleteCurrentCampaignBattle as its star
                                        // count. With 0 dead it gives 3; with 2 dead it gives 1;
                                        // with 3 dead, Max(1, 0) also gives 1.
                                        guildFigsUsed = Math.Max(1, 3 - Manager.PlayerTeam.DeadMinifigs.Count);
                                        // The rating is read before CompleteCurrentCampaignBattle
                                        // records the new result, so the results screen gets the
                                        // previous star rating.
                                        int PrevStarRating = Data?.GetCurrentCampaignBattleStarRating() ?? 0;
                                        Data.CompleteCurrentCampaignBattle(guildFigsUsed);
                                        starRating = PrevStarRating ;
                                    }
                                }

                                TutorialManager.Instance.DisableAPQuit = false;
                                TutorialManager.Instance?.SaveAllCompletedTutorials();
                            }

                            //call BE after grant reward client so that client can properly grant the reward and have "isFirstCompletion" data with star.
                            if ( Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Tutorial )
                            {
                                // The server is told about every ending, win or loss. Only the Pvp
                                // and campaign calls carry bWonBattle.
                                MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendCompleteTutorialBattle(Rewards?.GetRewards()));
                            }
                            else if ( Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp )
                            {
                                MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendCompletePvpBattle(bWonBattle, Rewards?.GetRewards()));
                            }
                            else
                            { 
                                MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendCompleteBattle(Rewards?.GetRewards(),
                                        Data.CurrentCampaign , 
                                        Data.CurrentChapterIndex , 
                                        Data.CurrentBattle, 
                                        guildFigsUsed, 
                                        bWonBattle
                                    ));
                            }
                            
                            // CompletePvpFight counts every Pvp ending, while WinPvpFight above
                            // counts only wins.
                            if( Data.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp)
                            {
                                AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompletePvpFight, 1, null);
                            }
                            

                            // starRating stays 0 on a loss and on Pvp or Tutorial wins.
                            APUIControllerComponent.Instance?.ShowBattleResults(bWonBattle, Manager.NumDeadPlayerMinifigs, Manager.NumAlivePlayerMinifigs, starRating, Rewards?.Rewards, ActionPhaseDataManager.Instance.CurrentBattle);
                            // Clearing the guest keeps the guild-currency bonus from carrying into
                            // the next battle.
                            ActionPhaseDataManager.Instance.GuestMinifigData = null;
                        }
                    };
                    SequenceQueue = new Queue<Action>( SequenceActions2 );
                    SetupEndBattleShot( sequenceType );
                    break;
                }
            }
        }

        public override void Play()
        {
            // Invoked at most once: it is cleared after use, so a second Play does not run it
            // again.
            mStartTween?.Invoke();
            mStartTween = null;

            // The last argument to AnimateMinifigTask is true only for Victory.
            GameTaskUtils.RunInParallel( 
                Actors.Select( a => new AnimateMinifigTask( a.GameObject, ActorAnimationName, ActionPhaseManager.Instance.BattleSpeed, sequenceId == CutsceneSequenceId.Victory ) ), 
                NextSequenceInQueue );
        }

        private void NextSequenceInQueue()
        {
            // The null-conditional covers a queue that was never created, as with an EnemyIntro on
            // a fresh instance, and the count check covers an empty one.
            if( SequenceQueue?.Count > 0 )
                SequenceQueue.Dequeue()?.Invoke();
        }

        private void SetupPlayerIntro()
        {
            var Manager = ActionPhaseManager.Instance;

            LogUtils.Assert( Manager != null, "Unable to find ActionPhaseManager" );

            // Enemies are hidden so that only the player team shows during its intro.
            Manager.EnemyControllers.ForEach( enemy => enemy.GameObject.Enabled = false );

            var PositionContainer = Manager.BattleZone.PlayerIntroPositionContainer;
            if( PositionContainer != null )
            {
                // PutMinifigsInContainer moves the player figures into their intro slots before
                // the camera is set up.
                PutMinifigsInContainer( PositionContainer );
            }

            Actors = Manager.PlayerControllers.ToList();

            ActorAnimationName = "battle_enter";

            var StartPosObject = Manager.BattleZone.TeamUpShot;

            // With Forward, the camera looks along its path, which here runs -0.75 on the parent's
            // X axis.
            SetupCamera( StartPosObject, new Vector3( -0.75f, 0, 0 ), LookDirection.Forward );
        }

        private void SetupEnemyIntro()
        {
            var Manager = ActionPhaseManager.Instance;

            LogUtils.Assert( Manager != null, "Unable to find ActionPhaseManager" );

            // The mirror of the player intro: enemies are shown and players hidden.
            Manager.EnemyControllers.ForEach( enemy => enemy.GameObject.Enabled = true );
            Manager.PlayerControllers.ForEach( p => p.GameObject.Enabled = false );

            Actors = Manager.EnemyControllers.ToList();

            ActorAnimationName = "battle_enter";

            var StartPosObject = Manager.BattleZone.EnemyUpShot;

            SetupCamera( StartPosObject, new Vector3( 0.75f, 0, 0 ), LookDirection.Forward );
        }

        private void SetupBattleShot()
        {            
            var Manager = ActionPhaseManager.Instance;

            // Get all ActionPhaseBaseControllers
            Actors = Manager.PlayerControllers.Concat( Manager.EnemyControllers ).ToList();
            // Unlike the other setups, this one takes both teams as actors and plays an idle
            // animation.
            ActorAnimationName = "battle_idle_player";

            Manager.EnemyControllers.ForEach( enemy => enemy.GameObject.Enabled = true );
            Manager.PlayerControllers.ForEach( p => p.GameObject.Enabled = true );

            var StartPosObject = Manager.BattleZone.LowdownShowdown;

            // Backward makes the camera face opposite its 0.5 move along Z, so it looks back at
            // the scene as it moves.
            SetupCamera( StartPosObject, new Vector3( 0, 0, 0.5f ), LookDirection.Backward );
        }

        private void SetupEndBattleShot( CutsceneSequenceId id )
        {
            var Manager = ActionPhaseManager.Instance;

            // The current battle speed is saved to the profile when the battle ends.
            PlayerProfile.Instance.BattleSpeed = Manager.CurrentSpeedIndex;

            LogUtils.Assert( Manager != null, "Unable to find ActionPhaseManager" );

            // Every figure is hidden first. Only the actors below are enabled again: the players
            // on Victory, the enemies on Defeat.
            Manager.PlayerControllers.ForEach( c => c.GameObject.Enabled = false );
            Manager.EnemyControllers.ForEach( c => c.GameObject.Enabled = false );

            Actors = id == CutsceneSequenceId.Victory ? Manager.PlayerControllers.ToList() : Manager.EnemyControllers.ToList();

            Actors.ForEach( c =>
            {
                c.GameObject.Enabled = true;
                // The lambda strips the actor's transform tween. It also removes every active
                // ActionPhaseAbilityController in the world, not only the actor's own, and repeats
                // that for each actor.
                c.GameObject.RemoveComponent<TweenTransformAction>();
                var components = World.EnumerateActiveComponents<ActionPhaseAbilityController>();
                foreach( var component in components )
                {
                    component.GameObject.RemoveComponent( component );
                }
            } );

            if( id == CutsceneSequenceId.Victory )
            {
                var PositionContainer = Manager.BattleZone.VictoryPositionsContainer;
                if( PositionContainer != null )
                {
                    PutMinifigsInContainer( PositionContainer );
                }
            }

            ActorAnimationName = "battle_victory";

            var TweenValue = new Vector3( 0.75f, 0, 0 );

            // Victory negates the move to (-0.75, 0, 0), matching the player intro's direction;
            // Defeat keeps +0.75, like the enemy intro.
            if( id == CutsceneSequenceId.Victory ) TweenValue *= -1;

            GameObject CameraShot = id == CutsceneSequenceId.Victory ? Manager.BattleZone.TeamUpShot : Manager.BattleZone.EnemyUpShot;

            SetupCamera( CameraShot, TweenValue, LookDirection.Forward );
        }

        private void PutMinifigsInContainer( GameObject positionContainer )
        {
            var Manager = ActionPhaseManager.Instance;

            // Only player controllers are placed, whatever the container is used for.
            for( int i = 0; i < Manager.PlayerControllers.Count; i++ )
            {                
                // The cast needs the front-end controller type; any other type trips the assert.
                var Player = Manager.PlayerControllers[i] as MinifigAPControllerFrontEnd;
                LogUtils.Assert( Player != null, "Attempting to position a minifig that is null" );
                Player.GameObject.Enabled = true;

                // Slot names are "PlayerLeader" for index 0, then "Player1", "Player2" and so on.
                var ChildName = "Player" + ( i == 0 ? "Leader" : i.ToString() );
                var ChildObject = positionContainer.GetChildByName( ChildName );
                // A missing slot ends placement for this and every later player. The current
                // player has already been enabled but stays where it was.
                if( ChildObject == null ) return;
                // The figure is parented to the container first, so the copied local transform
                // places it at the slot relative to the container.
                Player.GameObject.Parent = positionContainer;
                Player.GameObject.LocalTransform = ChildObject.LocalTransform;
            }
        }

        private void SetupCamera( GameObject startPosObj, Vector3 moveVector, LookDirection dir )
        {
            var Manager = ActionPhaseManager.Instance;

            // The animated cinematic camera is used only for PlayerIntro and Victory, and only
            // when the arena has a template. Every other case uses the tweened move below.
            if( Manager.BattleArenaComponent.CinematicCameraTemplate != null && (sequenceId == CutsceneSequenceId.PlayerIntro || sequenceId == CutsceneSequenceId.Victory) )
            {
                var cinematicCameraPref = TemplateUtils.CreateObject( Manager.BattleArenaComponent.GameObject, Manager.BattleArenaComponent.CinematicCameraTemplate );

                var animator = cinematicCameraPref.GetComponent<EmbeddedAnimatorComponent>();
                // The clip is "intro" for the player intro and "victory" otherwise, and plays
                // once.
                animator.CurrentClipName = ( sequenceId == CutsceneSequenceId.PlayerIntro ) ? kIntroAnimName : kVictoryAnimName;
                animator.Loop = false;

                cinematicCameraPref.LocalPosition = Vector3.Zero;

                // The camera component is taken from the first child of the spawned prefab.
                // OnComplete later destroys that child's parent, which is the whole prefab.
                var cinematicCameraGO = cinematicCameraPref.Children.First<GameObject>();
                mCamera = cinematicCameraGO.GetComponent<CameraComponent>();

                Manager.CameraDirector.PushCamera( mCamera );
            }            
            else
            {
                // Both points are converted through the parent. moveVector is applied in the
                // parent's local space, and the result is a world position.
                CameraStartPos = startPosObj.Parent.ObjectToWorld( startPosObj.LocalPosition );
                CameraEndPos = startPosObj.Parent.ObjectToWorld( startPosObj.LocalPosition + moveVector );

                // Forward faces from start toward end; Backward faces from end toward start.
                var CameraStartTransform = new Transform()
                {
                    Translation = CameraStartPos,
                    Rotation = Quaternion.LookRotation( ( dir == LookDirection.Forward ? ( CameraEndPos - CameraStartPos ) : ( CameraStartPos - CameraEndPos ) ).GetNormalized(), Vector3.Up ),
                    Scale = Vector3.One
                };

                // The end keeps the start rotation, so the tween changes only position, over 2.5.
                var CameraEndTransform = new Transform()
                {
                    Translation = CameraEndPos,
                    Rotation = CameraStartTransform.Rotation,
                    Scale = Vector3.One
                };

                ActionPhaseManager.Instance.CameraDirector.MoveTo( new TweenTransform( CameraStartTransform ), new TweenTransform( CameraEndTransform ), 2.5f );
            }
        }

        private void OnComplete()
        {
            // Only a pushed cinematic camera is popped; after the tweened move there is nothing to
            // undo.
            if( mCamera!= null )
            {
                var director = ActionPhaseManager.Instance.CameraDirector;
                director.PopCamera();
                mCamera.GameObject.Parent.Destroy();
            }

            Completed?.Invoke( this, EventArgs.Empty );
        }
    }
}
