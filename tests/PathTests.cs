/*
 * Tests path finding, placement refusal, the road mesh, cell picking and the path cache on a small
 * hex level. Ground lays out a 5 × 5 LinkedGrid with a spawn cell left of the middle row and the
 * base right of it. The open route is therefore the spawn, five middle cells and the base. Level
 * adds gold, a tower factory, trees, a road builder and the cell function library on top. Cells
 * are blocked either by setting a tower directly with Wall or by building through the library, and
 * the tests compare the routes from FindPathFrom with those kept in the finder's ValidPathSet.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PathTests
{
	// A level's ground: a 5 × 5 LinkedGrid whose outside spawn cell (left of column 0) and base
	// cell (right of column 4), cell views like the grid's, are linked to the middle row, and the
	// level's Pathfinder; stepped two frames, or none for a scene that gets more before its first.
	internal static LinkedGrid Ground(out SpawnCell spawn, out HexCell baseCell, out Pathfinder finder, int frames = 2)
	{
		spawn = new GameObject("spawn").AddComponent<SpawnCell>();
		spawn.gameObject.AddComponent<HexCellView>();
		// The spawn sits at x -36 and the base at x 180, both at z 104, level with the middle-row
		// cells they link to.
		spawn.transform.position = new Vector3(-36, 0, 104);
		baseCell = new GameObject("base").AddComponent<HexCell>();
		baseCell.gameObject.AddComponent<HexCellView>();
		baseCell.transform.position = new Vector3(180, 0, 104);
		spawn.baseCell = baseCell;
		LinkedGrid grid = new GameObject("grid").AddComponent<LinkedGrid>();
		grid.columns = 5;
		grid.rows = 5;
		grid.externalCells = new List<HexCell> { spawn, baseCell };
		// linkedCellIndex pairs with externalCells by position: the spawn joins column 0, row 2,
		// and the base joins column 4, row 2.
		grid.linkedCellIndex = new List<Vector2> { new Vector2(0, 2), new Vector2(4, 2) };
		finder = new GameObject("pathfinder").AddComponent<Pathfinder>();
		Engine.Step(frames);
		return grid;
	}

	static void Wall(HexCell cell)
	{
		// Setting tower directly, without going through any library, is enough for FindPathFrom to
		// route around the cell.
		cell.tower = new GameObject("tower").AddComponent<Tower>();
	}

	[Fact]
	public void RouteBendsRoundARowOfTowersAndIsNullOnceTheBaseIsWalledOff()
	{
		Engine.Reset();
		SpawnCell spawn; HexCell baseCell; Pathfinder finder;
		LinkedGrid grid = Ground(out spawn, out baseCell, out finder);

		List<HexCell> straight = finder.FindPathFrom(spawn, baseCell);
		// 7 = spawn + five middle-row cells + base, and hexCells is indexed [column][row], so
		// straight[1] is column 0 and straight[5] is column 4.
		Assert.Equal(7, straight.Count);
		Assert.Same(grid.hexCells[0][2], straight[1]);
		Assert.Same(grid.hexCells[4][2], straight[5]);

		// Towers on rows 0 to 3 of column 2 leave only row 4 open. The route must pass [2][4] and
		// grows past 7 cells.
		for (int j = 0; j < 4; j++) Wall(grid.hexCells[2][j]);
		List<HexCell> bent = finder.FindPathFrom(spawn, baseCell);
		Assert.Contains(grid.hexCells[2][4], bent);
		Assert.True(bent.Count > 7);
		Assert.DoesNotContain(bent, c => c.tower != null);
		Assert.Same(baseCell, bent.Last());

		// Walling row 4 as well cuts the base off, so FindPathFrom returns null.
		Wall(grid.hexCells[2][4]);
		Assert.Null(finder.FindPathFrom(spawn, baseCell));
	}

	/// <summary>
	/// Each prototype costs 100 of the given resource.
	/// </summary>
	static Tower Prototype(string type, Resource resource)
	{
		GameObject go = Engine.Prefab(type);
		Tower tower = go.AddComponent<Tower>();
		tower.towerType = type;
		TowerCost cost = go.AddComponent<TowerCost>();
		cost.cost = 100;
		cost.resource = resource;
		return tower;
	}

	// The rest of an action-bar level: resource, tower factory, road, trees, enemies and the
	// cell function library that places towers.
	static DiffusionCellFunctionLibrary Level(SpawnCell spawn, LinkedGrid grid, Pathfinder finder, out Resource gold)
	{
		gold = new GameObject("gold").AddComponent<Resource>();
		gold.initialQuantity = gold.maxQuantity = 1000;
		DiffusionTowerFactory factory = new GameObject("factory").AddComponent<DiffusionTowerFactory>();
		factory.pathfinder = finder;
		factory.churchTower = Prototype("church", gold);
		factory.watchTower = Prototype("watch", gold);
		factory.wizardTower = Prototype("wizard", gold);
		factory.housesTower = Prototype("houses", gold);
		factory.stoneHenge = Prototype("stoneHenge", gold);
		TreeManager trees = new GameObject("trees").AddComponent<TreeManager>();
		trees.grid = grid;
		RoadBuilder road = new GameObject("road builder").AddComponent<RoadBuilder>();
		road.pathFinder = finder;
		road.spawnCell = spawn;
		road.treeManager = trees;
		DiffusionCellFunctionLibrary library = new GameObject("cells").AddComponent<DiffusionCellFunctionLibrary>();
		library.towerFactory = factory;
		library.enemyCollection = new GameObject("enemies").AddComponent<ActiveEnemyCollection>();
		library.spawnCells = new List<SpawnCell> { spawn };
		library.builder = road;
		library.treeManager = trees;
		// Two steps let the new components start, and the road builder lays the road that Road()
		// finds.
		Engine.Step(2);
		return library;
	}

	static Mesh Road()
	{
		// Finds the one live object named "road" and returns its mesh. The go check skips
		// destroyed objects, and Single fails if there are none or several.
		return Engine.Scene.Single(go => go && go.name == "road").GetComponent<MeshFilter>().mesh;
	}

	[Fact]
	public void WallingOffPlacementIsRefusedBesideAnAcceptedOne()
	{
		Engine.Reset();
		SpawnCell spawn; HexCell baseCell; Pathfinder finder; Resource gold;
		LinkedGrid grid = Ground(out spawn, out baseCell, out finder);
		DiffusionCellFunctionLibrary library = Level(spawn, grid, finder, out gold);
		DiffusionTowerFactory factory = (DiffusionTowerFactory)library.towerFactory;
		HexCell refused = null;
		library.BlockingActionAttempt += (cell, e) => refused = cell;

		// The first church costs 100, leaving 900 gold, and the church's price then rises to 115.
		library.BuildTowerOfType(factory.churchTower, grid.hexCells[2][0]);
		Assert.NotNull(grid.hexCells[2][0].tower);
		Assert.Equal(900, gold.Quantity, 3);
		Assert.Equal(115, factory.churchTower.GetComponent<TowerCost>().cost, 3);
		Assert.Null(refused);

		// Watch towers on rows 1 to 3 leave row 4 of column 2 as the only way through.
		for (int j = 1; j < 4; j++) library.BuildTowerOfType(factory.watchTower, grid.hexCells[2][j]);
		float left = gold.Quantity;
		// A church there would wall off the base. The library raises BlockingActionAttempt with
		// that cell and leaves the tower, passability, gold, price and route unchanged.
		library.BuildTowerOfType(factory.churchTower, grid.hexCells[2][4]);
		Assert.Same(grid.hexCells[2][4], refused);
		Assert.Null(grid.hexCells[2][4].tower);
		Assert.True(grid.hexCells[2][4].isPassable);
		Assert.Equal(left, gold.Quantity);
		Assert.Equal(115, factory.churchTower.GetComponent<TowerCost>().cost, 3);
		Assert.Contains(grid.hexCells[2][4], finder.FindPathFrom(spawn, baseCell));

		// A tower with no TowerCost is built for nothing.
		library.BuildTowerOfType(Engine.Prefab("free").AddComponent<Tower>(), grid.hexCells[0][0]);
		Assert.NotNull(grid.hexCells[0][0].tower);
		Assert.Equal(left, gold.Quantity);
	}

	[Fact]
	public void RoadMeshFollowsThePathAndIsRebuiltWhenAPlacementChangesIt()
	{
		Engine.Reset();
		SpawnCell spawn; HexCell baseCell; Pathfinder finder; Resource gold;
		LinkedGrid grid = Ground(out spawn, out baseCell, out finder);
		DiffusionCellFunctionLibrary library = Level(spawn, grid, finder, out gold);

		// A path of 7 cells: BezierPath takes 8 points a span, the last two spans as one curve,
		// and the end point: 8 × 6 + 1 = 49 points, two vertices each, the last pair at the base.
		Mesh road = Road();
		// 98 = 49 points × 2 vertices. The last pair straddles the base, so their midpoint is its
		// position.
		Assert.Equal(98, road.vertexCount);
		Assert.True(baseCell.transform.position == (road.vertices[96] + road.vertices[97]) * 0.5f);
		Assert.All(road.normals, n => Assert.Equal(Vector3.up, n));

		// Churches on rows 1 to 3 of column 2 push the route around them. After one step the road
		// is rebuilt for the new length by the same formula; for example, 7 cells give 2 × (8 × 6
		// + 1) = 98.
		for (int j = 1; j < 4; j++)
			library.BuildTowerOfType(((DiffusionTowerFactory)library.towerFactory).churchTower, grid.hexCells[2][j]);
		Engine.Step();
		int cells = finder.FindPathFrom(spawn, baseCell).Count;
		Assert.True(cells > 7);
		Assert.Equal(2 * (8 * (cells - 1) + 1), Road().vertexCount);

		// A tower beside the spawn cell, the path's first, is turned to it.
		spawn.neighbors.Add(grid.hexCells[0][1]);
		grid.hexCells[0][1].neighbors.Add(spawn);
		library.BuildTowerOfType(((DiffusionTowerFactory)library.towerFactory).watchTower, grid.hexCells[0][1]);
		Transform tower = grid.hexCells[0][1].tower.transform;
		Assert.True(Vector3.Dot(tower.forward, (spawn.transform.position - tower.position).normalized) > .99f);
	}

	[Fact]
	public void ClickAndDoubleClickOnACellReachTheirActions()
	{
		Engine.Reset();
		// activeGrids is static, so grids left from earlier tests are cleared before this grid
		// registers.
		HexGrid.activeGrids.Clear();
		SpawnCell spawn; HexCell baseCell; Pathfinder finder;
		LinkedGrid grid = Ground(out spawn, out baseCell, out finder);
		GameObject eye = new GameObject("camera");
		Camera camera = eye.AddComponent<Camera>();
		// The camera hangs 300 above (72, 104), halfway between spawn and base, and looks straight
		// down, so the whole grid projects onto the screen.
		eye.transform.position = new Vector3(72, 300, 104);
		eye.transform.rotation = Quaternion.Euler(90, 0, 0);
		CellSelection selection = new GameObject("selection").AddComponent<CellSelection>();
		selection.hexGrid = grid;
		selection.colorHandler = new GameObject("colours").AddComponent<CellColorHandler>();
		selection.colorHandler.managedGrid = grid;
		InspectionTool inspection = new GameObject("inspection").AddComponent<InspectionTool>();
		inspection.cellSelectionController = selection;
		// The target gets a tower with a range sphere, so hovering over it can show the sphere.
		HexCell target = grid.hexCells[3][1];
		Wall(target);
		GameObject sphere = new GameObject("range");
		sphere.AddComponent<MeshFilter>();
		target.tower.rangeSphere = sphere.AddComponent<RangeSphere>();
		HexCell clicked = null, doubled = null;
		selection.ClickAction += (cell, e) => clicked = cell;
		selection.DoubleClickAction += (cell, e) => doubled = cell;
		Engine.Step(2);

		// Hovering over the projected centre of the target selects its view, makes it the only
		// visible view and shows the tower's range sphere.
		Vector3 screen = CameraTests.ScreenPoint(camera, target.transform.position);
		Engine.MoveMouse(screen.x, screen.y);
		Engine.Step();
		Assert.Same(target.GetComponent<HexCellView>(), selection.SelectedCell);
		Assert.True(target.GetComponent<HexCellView>().Visible);
		Assert.Equal(1, grid.cellViews.Count(v => v.Visible));
		Assert.True(target.tower.rangeSphere.Visible);

		// The first press and release counts as a click and not a double click. A second pair
		// right after it counts as a double click on the same cell.
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
		Assert.Same(target, clicked);
		Assert.Null(doubled);
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
		Assert.Same(target, doubled);

		// Hovering over another cell moves the selection there and hides the first tower's range
		// sphere.
		screen = CameraTests.ScreenPoint(camera, grid.hexCells[1][1].transform.position);
		Engine.MoveMouse(screen.x, screen.y);
		Engine.Step();
		Assert.Same(grid.hexCells[1][1].GetComponent<HexCellView>(), selection.SelectedCell);
		Assert.False(target.tower.rangeSphere.Visible);
	}

	[Fact]
	public void StaleCachedPathThroughANewTowerIsNotReturned()
	{
		Engine.Reset();
		SpawnCell spawn; HexCell baseCell; Pathfinder finder;
		LinkedGrid grid = Ground(out spawn, out baseCell, out finder);
		// This call leaves the route in the finder's cache. cached[3] is a middle-row cell on that
		// route.
		List<HexCell> cached = finder.FindPathFrom(spawn, baseCell);
		HexCell blocked = cached[3];

		Wall(blocked);
		// Asked again after the Wall, the finder returns a route that avoids the new tower instead
		// of the cached one.
		List<HexCell> path = finder.FindPathFrom(spawn, baseCell);
		Assert.NotNull(path);
		Assert.DoesNotContain(blocked, path);
	}

	[Fact]
	public void InvalidatingOnADuplicateLeavesTheOriginalSet()
	{
		Engine.Reset();
		SpawnCell spawn; HexCell baseCell; Pathfinder finder;
		LinkedGrid grid = Ground(out spawn, out baseCell, out finder);
		List<HexCell> path = finder.FindPathFrom(spawn, baseCell);
		// The cells are copied first, so the comparison below does not depend on the list the set
		// hands out.
		List<HexCell> cells = path.ToList();

		// Invalidating in the duplicate drops the route there only, and the finder's own set still
		// gives the same cells.
		ValidPathSet copy = finder.validPaths.Duplicate();
		copy.InvalidatePathsWithCell(path[3]);
		Assert.Null(copy.GetPath(spawn, baseCell));
		Assert.Equal(cells, finder.validPaths.GetPath(spawn, baseCell));
	}
}
