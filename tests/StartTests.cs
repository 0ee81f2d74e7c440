/*
 * Builds hex grids and inspects the cells, neighbour links, outlines and bounds that result. The
 * first test uses the default grid that Main sets up. The second places grids on a stepped
 * terrain, where cells off the height band are dropped but stay in the lists. Two steps after
 * creation are taken as enough for a grid to be complete.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	static HexCell CellAt(HexCell[] cells, int i, int j)
	{
		// Unity's Vector2 == compares within a tolerance, so float indices match the integers;
		// Single throws if no cell, or more than one, has the index.
		return cells.Single(c => c.index == new Vector2(i, j));
	}

	[Fact]
	public void MainBuildsTheDefaultGridWithItsLinksAndMergedOutlines()
	{
		Engine.Reset();
		new GameObject("Main").AddComponent<Main>();
		Engine.Step(2);

		HexCell[] cells = Engine.Scene.Select(go => go.GetComponent<HexCell>()).Where(c => c != null).ToArray();
		// 390 cells whose bounds start at -24, -20.78 fit 26 columns by 15 rows at radius 24.
		// Width is 25 × 36 + 48 = 948; height is 14.5 × 41.57 + 2 × 20.78 = 644.32.
		Assert.Equal(390, cells.Length);
		// Each link is counted from both of its cells, so the sum is halved.
		Assert.Equal(1089, cells.Sum(c => c.neighbors.Count) / 2);
		Assert.Equal(3, CellAt(cells, 0, 0).neighbors.Count);
		Assert.Equal(6, CellAt(cells, 5, 7).neighbors.Count);
		GameObject outlines = Engine.Scene.Single(go => go.GetComponent<CellOutlineManager>() != null);
		// 390 × 12 vertices, all in one merged outline mesh.
		Assert.Equal(4680, outlines.GetComponent<MeshFilter>().mesh.vertexCount);
		// The grid is reached through the delegate it hooked onto the manager's RenderComplete.
		HexGrid grid = (HexGrid)outlines.GetComponent<CellOutlineManager>().RenderComplete.Target;
		Assert.Same(grid.gameObject, CellAt(cells, 5, 7).transform.parent.gameObject);
		Assert.Equal(-24f, grid.bounds.x, 2);
		Assert.Equal(-20.78f, grid.bounds.y, 2);
		Assert.Equal(948f, grid.bounds.width, 2);
		Assert.Equal(644.32f, grid.bounds.height, 2);
	}

	[Fact]
	public void GridOnTerrainDropsCellsOutsideTheHeightBandAndBoundsTheRest()
	{
		Engine.Reset();
		// A terrain at height 20 whose far corner (x and z above 300) lies at 10.
		GameObject terrainObject = new GameObject("Terrain");
		Terrain terrain = terrainObject.AddComponent<Terrain>();
		terrain.terrainData = new TerrainData { size = new Vector3(1000, 100, 1000), heightmapResolution = 101 };
		float[,] heights = new float[101, 101];
		for (int z = 0; z < 101; z++)
			for (int x = 0; x < 101; x++)
				heights[z, x] = x > 30 && z > 30 ? 0.1f : 0.2f;
		terrain.terrainData.SetHeights(0, 0, heights);

		HexGrid grid = new GameObject("Grid").AddComponent<HexGrid>();
		grid.activeTerrain = terrain;
		grid.columns = 12;
		grid.rows = 10;
		Engine.Step(2);

		// Cell (11, 9) is at x 396 and z 9 × 41.57 = 374, inside the low corner; cell (0, 0) is at
		// the origin, on high ground.
		HexCell low = grid.hexCells[11][9];
		HexCell high = grid.hexCells[0][0];
		// A dropped cell's HexCell compares as false under Unity's Object bool conversion, while
		// its GameObject is still held in cells.
		Assert.False(low);
		Assert.Same(low.gameObject, grid.cells[11][9]);
		Assert.True(high);
		Assert.Equal(120, grid.cells.Sum(column => column.Count));
		HexCell[] valid = grid.hexCells.SelectMany(column => column).Where(c => c).ToArray();
		Assert.True(valid.Length < 120 && valid.Length > 60);
		// No kept cell has a dropped cell as a neighbour, and every outline hangs under a kept
		// cell.
		Assert.DoesNotContain(valid.SelectMany(c => c.neighbors), n => !n);
		Assert.Equal(valid.Length, grid.cellOutlines.Count);
		Assert.DoesNotContain(grid.cellOutlines, o => !o.gameObject.transform.parent.gameObject.GetComponent<HexCell>());

		// Bounds come from the corners of kept cells only, checked with 0.01 slack for float
		// error.
		foreach (HexCell cell in valid)
		{
			foreach (Vector3 corner in cell.GetComponent<HexCellView>().verticies)
			{
				Assert.True(corner.x >= grid.bounds.xMin - 0.01f && corner.x <= grid.bounds.xMax + 0.01f);
				Assert.True(corner.z >= grid.bounds.yMin - 0.01f && corner.z <= grid.bounds.yMax + 0.01f);
			}
		}

		// A grid left without a terrain takes the scene's; with the strip under x 20 lowered,
		// column 0 drops and the bounds start at column 1's left corners, 36 - 24.
		terrain.terrainData.SetHeights(0, 0, new float[101, 2]);
		HexGrid fallback = new GameObject("Fallback").AddComponent<HexGrid>();
		fallback.columns = 12;
		fallback.rows = 10;
		Engine.Step(2);
		Assert.False(fallback.hexCells[0][0]);
		Assert.True(fallback.hexCells[1][0]);
		Assert.Equal(12f, fallback.bounds.xMin, 2);
	}
}
