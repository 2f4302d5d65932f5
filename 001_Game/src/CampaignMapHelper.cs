/*
 * Finds the enabled child of the "nodes" object that lies furthest right on the world X axis and
 * returns its world position. The first read scans the nodes and caches the winning node. Later
 * reads return that node's current position without scanning again, so nodes enabled or moved
 * afterwards never change which node is chosen.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Common;
using Game.Components.UI;

namespace Game
{
    [Component("Campaign/CampaignMapHelper")]
    public class CampaignMapHelper : Component
    {
        /// <summary>
        /// Cached result of the scan; once set, the getter returns this node's live world position.
        /// </summary>
        GameObject FurthestRightObj = null;
        public Vector3 FurthestRightObjectPos
        {
            get
            {
                if (FurthestRightObj != null)
                {
                    return FurthestRightObj.WorldPosition;
                }

                Vector3 furthestRight = new Vector3();
                {
                    foreach (GameObject node in GameObject.GetChildByName("nodes").Children)
                    {
                        if (!node.Enabled)
                        {
                            continue;
                        }

                        // A zero vector marks that no node has been taken yet, so the first
                        // enabled node seeds the search.
                        if (furthestRight.IsZero)
                        {
                            furthestRight = node.WorldPosition;
                            FurthestRightObj = node;
                            continue;
                        }

                        // Strict greater-than keeps the earlier node when two nodes share the same
                        // X.
                        if (node.WorldPosition.X > furthestRight.X)
                        {
                            furthestRight = node.WorldPosition;
                            FurthestRightObj = node;
                        }
                    }
                }

                return FurthestRightObj.WorldPosition;
            }
        }

        public const float kLeftMaxScroll = -11.6F;
    }
}
