// Replaces the MapNav Kit grid/pathfinding package (PLYoung): the square grid the game uses.
using System.Collections.Generic;
using UnityEngine;

namespace MapNavKit {
	public class MapNavNodeLink {
		public int nodeIdx;
		public int data;
	}

	public class MapNavNode {
		public int idx;
		public int h;
		public bool isValid = true;
		public Vector3 localPosition;
		public MapNavNodeLink[] linkData;
		internal MapNavBase map;

		/// <summary>The map's world position plus localPosition.</summary>
		public Vector3 position => map.transform.position + localPosition;

		public MapNavNodeLink GetLinkData(int nodeIdx) {
			if (linkData == null) return null;
			foreach (MapNavNodeLink l in linkData)
				if (l.nodeIdx == nodeIdx) return l;
			return null;
		}

		/// <summary>Sets the link data between this node and nodeIdx on both nodes.</summary>
		public void UpdateOrCreateLinkData(int nodeIdx, int data, MapNavBase map) {
			SetLink(nodeIdx, data);
			map.grid[nodeIdx].SetLink(idx, data);
		}

		void SetLink(int nodeIdx, int data) {
			MapNavNodeLink l = GetLinkData(nodeIdx);
			if (l == null) {
				l = new MapNavNodeLink { nodeIdx = nodeIdx };
				linkData = linkData == null ? new[] { l } : [.. linkData, l];
			}
			l.data = data;
		}
	}

	public class MapNavBase : MonoBehaviour {
		public MapNavNode[] grid;

		public delegate float NodeCostCallback(MapNavNode from, MapNavNode to);

		/// <summary>Hook called after the grid was built (created) or changed; the base does nothing.</summary>
		public virtual void OnGridChanged(bool created) { }
	}

	/// <summary>A size x size grid, row = idx / size, column = idx % size, with 8 neighbours per node.</summary>
	public class MapNavSquare : MapNavBase {
		int size;

		/// <summary>One node per block object, placed where the block is relative to the map, h from its height.</summary>
		public void CreateGrid(GameObject[] nodes, int size) {
			this.size = size;
			grid = new MapNavNode[nodes.Length];
			for (int i = 0; i < nodes.Length; i++) {
				Vector3 local = nodes[i].transform.position - transform.position;
				grid[i] = new MapNavNode { idx = i, h = Mathf.RoundToInt(local.y), localPosition = local, map = this };
			}
			OnGridChanged(true);
		}

		/// <summary>Steps between two nodes when diagonal steps count as one.</summary>
		public int Distance(int idx1, int idx2) {
			return Mathf.Max(Mathf.Abs(idx1 / size - idx2 / size), Mathf.Abs(idx1 % size - idx2 % size));
		}

		/// <summary>
		/// A* from start to end (Chebyshev heuristic, for step costs of 1 or more); callback gives each step's
		/// cost, 0 or less blocks it. The path leaves start out and ends with end; it is empty for a null end,
		/// start == end, or no way through.
		/// </summary>
		public List<MapNavNode> Path(MapNavNode start, MapNavNode end, NodeCostCallback callback) {
			List<MapNavNode> path = new List<MapNavNode>();
			if (start == null || end == null || start == end) return path;
			float[] cost = new float[grid.Length];
			int[] from = new int[grid.Length];
			for (int i = 0; i < cost.Length; i++) cost[i] = float.MaxValue;
			cost[start.idx] = 0f;
			PriorityQueue<int, float> open = new PriorityQueue<int, float>();
			open.Enqueue(start.idx, Distance(start.idx, end.idx));
			while (open.TryDequeue(out int cur, out float prio)) {
				if (cur == end.idx) break;
				if (prio - Distance(cur, end.idx) > cost[cur]) continue;
				int r = cur / size, c = cur % size;
				for (int dr = -1; dr <= 1; dr++)
					for (int dc = -1; dc <= 1; dc++) {
						int nr = r + dr, nc = c + dc;
						if ((dr == 0 && dc == 0) || nr < 0 || nc < 0 || nr >= size || nc >= size) continue;
						MapNavNode next = grid[nr * size + nc];
						if (!next.isValid) continue;
						float step = callback(grid[cur], next);
						if (step <= 0f || cost[cur] + step >= cost[next.idx]) continue;
						cost[next.idx] = cost[cur] + step;
						from[next.idx] = cur;
						open.Enqueue(next.idx, cost[next.idx] + Distance(next.idx, end.idx));
					}
			}
			if (cost[end.idx] == float.MaxValue) return path;
			for (int i = end.idx; i != start.idx; i = from[i]) path.Add(grid[i]);
			path.Reverse();
			return path;
		}
	}
}
