namespace Game
{
    using System.Collections.Generic;

    using Ixtarex.Engine;
    using Ixtarex.Util;

    /// <summary>
    /// Component class that holds all the set abilities using template paths.
    /// </summary>
    [Component("Set/Ability/AbilitiesComponent", false)]
    public class SetAbilitiesComponent : GameComponent
    {
        /// <summary>
        /// Template paths for each of the set's abilities. Entries are file names matching *.tx.
        /// </summary>
        [FileName("Abilities", "*.tx")]
        public List<string> AbilityTemplates { get; set; } = new List<string>();
    }
}
