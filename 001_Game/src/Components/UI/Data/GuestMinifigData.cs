/*
 * Holds a guest player's credential and role tag, plus that player's name when the credential
 * matches an entry in MyGuildData's member list. Its refresh takes the template, image and full
 * name from the database but does not copy growth from the local collection, so Power comes from
 * whatever Growth holds.
 */
namespace Game.Components.UI.Data
{
    public class GuestMinifigData : SelectionMinifigUIData
    {
        public PlayerNameData PlayerName { get; private set; }
        public string PlayerCredentials { get; private set; }
        public string RoleTag { get; private set; }

        public GuestMinifigData(string playerCreds, string storeId, string roleTag) : base(storeId)
        {
            PlayerCredentials = playerCreds;
            RoleTag = roleTag;

            GuildMemberData memberData = TorNetServerManager.Instance.MyGuildData.Members.Find(x => x.Credential == PlayerCredentials);

            if (memberData != null)
            {
                PlayerName = TorNetServerManager.Instance.MyGuildData.Members.Find(x => x.Credential == PlayerCredentials).PlayerName;
            }
        }

        /// <summary>
        /// The base constructor calls this before the PlayerCredentials and RoleTag assignments
        /// run, so it must not depend on them.
        /// </summary>
        public override void RefreshData()
        {
            GameDatabase gameDatabase = GameDatabase.Instance;
            MinifigManagerComponent mfManager = MinifigManagerComponent.Instance;

            Template = gameDatabase.TryGetMinifigItem(StoreId)?.Template;

            MinifigItem item = GameDatabase.Instance?.TryGetMinifigItem(StoreId);
            if (item != null)
            {
                RefreshImageId(item);
                RefreshLocNameId(item);
            }

            RefreshPower();
        }

    }
}
