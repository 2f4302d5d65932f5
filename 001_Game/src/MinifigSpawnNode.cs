/*
 * Tracks one spawn position and the minifig standing on it, remembering the last occupant after
 * the slot is emptied.
 */
using conditional = System.Diagnostics.ConditionalAttribute;
using Ixtarex.Engine;

namespace Game
{
    public class MinifigSpawnNode
    {
        public GameObject SpawnNode { get; set; }
        public MinifigAPControllerFrontEnd MinifigOnNode { get; set; }
        public MinifigAPControllerFrontEnd RecentlyDeceasedFig { get; private set; }
        /// <summary>
        /// A slot is free whenever no minifig is assigned.
        /// </summary>
        public bool IsSlotAvailable { get => MinifigOnNode == null; }

        /// <summary>
        /// Passing null empties the slot without touching RecentlyDeceasedFig; a non-null minifig
        /// is moved to the node's local position, linked back to this node, and clears the
        /// remembered previous occupant.
        /// </summary>
        public void SetMinifig(MinifigAPControllerFrontEnd controller)
        {
            MinifigOnNode = controller;
            if(controller != null)
            {
                MinifigOnNode.GameObject.LocalPosition = SpawnNode.LocalPosition;
                MinifigOnNode.SpawnNodeRef = this;
                RecentlyDeceasedFig = null;
            }
        }
        /// <summary>
        /// Keeps the departing minifig as RecentlyDeceasedFig before freeing the slot.
        /// </summary>
        public void ResetNode()
        {
            RecentlyDeceasedFig = MinifigOnNode;
            MinifigOnNode = null;
        }

        private void OnMinifigKilled(object sender, MinifigAPController controller)
        {
            MinifigOnNode.OnMinifigKilled -= OnMinifigKilled;
            RecentlyDeceasedFig = MinifigOnNode;
            MinifigOnNode = null;
        }
        public MinifigSpawnNode(GameObject spawnNode)
        {
            SpawnNode = spawnNode;
        }

    }

}
