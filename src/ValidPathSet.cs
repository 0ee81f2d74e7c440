using System.Collections.Generic;

/// <summary>
/// The paths the pathfinder found that still hold, one per start and destination.
/// </summary>
public class ValidPathSet {

	private Dictionary<HexCell, Dictionary<HexCell, List<HexCell>>> pathsByStart = new Dictionary<HexCell, Dictionary<HexCell, List<HexCell>>>();

	/// <summary>
	/// An independent copy: changing either set leaves the other as it was.
	/// </summary>
	public ValidPathSet Duplicate() {
		ValidPathSet copy = new ValidPathSet();
		foreach (KeyValuePair<HexCell, Dictionary<HexCell, List<HexCell>>> start in pathsByStart) {
			foreach (KeyValuePair<HexCell, List<HexCell>> path in start.Value) {
				copy.SetPath(start.Key, path.Key, new List<HexCell>(path.Value));
			}
		}
		return copy;
	}

	/// <summary>
	/// Forgets every path that goes through the cell.
	/// </summary>
	public void InvalidatePathsWithCell(HexCell cell) {
		foreach (Dictionary<HexCell, List<HexCell>> paths in pathsByStart.Values) {
			List<HexCell> stale = new List<HexCell>();
			foreach (KeyValuePair<HexCell, List<HexCell>> path in paths) {
				if (path.Value.Contains(cell)) {
					stale.Add(path.Key);
				}
			}
			foreach (HexCell destination in stale) {
				paths.Remove(destination);
			}
		}
	}

	public List<HexCell> GetPath(HexCell start, HexCell destination) {
		Dictionary<HexCell, List<HexCell>> paths;
		List<HexCell> path = null;
		if (pathsByStart.TryGetValue(start, out paths)) {
			paths.TryGetValue(destination, out path);
		}
		return path;
	}

	/// <summary>
	/// Records the path from start to destination; null forgets it.
	/// </summary>
	public void SetPath(HexCell start, HexCell destination, List<HexCell> path) {
		Dictionary<HexCell, List<HexCell>> paths;
		if (!pathsByStart.TryGetValue(start, out paths)) {
			paths = new Dictionary<HexCell, List<HexCell>>();
			pathsByStart[start] = paths;
		}
		if (path == null) {
			paths.Remove(destination);
		} else {
			paths[destination] = path;
		}
	}
}
