/*
 * Tests MaxCamera and the components around it by stepping Engine frames with simulated keys,
 * mouse and axes, then reading offsets, angles, positions and transition components. Eye builds a
 * camera with a saved view, so each test starts from a known pitch and distance. ScreenPoint
 * projects world points to mouse coordinates, and ActionBarTests also uses it to hover cells. The
 * tests cover key panning against bounds, edge panning and drag flicks, a transition to a saved
 * state followed by double-click targeting, re-enabling a hand-placed camera, and a camera that
 * follows spawned enemies.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CameraTests
{
	// A level's main camera: a Camera with a MaxCamera and its saved view (distance, pitch), placed
	// so that the target it makes for itself lies at focus; pan rates as a level sets them.
	static MaxCamera Eye(Vector3 focus, float distance, float pitch)
	{
		GameObject eye = new GameObject("Main Camera");
		eye.transform.position = focus - new Vector3(0, 0, 5);
		MaxCameraState view = eye.AddComponent<MaxCameraState>();
		view.desiredDistance = distance;
		view.yDeg = pitch;
		eye.AddComponent<Camera>();
		MaxCamera camera = eye.AddComponent<MaxCamera>();
		camera.baseTranslateRate = 100;
		camera.variableTranslateRate = 500;
		return camera;
	}

	// Where a camera (fieldOfView 60, aspect from Screen) shows a world point: screen pixels, origin bottom-left.
	internal static Vector3 ScreenPoint(Camera camera, Vector3 world)
	{
		// The point is first moved into camera space. h is the half-height of the view at depth 1
		// (tan 30° ≈ 0.577 for a 60° field of view), and w is the half-width after applying the
		// aspect ratio. x and y divided by depth, then by these, run from −1 to 1 across the
		// screen and are mapped to pixels, so a point straight ahead lands at (Screen.width / 2,
		// Screen.height / 2). The depth is returned as z, and the result is a visible point only
		// when z is positive.
		Vector3 local = Quaternion.Inverse(camera.transform.rotation) * (world - camera.transform.position);
		float h = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
		return new Vector3((local.x / local.z / w + 1) / 2 * Screen.width, (local.y / local.z / h + 1) / 2 * Screen.height, local.z);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Passes when the two points are less than 0.01 apart.
		Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " but was " + actual);
	}

	[Fact]
	public void HeldWPansTheOffsetAlongTheGroundAxisUntilTheBoundsStopIt()
	{
		Engine.Reset();
		MaxCamera camera = Eye(Vector3.zero, 100, 45);
		CameraBounds bounds = camera.gameObject.AddComponent<CameraBounds>();
		bounds.minValues = new Vector3(-10, 0, -10);
		bounds.maxValues = new Vector3(10, 0, 10);
		camera.boundsChecker = bounds;
		Engine.Step();
		Assert.Same(camera, MaxCamera.activeCamera);
		// Distance 100 at pitch 45 places the camera at (0, 100 sin 45°, −100 cos 45°) = (0,
		// 70.71, −70.71) around the zero target.
		Near(new Vector3(0, 70.71f, -70.71f), camera.transform.position);

		// Ten frames of held W move the offset forward along z only, to between 1 and 10, and the
		// saved state's offset follows. The camera moves by the same amount, and the bounds
		// maximum of 10 later stops it exactly.
		Engine.PressKey(KeyCode.W);
		Engine.Step(10);
		Assert.True(camera.offset.z > 1 && camera.offset.z < 10);
		Assert.Equal(0, camera.offset.x, 3);
		Assert.Equal(camera.offset, camera.GetComponent<MaxCameraState>().offset);
		Near(new Vector3(0, 70.71f, camera.offset.z - 70.71f), camera.transform.position);

		Engine.Step(100);
		Assert.Equal(10, camera.offset.z);
		Assert.Equal(10, camera.GetComponent<MaxCameraState>().offset.z);
	}

	[Fact]
	public void RestingMouseInTheLeftBandPansLeftAndALeftDragFlicks()
	{
		Engine.Reset();
		MaxCamera camera = Eye(Vector3.zero, 100, 45);
		camera.gameObject.AddComponent<EdgeCameraMove>().camera = camera;
		camera.gameObject.AddComponent<CameraFlick>().maxCamera = camera;
		// A mouse at (512, 384) is outside every edge band, so nothing pans.
		Engine.MoveMouse(512, 384);
		Engine.Step(5);
		Assert.Equal(Vector3.zero, camera.offset);

		// With the button down, a mouse Y axis of 0.05 gives no velocity, while 1 drags the offset
		// to negative z.
		Engine.PressMouse(0);
		Engine.SetAxis("Mouse Y", 0.05f);
		Engine.Step(5);
		Assert.Equal(Vector3.zero, camera.offsetVelocity);
		Engine.SetAxis("Mouse Y", 1);
		Engine.Step(10);
		Assert.True(camera.offset.z < -1);
		Assert.Equal(0, camera.offset.x, 2);

		// After release the flick coasts for 100 frames. Moving the mouse to x 50 then pans left,
		// while z stays where the flick left it to one decimal place.
		Engine.ReleaseMouse(0);
		Engine.SetAxis("Mouse Y", 0);
		Engine.Step(100);
		Vector3 flicked = camera.offset;
		Engine.MoveMouse(50, 384);
		Engine.Step(10);
		Assert.True(camera.offset.x < -1);
		Assert.Equal(flicked.z, camera.offset.z, 1);
	}

	[Fact]
	public void LevelStartTransitionEndsOnItsStateAndADoubleClickTargetsTheCell()
	{
		Engine.Reset();
		MaxCamera camera = Eye(Vector3.zero, 100, 45);
		MaxCameraState start = new GameObject("Start View").AddComponent<MaxCameraState>();
		start.desiredDistance = 200;
		start.xDeg = 30;
		start.yDeg = 60;
		start.offset = new Vector3(20, 0, -10);
		StoneHengeLevelScript level = new GameObject("Level").AddComponent<StoneHengeLevelScript>();
		level.startingState = start;
		level.camera = camera;
		// Five frames in, the level has added a MaxCameraTransition to the start state's object.
		// The offset is 0.2 of the start's, and xDeg 6 is 0.2 of 30, so both advance by the same
		// fraction.
		Engine.Step(5);
		Assert.NotNull(start.GetComponent<MaxCameraTransition>());
		Near(start.offset * 0.2f, camera.offset);
		Assert.Equal(6, camera.xDeg, 2);

		// When the transition ends its component is gone, and the camera sits 200 back from the
		// offset along its (60, 30) heading.
		Engine.Step(30);
		Assert.Null(start.GetComponent<MaxCameraTransition>());
		Assert.Equal(start.offset, camera.offset);
		Assert.Equal(30, camera.xDeg);
		Near(start.offset - Quaternion.Euler(60, 30, 0) * Vector3.forward * 200, camera.transform.position);

		// The level's ground under the camera, picked with CellSelection.
		HexGrid grid = new GameObject("grid").AddComponent<HexGrid>();
		grid.columns = 5;
		grid.rows = 5;
		HexGrid.activeGrids.Clear();
		CellSelection selection = new GameObject("selection").AddComponent<CellSelection>();
		selection.hexGrid = grid;
		DoubleClickMoveCamera mover = new GameObject("mover").AddComponent<DoubleClickMoveCamera>();
		mover.cellSelection = selection;
		mover.maxCamera = camera;
		// A double click on cell (1, 2) makes that cell's view the camera's target. After 30
		// frames the move has finished and the offset is back to zero.
		Engine.Step(3);
		HexCell cell = grid.hexCells[1][2];
		Vector3 screen = ScreenPoint(camera.GetComponent<Camera>(), cell.transform.position);
		Engine.MoveMouse(screen.x, screen.y);
		for (int i = 0; i < 2; i++)
		{
			Engine.PressMouse(0);
			Engine.Step();
			Engine.ReleaseMouse(0);
			Engine.Step();
		}
		Engine.Step(30);
		Assert.Same(cell.GetComponent<HexCellView>().transform, camera.target);
		Assert.Null(camera.GetComponent<MaxCameraTransition>());
		Near(Vector3.zero, camera.offset);

		// A pan key held through a transition does not keep it running; the wheel then zooms once a frame.
		Engine.PressKey(KeyCode.W);
		// After the transition to start, whose distance is 200, one wheel frame of 0.1 leaves
		// desiredDistance at 140.
		camera.gameObject.AddComponent<MaxCameraTransition>().targetState = start;
		Engine.Step(30);
		Assert.Null(camera.GetComponent<MaxCameraTransition>());
		Engine.SetAxis("Mouse ScrollWheel", 0.1f);
		Engine.Step();
		Assert.Equal(140, camera.desiredDistance, 2);
	}

	[Fact]
	public void AHandPlacedCameraKeepsItsHeadingAndTargetWhenReenabledAndLeavesNoHandlerToAWaitingTransition()
	{
		Engine.Reset();
		GameObject eye = new GameObject("Main Camera");
		// The rotation is set before MaxCamera is added, with no Camera or MaxCameraState present.
		// The camera reads its yaw of −30 and pitch of −20 from that rotation.
		eye.transform.rotation = Quaternion.Euler(-20, -30, 0);
		MaxCamera camera = eye.AddComponent<MaxCamera>();
		Engine.Step();
		Assert.Equal(-30, camera.xDeg, 2);
		Assert.Equal(-20, camera.yDeg, 2);
		Near(Quaternion.Euler(-20, -30, 0) * Vector3.forward, eye.transform.forward);

		Transform target = camera.target;
		camera.enabled = false;
		MaxCameraState view = new GameObject("View").AddComponent<MaxCameraState>();
		view.desiredDistance = 5;
		// The handlers on the static CameraReady event are counted before a transition waits on
		// the disabled camera. The count must match after the transition runs, with the same
		// target and a single "Cam Target" object.
		int handlers = MaxCamera.CameraReady == null ? 0 : MaxCamera.CameraReady.GetInvocationList().Length;
		view.gameObject.AddComponent<MaxCameraTransition>().targetState = view;
		Engine.Step();
		camera.enabled = true;
		Engine.Step(30);
		Assert.Null(view.GetComponent<MaxCameraTransition>());
		Assert.Equal(0, camera.xDeg);
		Assert.Same(target, camera.target);
		Assert.Single(Engine.Scene, o => o.name == "Cam Target");
		Assert.Equal(handlers, MaxCamera.CameraReady == null ? 0 : MaxCamera.CameraReady.GetInvocationList().Length);
	}

	[Fact]
	public void TrackerFollowsTheFifthEnemySpawnedNotTheFourth()
	{
		Engine.Reset();
		// The static spawn events are cleared so that handlers from earlier tests do not reach
		// this spawn.
		SpawnCell.EnemySpawnAnywhere = null;
		SpawnCell.SpecificEnemySpawnAnywhere = null;
		SpawnCell spawn = new GameObject("spawn").AddComponent<SpawnCell>();
		GameObject prototype = Engine.Prefab("enemy");
		prototype.AddComponent<Rigidbody>().useGravity = false;
		Enemy enemy = prototype.AddComponent<Enemy>();
		GameObject eye = new GameObject("tracker");
		eye.AddComponent<Rigidbody>().useGravity = false;
		eye.AddComponent<TrackEnemyCamera>().cell = spawn;
		Engine.Step();

		List<Enemy> spawned = new List<Enemy>();
		// Four spawns placed ahead along z leave the tracker still, facing its default forward.
		for (int i = 1; i <= 4; i++)
		{
			spawned.Add(spawn.Spawn(enemy));
			spawned[i - 1].transform.position = new Vector3(0, 0, 10 * i);
		}
		Engine.Step(3);
		Assert.Equal(Vector3.zero, eye.GetComponent<Rigidbody>().velocity);
		Assert.Equal(Vector3.forward, eye.transform.forward);

		// The fifth spawn, placed at x 30, turns the tracker to face +x and gives it velocity
		// along x only. Gravity is off, so that velocity comes from the tracking alone.
		Enemy fifth = spawn.Spawn(enemy);
		fifth.transform.position = new Vector3(30, 0, 0);
		Engine.Step(3);
		Near(Vector3.right, eye.transform.forward);
		Assert.True(eye.GetComponent<Rigidbody>().velocity.x > 0);
		Assert.Equal(0, eye.GetComponent<Rigidbody>().velocity.z, 3);
	}
}
