using UnityEngine;

/// <summary>
/// Geometry on the ground plane: cell corners lie on it, and heights (y) are ignored.
/// </summary>
public static class SGeometry {

	/// <summary>
	/// Whether the point's (x, z) lies inside the polygon's (x, z) outline, by counting the edges
	/// that a line from the point in +x crosses.
	/// </summary>
	public static bool PointInPoly(Vector3 point, Vector3[] polygon) {
		bool inside = false;
		for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++) {
			Vector3 a = polygon[i];
			Vector3 b = polygon[j];
			if ((a.z > point.z) != (b.z > point.z) &&
				point.x < (b.x - a.x) * (point.z - a.z) / (b.z - a.z) + a.x) {
				inside = !inside;
			}
		}
		return inside;
	}

	/// <summary>
	/// The point where the ray from the main camera through a screen position meets the ground
	/// plane y = 0.
	/// </summary>
	public static Vector3 OribitalPlanePoint(Vector3 screenPosition) {
		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		if (Mathf.Abs(ray.direction.y) < 1e-6f) {
			return new Vector3(ray.origin.x, 0, ray.origin.z);
		}
		return ray.GetPoint(-ray.origin.y / ray.direction.y);
	}
}
