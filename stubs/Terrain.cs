// Stand-in for the Unity engine's terrain: not Unity. A heightmap over the terrain data's size
// (set by the scene), its trees, height sampling relative to the terrain's position, and a
// collider that raycasts against that surface.
namespace UnityEngine
{
	public struct TreeInstance
	{
		public Vector3 position;
	}

	public class TerrainData : Object
	{
		float[,] heights = new float[1, 1];
		public Vector3 size = new Vector3(1000, 600, 1000);
		public TreeInstance[] treeInstances = new TreeInstance[0];

		public int heightmapResolution
		{
			get { return heights.GetLength(0); }
			set { heights = new float[value, value]; }
		}

		// Heights are normalized (0 to 1 of size.y), indexed [z, x] as in Unity.
		public void SetHeights(int xBase, int yBase, float[,] values)
		{
			for (int y = 0; y < values.GetLength(0); y++)
				for (int x = 0; x < values.GetLength(1); x++)
					heights[yBase + y, xBase + x] = values[y, x];
		}

		internal float HeightAt(float u, float v)
		{
			int n = heights.GetLength(0);
			if (n < 2) return heights[0, 0] * size.y;
			float fx = Mathf.Clamp01(u) * (n - 1), fz = Mathf.Clamp01(v) * (n - 1);
			int x0 = Mathf.Min((int)fx, n - 2), z0 = Mathf.Min((int)fz, n - 2);
			float tx = fx - x0, tz = fz - z0;
			float h0 = heights[z0, x0] + (heights[z0, x0 + 1] - heights[z0, x0]) * tx;
			float h1 = heights[z0 + 1, x0] + (heights[z0 + 1, x0 + 1] - heights[z0 + 1, x0]) * tx;
			return (h0 + (h1 - h0) * tz) * size.y;
		}
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;

		// The last enabled terrain in the scene.
		public static Terrain activeTerrain
		{
			get
			{
				Terrain found = null;
				foreach (GameObject go in Engine.scene)
				{
					if (go.destroyed || !go.active) continue;
					Terrain t = go.GetComponent<Terrain>();
					if (t != null && t.enabled) found = t;
				}
				return found;
			}
		}

		public float SampleHeight(Vector3 worldPosition)
		{
			if (terrainData == null) return 0;
			Vector3 local = worldPosition - transform.position;
			return terrainData.HeightAt(local.x / terrainData.size.x, local.z / terrainData.size.z);
		}
	}

	public class TerrainCollider : Collider
	{
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Terrain terrain = GetComponent<Terrain>();
			if (terrain == null || terrain.terrainData == null) return false;
			float step = Mathf.Max(0.05f, terrain.terrainData.size.x / 4096f);
			float limit = Mathf.Min(distance, 100000f);
			float previous = 0;
			for (float t = 0; t <= limit; t += step)
			{
				Vector3 p = ray.GetPoint(t);
				if (p.y <= terrain.SampleHeight(p) + terrain.transform.position.y)
				{
					// Refine between the last point above the surface and this one.
					float lo = previous, hi = t;
					for (int i = 0; i < 20; i++)
					{
						float mid = (lo + hi) / 2;
						Vector3 m = ray.GetPoint(mid);
						if (m.y <= terrain.SampleHeight(m) + terrain.transform.position.y) hi = mid; else lo = mid;
					}
					hitInfo.point = ray.GetPoint(hi);
					hitInfo.distance = hi;
					hitInfo.normal = Vector3.up;
					hitInfo.collider = this;
					return true;
				}
				previous = t;
				if (step < 1 && t > 10) step = Mathf.Min(step * 1.05f, 2);
			}
			return false;
		}
	}
}
