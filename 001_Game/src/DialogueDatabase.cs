using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Sequences;
using Game.Components.UI;

namespace Game
{
    [Component("Global/Scene/")]
    public sealed class DialogueDatabase : GameComponent
    {
        private const string kDialogueTag = "Dialogue";

        public static DialogueDatabase Instance => GameApplication.Instance.World?.GetGlobalComponent<DialogueDatabase>();

        private List<Database> Databases { get; } = new List<Database>();

        /// <summary>
        /// This is the key (CuesheetName) that is cached for quick lookup.
        /// </summary>
        private Dictionary<string, DialogueSequence> DialogueSequencesContainer { get; } = new Dictionary<string, DialogueSequence>();

        /// <summary>
        /// Key is ClusterName, value is the DB of that cluster.
        /// </summary>
        [TemplateIgnore(true)]
        [PassCheckSum]
        private Dictionary<string, Database> DialogueDatabases { get; set; } = new Dictionary<string, Database>();

        /// <summary>
        /// Key is the CuesheetName, value is the major triggers of this cuesheet.
        /// (Dev Note: This design is due to only making 1 master cuesheet per cluster)
        /// </summary>
        public IReadOnlyDictionary<string, DialogueSequence> DialogueSequences => DialogueSequencesContainer;

        /// <summary>
        /// List of dialogue for minifigures that can just randomly sit, stand, talk around,
        /// in the game. These are NOT dialogue for cut-scene cinematics. This purely
        /// is the minifigure behaviour triggered automatically in-game.
        /// </summary>
        public List<CharacterDialogueMinifigData> MinifigBehaviourData { get; set; }

        [FileName("Excel Sheet", "*.xls;*.xlsx;*.xlsm")]
        public List<string> DatabasePath
        {
            get
            {
                return mDialogueDatabasePaths;
            }
            set
            {
                mDialogueDatabasePaths = value;
                // Assigning null keeps the current sequences; any other list reloads all paths.
                if (mDialogueDatabasePaths != null)
                    RefreshDatabases(mDialogueDatabasePaths);
            }
        }

        private List<string> mDialogueDatabasePaths = null;

        public event Action<IReadOnlyDictionary<string, DialogueSequence>> OnDialogueDataChanged;

        public DialogueSequence TryGetDialogue(string sequenceId)
        {
            return DialogueSequencesContainer.GetValueOrDefault(sequenceId, null);
        }

        private void RefreshDatabases(List<string> paths)
        {
            DialogueDatabases.Clear();

            foreach (var path in paths)
            {
                // Empty or missing paths are skipped silently.
                if (string.IsNullOrEmpty(path) || !GlfStream.Exists(path))
                {
                    continue;
                }

                // Cluster name is the file name without extension, e.g. "Levels/Cluster01.xlsx"
                // gives "Cluster01"; a dot earlier in the path would cut it short. Two paths with
                // the same name make Add throw.
                var clusterName = path.Split('.')[0].Split('/').Last();
                var database = Database.GetDatabase(path);
                // Subscribing here makes every later reload of this spreadsheet rebuild the
                // sequences through OnDatabaseChanged.
                database.TablesLoaded += OnDatabaseChanged;
                DialogueDatabases.Add(clusterName, database);
                // Called directly because the tables may already be loaded, in which case
                // TablesLoaded would not fire for this load.
                OnDatabaseChanged(database);
            }
        }

        private void OnDatabaseChanged(object sender, EventArgs e = null)
        {
            var database = sender as Database;
            LogUtils.Assert(database != null, "Something is wrong? Why is the object sent in not a Database?");

            if (database == null)
            {
                return;
            }

            // Databases is never cleared, so it keeps every database ever loaded even after
            // DialogueDatabases is reset.
            if (!Databases.Contains(database))
            {
                Databases.Add(database);
            }
            // The whole sequence map is cleared and rebuilt from every database seen so far, so a
            // reload of one spreadsheet never leaves stale rows from it nor drops sequences from
            // the others.
            DialogueSequencesContainer.Clear();

            // With no tables yet, the map stays empty and listeners are not notified until the
            // tables load.
            if (database.Tables == null)
            {
                return;
            }

            Databases.ForEach((Database loadedDatabase) =>
            {
                if (loadedDatabase.Tables != null && loadedDatabase.Tables.TryGetValue(kDialogueTag, out var table))
                {
                    var states = SmartTableLoader.LoadTableAsList<DialogueState>(table);
                    states.ForEach((DialogueState state) =>
                    {
                        // Rows sharing a SequenceId are collected into one sequence in row order,
                        // across all clusters.
                        if (!DialogueSequencesContainer.ContainsKey(state.SequenceId))
                        {
                            DialogueSequencesContainer[state.SequenceId] = new DialogueSequence(state.SequenceId);
                        }

                        DialogueSequencesContainer[state.SequenceId].Add(state);
                    });
                }
            });

            OnDialogueDataChanged?.Invoke(DialogueSequences);
        }
    }
}
