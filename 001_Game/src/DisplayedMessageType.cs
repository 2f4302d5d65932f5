/*
 * Internal enum, visible only inside its assembly: Read = 0 and Unread = 1.
 */
namespace Game
{
    internal enum DisplayedMessageType
    {
        Read,
        Unread
    }
}
