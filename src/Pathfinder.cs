using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds the shortest way along neighbour links between two cells, round cells that are not
/// passable or hold a blocking tower, and keeps the paths it found in validPaths.
/// </summary>
public class Pathfinder : MonoBehaviour {

	public ValidPathSet validPaths = new ValidPathSet();

	public List<HexCell> FindPathFrom(HexCell start, HexCell destination) {
		return FindPathFrom(start, destination, validPaths);
	}

	/// <summary>
	/// Sets the estimate to the sum of the squared distances between consecutive cells of the
	/// path, the amount PathFollower takes off step by step.
	/// </summary>
	public List<HexCell> FindPathFrom(HexCell start, HexCell destination, ValidPathSet paths, ref float estimatedDistanceRemainingSquared) {
		List<HexCell> path = FindPathFrom(start, destination, paths);
		estimatedDistanceRemainingSquared = 0;
		if (path != null) {
			for (int i = 1; i < path.Count; i++) {
				estimatedDistanceRemainingSquared += (path[i].transform.position - path[i - 1].transform.position).sqrMagnitude;
			}
		}
		return path;
	}

	/// <summary>
	/// The cells from start to destination, both included, or null when there is no way. A path
	/// recorded in paths is reused while every cell of it can still be entered.
	/// </summary>
	public List<HexCell> FindPathFrom(HexCell start, HexCell destination, ValidPathSet paths) {
		List<HexCell> path = paths.GetPath(start, destination);
		if (path != null && IsClear(path, destination)) {
			return path;
		}
		path = Search(start, destination);
		paths.SetPath(start, destination, path);
		return path;
	}

	private bool CanEnter(HexCell cell, HexCell destination) {
		// The destination holds the base, so it can always be entered.
		return cell == destination || (cell.isPassable && (cell.tower == null || !cell.tower.blocking));
	}

	private bool IsClear(List<HexCell> path, HexCell destination) {
		for (int i = 1; i < path.Count; i++) {
			if (path[i] == null || !CanEnter(path[i], destination)) {
				return false;
			}
		}
		return true;
	}

	// Dijkstra's search, by the distance between cell positions.
	private List<HexCell> Search(HexCell start, HexCell destination) {
		Dictionary<HexCell, float> distance = new Dictionary<HexCell, float>();
		Dictionary<HexCell, HexCell> previous = new Dictionary<HexCell, HexCell>();
		List<HexCell> open = new List<HexCell>();
		HashSet<HexCell> closed = new HashSet<HexCell>();
		distance[start] = 0;
		open.Add(start);

		while (open.Count > 0) {
			HexCell current = open[0];
			foreach (HexCell cell in open) {
				if (distance[cell] < distance[current]) {
					current = cell;
				}
			}
			open.Remove(current);
			closed.Add(current);

			if (current == destination) {
				List<HexCell> path = new List<HexCell>();
				for (HexCell cell = destination; cell != start; cell = previous[cell]) {
					path.Add(cell);
				}
				path.Add(start);
				path.Reverse();
				return path;
			}

			foreach (HexCell neighbor in current.neighbors) {
				if (neighbor == null || closed.Contains(neighbor) || !CanEnter(neighbor, destination)) {
					continue;
				}
				float throughCurrent = distance[current] + Vector3.Distance(current.transform.position, neighbor.transform.position);
				float known;
				if (!distance.TryGetValue(neighbor, out known)) {
					open.Add(neighbor);
					known = float.MaxValue;
				}
				if (throughCurrent < known) {
					distance[neighbor] = throughCurrent;
					previous[neighbor] = current;
				}
			}
		}
		return null;
	}
}
