/*
 * Holds the state of the battle being played: the loaded battle definition object, its campaign,
 * chapter and event type, the player team, and the random generator and its seed. One of the
 * SetCurrent*Battle methods must run first, because CompleteCurrentCampaignBattle,
 * GetCurrentCampaignBattleStarRating and CurrentBattleIndex all read CurrentCampaign and
 * CurrentBattle. When a campaign battle completes, the class records it in the player profile and
 * raises achievements. It also keeps per-controller damage and healing totals for each team.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game
{
    [ComponentAttribute( "Action Phase/Data/Data Manager", false )]
    public class ActionPhaseDataManager : Component
    {
        /// <summary>
        /// Looked up in the active world on every access, so it is null whenever no such component
        /// is active.
        /// </summary>
        public static ActionPhaseDataManager Instance { get { return GameApplication.Instance.World.GetActiveComponent<ActionPhaseDataManager>(); } }

        private BattleDefinition currentBattle = null;
        public BattleDefinition CurrentBattle
        {
            get
            {
                // With no battle loaded, the getter creates a default one through the sandbox
                // bootstrapper. Without a bootstrapper it returns null and stores nothing.
                if( currentBattle == null )
                {
                    //HACK: We should setup a default battle on the manager
                    var Bootstrapper = SandboxBootstrapper.Instance;
                    if( Bootstrapper != null)
                    {
                        LogUtils.Assert( Bootstrapper != null, "Attempting to hot launch the ActionPhase but no SandboxBootstrapper was found" );
                        currentBattle = Bootstrapper.CreateDefaultBattleDefinition();
                    }
                    else
                    {                        
                        return null;
                    }
                }

                return currentBattle;
            }
            private set
            {
                currentBattle = value;
            }
        }

        public Campaign CurrentCampaign { get; private set; } = null;
        public int CurrentChapterIndex { get; private set; } = 0;
        public ActionPhaseModeComponent.CampaignEventType CurrentType { get; private set; } = ActionPhaseModeComponent.CampaignEventType.None;
        public BattleData CurrentBattleData { get; set; }

        /// <summary>
        /// SetCurrentTutorialBattle replaces this list with the caller's instance, so Reset then
        /// clears the caller's list too.
        /// </summary>
        public List<MinifigData> PlayerQuestTeam;
        public MinifigData GuestMinifigData = null;

        public bool WasAutoPlayUsed { get; set; } = false;

        public FastRandom Random { get; private set; }

        public int CurrentBattleRandomSeed { get; private set; } = 0;

        public int CurrentBattleIndex
        {
            get
            {
                // Gives the 1-based position of the current template in its chapter. For example,
                // the third template gives 3, and a template missing from the chapter gives
                // IndexOf's -1 plus 1, which is 0. CurrentCampaign must be non-null.
                return CurrentCampaign.CurrentChapter.BattleDefTemplates.IndexOf( CurrentBattle.TemplatePath ) + 1;
            }
        }

        public string CurrentSetSelection = string.Empty;
        public List<string> CurrentPlayerSetAbilities = new List<string>();
        public List<string> CurrentEnemySetAbilities = new List<string>();

        /// <summary>
        /// Overwritten with the opponent's leaderboard rank by SetCurrentPvpBattle.
        /// </summary>
        public int PvpEnemyRank = 1;

        public ActionPhaseDataManager()
        {
            PlayerQuestTeam = new List<MinifigData>();
        }

        public void SetCurrentCampaignBattle( string template, int chapterIndex )
        {
            // The old battle object is destroyed only when the new template exists and a battle is
            // loaded. The check reads the backing field, so it never creates a default battle.
            if (GlfStream.Exists(template) && currentBattle != null)
            {
                CurrentBattle.GameObject.Destroy();
            }

            // The new battle definition is spawned as a child of this manager's game object.
            var templateGO = CurrentBattle = TemplateUtils.CreateObject( base.GameObject, template ).GetComponent<BattleDefinition>();

            CurrentChapterIndex = chapterIndex;

            var CurrentState = GameStateManager.Instance.CurrentGameState;
            // Campaign and type change only when the current game state is the campaign map;
            // otherwise the earlier values stay.
            if( CurrentState is GSCampaignMap )
            {
                CurrentCampaign = ( CurrentState as GSCampaignMap ).CurrentCampaign;
                CurrentType = CurrentCampaign.EventType;
            }
        }

        public void SetCurrentCampaignBattle( string template, int chapterIndex, Campaign TargetCampaign )
        {
            SetCurrentCampaignBattle( template, chapterIndex );
            CurrentCampaign = TargetCampaign;
            // These overwrite whatever the base overload took from the campaign map state.
            CurrentType = TargetCampaign.EventType;
        }

        public int GetCurrentCampaignBattleStarRating()
        {
            var profileData = PlayerProfile.Instance.CampaignProfileData;
            // A campaign with no progress gives an empty list. An index past the list, or a null
            // list (the comparison is then false), gives a fresh completion entry. A battle with
            // no recorded entry rates 0.
            var chapterList = profileData.CampaignProgressionData.ContainsKey( CurrentCampaign.CampaignId ) ? profileData.CampaignProgressionData[CurrentCampaign.CampaignId] : new List<ChapterCompletionData>();
            var chapterCompletionData = ( CurrentChapterIndex < chapterList?.Count ) ? chapterList[CurrentChapterIndex] : new ChapterCompletionData();
            string battleId = CurrentBattle.TemplatePath;

            chapterCompletionData.CompletedBattleData.TryGetValue( battleId, out CampaignNodeData data );
            return ( data != null ) ? data.StarRating : 0;
        }

        public void SetCurrentTutorialBattle( List<MinifigData> playerFigs, string template )
        {
            // The type stays Tutorial only when the current state is not GSCampaignMap; in that
            // state SetCurrentCampaignBattle replaces it with the campaign's event type.
            CurrentType = ActionPhaseModeComponent.CampaignEventType.Tutorial;
            SetCurrentCampaignBattle( template , 0 );
            PlayerQuestTeam = playerFigs;
        }

        public void Reset()
        {
            // The field is cleared without destroying the battle object, so the next CurrentBattle
            // read may create a default battle. Campaign, type, seed and damage totals are left
            // unchanged.
            currentBattle = null;
            PlayerQuestTeam.Clear();
            CurrentEnemySetAbilities?.Clear();
            CurrentPlayerSetAbilities?.Clear();            
        }

        public void GenerateNewRandom()
        {
            // The seed is the millisecond part of the server time, so it falls in 0 to 999. It is
            // stored so that the same value can later be passed to SetRandomSeed.
            CurrentBattleRandomSeed = ServerTimeManager.GetInstance().GetCurrentTime().Millisecond;
            Random = new FastRandom( CurrentBattleRandomSeed );
        }

        public void SetRandomSeed( int seed )
        {
            CurrentBattleRandomSeed = seed;
            Random = new FastRandom( seed );
        }

        public void CompleteCurrentCampaignBattle( int numStars )
        {
            LogUtils.Assert( CurrentCampaign != null, "Trying to complete battle " + currentBattle.BattleName + " while no active campaign stored" );

            // Sandbox runs and Pvp battles skip every profile and achievement update.
            if( !SandboxBootstrapper.InSandboxMode && CurrentType != ActionPhaseModeComponent.CampaignEventType.Pvp )
            {
                var chapterCompletionData = PlayerProfile.Instance.CampaignProfileData.GetChapterCompletionData( CurrentCampaign.CampaignId, CurrentChapterIndex );
                // First completion is worked out before CompleteBattle records the battle, because
                // afterwards the battle would already read as complete.
                APUIControllerComponent.Instance?.SetFirstCompletion( chapterCompletionData == null || !chapterCompletionData.IsBattleComplete(CurrentBattle.TemplatePath) );
                // Captured before the update, so the chapter achievement below fires only on the
                // call that finishes the chapter.
                var wasChapterComplete = PlayerProfile.Instance.CampaignProfileData.IsChapterComplete( CurrentCampaign, CurrentChapterIndex );
                PlayerProfile.Instance?.CampaignProfileData.CompleteBattle( CurrentCampaign, CurrentChapterIndex, CurrentBattle.TemplatePath, numStars );

                List<string> CampaignId = new List<string>() { CurrentCampaign.CampaignId };

                // None marks a regular quest, and a Hard node adds a second achievement.
                if( CurrentType == ActionPhaseModeComponent.CampaignEventType.None )
                {
                    AchievementManager.Instance.UpdateAchievements( ActivitySubType.CompleteQuest, 1, CampaignId );

                    if( CurrentBattle.NodeType == CampaignCapKeys.NodeCapType.Hard )
                    {
                        AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompleteHardNode, 1);
                    }
                }
                else
                {
                    if( CurrentType == ActionPhaseModeComponent.CampaignEventType.Challenge )
                    {
                        AchievementManager.Instance.UpdateAchievements( ActivitySubType.CompleteChallenge, 1, CampaignId );
                        // The amount is the battle's 1-based chapter position, so finishing the
                        // third battle reports 3.
                        AchievementManager.Instance.UpdateAchievements( ActivitySubType.CompleteChallengeNode, CurrentBattleIndex, CampaignId );
                    }
                    else if( CurrentType == ActionPhaseModeComponent.CampaignEventType.Event )
                    {
                        AchievementManager.Instance.UpdateAchievements( ActivitySubType.CompleteEventNode, 1, CampaignId );
                    }
                }

                if( !wasChapterComplete && PlayerProfile.Instance.CampaignProfileData.IsChapterComplete( CurrentCampaign, CurrentChapterIndex ) )
                {
                    AchievementManager.Instance.UpdateAchievements( ActivitySubType.CompleteCampaignChapter, 1, CampaignId );
                }
            }
        }

        public void SetCurrentPvpBattle( string template , List<MinifigInformation> enemyMfs, PvpOpponentData enemyTeamData )
        {
            if (GlfStream.Exists(template) && currentBattle != null)
            {
                CurrentBattle.GameObject.Destroy();
            }

            var templateGO = TemplateUtils.CreateObject( base.GameObject, template );
            CurrentBattle = templateGO.GetComponent<BattleDefinition>();

            // The template needs a child named "Waves" that carries an EnemyWave; that child
            // receives the opponent's minifig list.
            var EnemyWaveGO = templateGO.GetChildByName( "Waves" );
            var enemyWave = EnemyWaveGO.GetComponent<EnemyWave>();
            enemyWave.EnemyMinifiginfos = enemyMfs;            

            CurrentBattle.EnemySetId = enemyTeamData.SelectedSet;
            
            CurrentType = ActionPhaseModeComponent.CampaignEventType.Pvp;
            PvpEnemyRank = enemyTeamData.LeaderboardRank;

            if( PlayerProfile.Instance?.PvpProfileData != null )
            {
                // The Pvp played count goes up at setup, before the battle runs.
                PlayerProfile.Instance.PvpProfileData.PvpBattlesPlayed++;
            }
            
        }

        /// <summary>
        /// Totals are kept per controller instance, one dictionary per team and metric. They
        /// persist until ResetTrackingValues runs.
        /// </summary>
        private Dictionary<MinifigAPController, long> PlayerTeamDamageDealt = new Dictionary<MinifigAPController, long>();
        private Dictionary<MinifigAPController, long> PlayerTeamHealingDone = new Dictionary<MinifigAPController, long>();
        private Dictionary<MinifigAPController, long> PlayerTeamDamageRecieved = new Dictionary<MinifigAPController, long>();

        private Dictionary<MinifigAPController, long> EnemyTeamDamageDealt = new Dictionary<MinifigAPController, long>();
        private Dictionary<MinifigAPController, long> EnemyTeamHealingDone = new Dictionary<MinifigAPController, long>();
        private Dictionary<MinifigAPController, long> EnemyTeamDamageRecieved = new Dictionary<MinifigAPController, long>();

        public void AddDamageDealtValue( TeamId teamId , MinifigAPController attackerStoreId , long amount )
        {
            // Any team other than Enemy counts toward the player totals.
            if(teamId != TeamId.Enemy)
            {
                if( !PlayerTeamDamageDealt.ContainsKey( attackerStoreId ) )
                {
                    // A first entry starts at 0 so the add below works. Two hits of 50 and 30
                    // leave 80.
                    PlayerTeamDamageDealt[ attackerStoreId ] = 0;
                }
                PlayerTeamDamageDealt[ attackerStoreId ] += amount;
            }
            else
            {
                if( !EnemyTeamDamageDealt.ContainsKey( attackerStoreId ) )
                {
                    EnemyTeamDamageDealt[ attackerStoreId ] = 0;
                }
                EnemyTeamDamageDealt[ attackerStoreId ] += amount;
            }          
        }

        public void AddDamageRecievedValue( TeamId teamId, MinifigAPController victimStoreId, long amount )
        {
            // As in AddDamageDealtValue, a first entry starts at 0 and later amounts add to it.
            if( teamId != TeamId.Enemy )
            {
                if( !PlayerTeamDamageRecieved.ContainsKey( victimStoreId ) )
                {
                    PlayerTeamDamageRecieved[victimStoreId] = 0;
                }
                PlayerTeamDamageRecieved[ victimStoreId ] += amount;
            }
            else
            {
                if( !EnemyTeamDamageRecieved.ContainsKey( victimStoreId ) )
                {
                    EnemyTeamDamageRecieved[victimStoreId] = 0;
                }
                EnemyTeamDamageRecieved[ victimStoreId ] += amount;
            }
        }

        public void AddHealingDoneValue( TeamId teamId, MinifigAPController healerId, long amount )
        {
            // As in AddDamageDealtValue, a first entry starts at 0 and later amounts add to it.
            if( teamId != TeamId.Enemy )
            {
                if( !PlayerTeamHealingDone.ContainsKey( healerId ) )
                {
                    PlayerTeamHealingDone[ healerId ] = 0;
                }
                PlayerTeamHealingDone[ healerId ] += amount;
            }
            else
            {
                if( !EnemyTeamHealingDone.ContainsKey( healerId ) )
                {
                    EnemyTeamHealingDone[ healerId ] = 0;
                }
                EnemyTeamHealingDone[ healerId ] += amount;
            }
        }

        public void ResetTrackingValues()
        {
            // All six totals are cleared. Reset does not do this.
            PlayerTeamDamageRecieved.Clear();
            PlayerTeamDamageDealt.Clear();
            PlayerTeamHealingDone.Clear();

            EnemyTeamDamageRecieved.Clear();
            EnemyTeamHealingDone.Clear();
            EnemyTeamDamageDealt.Clear();           
        }


    }
}
