using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using static UserInterface.TagUtils.TagData;

namespace UserInterface
{
    /// <summary>
    /// A global component holding tag definitions; the static helpers return empty or null results
    /// when it is not present.
    /// </summary>
    [Component("UI/Utils/Tags", false)]
    public class TagUtils : Component
    {
        #region Nested Types
        /// <summary>
        /// Data describing a single tag.
        /// </summary>
        public class TagData
        {
            public enum TagTypes
            {
                Narrative,
                Role,
                Theme,
                SubTheme,
                CrossTheme
            }

            public string Tag { get; set; }
            public string LocId { get; set; }
            public string Image { get; set; }
            public TagTypes TagType { get; set; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The global instance of this component.
        /// </summary>
        private static TagUtils Instance => GameApplication.Instance.World.GetGlobalComponent<TagUtils>();

        /// <summary>
        /// List of tags added from <c>GameDB</c>.
        /// </summary>
        public List<TagData> TagDefinition { get; set; } = new List<TagData>();

        /// <summary>
        /// Evaluated lazily and looks up the component again on each enumeration.
        /// </summary>
        private static IEnumerable<string> DefinedTags => Instance?.TagDefinition != null ? Instance.TagDefinition.Select(data => data.Tag) : Enumerable.Empty<string>();
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Tries to get data from <see cref="TagData"/> by given tag.
        /// </summary>
        /// <param name="tagId"> The tag to find useful data for. </param>
        /// <returns> <see cref="TagData"/> when successfull, otherwise <c>null</c>. </returns>
        public static TagData TryGetTagDataById(string tagId)
        {
            // Returns the first definition if tags are duplicated; throws if TagDefinition was set
            // to null.
            return Instance?.TagDefinition.FirstOrDefault(d => d.Tag == tagId);
        }

        /// <summary>
        /// Gets all tags with specific type.
        /// </summary>
        /// <param name="tags"> All tags including the ones with specified type. </param>
        /// <param name="type"> The type of tags to get. </param>
        /// <returns> Collection of all data associated with the type, or an empty collection. </returns>
        public static IEnumerable<TagData> GetTagWithType(IEnumerable<string> tags, TagTypes type)
        {
            // tags.Contains runs for each definition, costing definitions times tags; a null tags
            // throws once the result is enumerated.
            return Instance?.TagDefinition.Where(d => tags.Contains(d.Tag) && d.TagType == type) ?? Enumerable.Empty<TagData>();
        }

        /// <summary>
        /// Checks if a set of tags contains one of the ones defined.
        /// </summary>
        /// <param name="tags"> The set of tags to check. Ex: characters, items. </param>
        /// <returns> Whether the supplied list of tags contains one of the defined tags. </returns>
        public static bool ContainsTag(IEnumerable<string> tags)
        {
            IEnumerable<string> definitions = DefinedTags;
            // Compares with null rather than using Any, so a null entry in tags never counts as a
            // match.
            return tags.FirstOrDefault(tag => definitions.Contains(tag)) != null;
        }

        /// <summary>
        /// Create a <see cref="DisplayObjectContainer"/> with the given data.
        /// </summary>
        /// <param name="data"> The tag data to use to create display object. </param>
        /// <returns> <see cref="TagClip"/> object. </returns>
        public static TagClip CreateTag(TagData data)
        {
            return new TagClip(data);
        }
        #endregion
    }
}
