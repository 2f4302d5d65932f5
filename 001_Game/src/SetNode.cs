/*
 * A node that one GameObject at a time can claim. SetUser asserts that the node is free and that
 * the user is non-null; ResetUser frees the node.
 */
using Ixtarex.Engine;
using Common;

namespace Game
{
    [Component("Set/Nodes/", true)]
    public class SetNode : GameComponent
    {
        public GameObject User { get; private set; }

        public void SetUser(GameObject user)
        {
            LogUtils.Assert(User == null, "This node is already in use by another object.");
            LogUtils.Assert(user != null, "user is null.  ResetUser() should be used for resetting the value to null.");
            User = user;
        }

        public void ResetUser()
        {
            User = null;
        }
    }
}
