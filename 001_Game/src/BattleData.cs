/*
 * Holds one battle's loaded definition together with its campaign position and unlock flag. The
 * constructor creates the battle template under the given parent and replaces any earlier
 * definition object there. It then reads the restrictions from the new definition and stores its
 * other arguments unchanged.
 */
using Common;

namespace Game
{
    public class BattleData
    {
        private const string kDefinitionName = "BattleData_Definition";

        public BattleDefinition Definition
        {
            get;
            private set;
        }

        public BattleRestrictions Restrictions
        {
            get;
            private set;
        }

        public string Path 
        {
            get;
            private set;
        }

        public CampaignChapter Chapter
        {
            get;
            private set;
        }

        public int ChapterIndex
        {
            get;
            private set;
        }

        public bool IsUnlocked
        {
            get;
            private set;
        }

        public BattleData(Ixtarex.Engine.GameObject parent, string path, CampaignChapter chapter, int chapterIndex, bool isUnlocked)
        {
            Definition = CreateDefinition(parent, path);
            Restrictions = Definition.GetComponent<BattleRestrictions>();
            Path = path;
            Chapter = chapter;
            ChapterIndex = chapterIndex;
            IsUnlocked = isUnlocked;
        }

        private BattleDefinition CreateDefinition(Ixtarex.Engine.GameObject parent, string path)
        {
            // Destroying the previous definition child first means that building BattleData
            // repeatedly on the same parent does not pile up definition objects.
            parent.GetChildByName(kDefinitionName, false)?.Destroy();
            var definitionObject = TemplateUtils.CreateObject(parent, path);
            definitionObject.Name = kDefinitionName;

            return definitionObject.GetComponent<BattleDefinition>();
        }
    }
}
