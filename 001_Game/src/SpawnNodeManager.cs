/*
 * Maps spawn locations to spawn nodes found among a container's children and answers which nodes
 * are free or hold a given minifig. Reset clears the minifig from every node.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game {
	public class SpawnNodeManager {
		private Dictionary<NodeSpawnLocation, MinifigSpawnNode> mNodes = new Dictionary<NodeSpawnLocation, MinifigSpawnNode>();

		public int AvailableNodeCount => mNodes.Values.Where( x => x.IsSlotAvailable ).Count();

		public SpawnNodeManager( GameObject nodeContainer ) {
			// Index 0 matches a child whose name contains "Leader", and other indices match by
			// their number; the first match is used, and indices with no match get no entry.
			for (int i = 0; i < 7; i++) {
				string nodeKey = i == 0 ? "Leader" : i.ToString();
				var matches = nodeContainer.Children.Where( c => c.Name.Contains( nodeKey ) );
				var x = matches.Any() ? matches.First() : null;
				if(x != null){
					mNodes.Add( (NodeSpawnLocation)i, new MinifigSpawnNode( nodeContainer.Children.Where( c => c.Name.Contains( nodeKey ) ).First() ) );
				}
			}
		}

		/// <summary>
		/// Uses the indexer, so a location with no node throws KeyNotFoundException, whereas
		/// GetNode returns null.
		/// </summary>
		public bool IsNodeAvailable( NodeSpawnLocation location ) => mNodes[location].IsSlotAvailable;

		public MinifigSpawnNode GetNode( NodeSpawnLocation location ) {
			if(location == NodeSpawnLocation.FirstAvailable) {
				var availableNodes = mNodes.Where( node => node.Value.IsSlotAvailable );
				if (availableNodes != null && availableNodes.Any()) {
					return availableNodes.First().Value;
				} else {
					return null;
				}
			} else {
				return mNodes.ContainsKey( location ) ? mNodes[location] : null;
			}
		}

		public MinifigSpawnNode GetMinifigsNode( MinifigAPControllerFrontEnd fig ) {

			MinifigSpawnNode node = null;

			// A node's recently deceased minifig also matches, so a fig that has just died still
			// finds its node.
			var nodes = mNodes.Values
					.Where( n => n.MinifigOnNode == fig
					          || n.RecentlyDeceasedFig == fig );
			if(nodes.Any()) {
				node = nodes.First();
			}

			return node;
		}

		public MinifigSpawnNode GetAvailableNodeAtLocation( NodeSpawnLocation location ) {
			if (location == NodeSpawnLocation.FirstAvailable) {
				var availableNodes = mNodes.Values.Where( x => x.IsSlotAvailable );
				if (availableNodes.Any()) {
					return availableNodes.First();
				}
			} else {
				// As in IsNodeAvailable, a location with no node throws here.
				if (mNodes[location].IsSlotAvailable) {
					return mNodes[location];
				}
			}
			return null;
		}

		public void Reset() {
			foreach(var node in mNodes.Values) {
				node.SetMinifig( null );
			}
		}
	}
}
