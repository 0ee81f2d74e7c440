/*
 * Draws a road mesh along the path of cells from the spawn cell to its base cell. Update asks the
 * pathfinder every frame until a road is built. BuildRoad then smooths the cell centres into a
 * Bezier curve and turns it into a flat strip mesh on a new "road" object that replaces the
 * previous one. It also moves which cells have their trees hidden and turns towers next to the
 * road toward it. When showRoads is off, BuildRoad does nothing and the polling goes on.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadBuilder : MonoBehaviour {
    private bool pathExists;
    private GameObject oldRoad;
    public Material material;
    public Vector3 roadTransformPosition;

    public float roadWidth = 10f;
    public int roadSegmentsPerCell = 8;
    /// <summary>
    /// Smoothed points from BezierPath that the road mesh is built along.
    /// </summary>
    private List<Vector3> interpolatedPath;

    public Pathfinder pathFinder;
    public SpawnCell spawnCell;

    /// <summary>
    /// Cell views whose trees are hidden under the current road, kept so they can be shown again
    /// when the road is rebuilt.
    /// </summary>
    private List<HexCellView> roadCellViews;
    
    private bool roadBuilt;
    public TreeManager treeManager;

    private PathMeshBuilder pathMeshBuilder = new PathMeshBuilder();

    public static bool showRoads = true;

    public PathBuildType pathBuildType = PathBuildType.Custom;

    public enum PathBuildType {
        RoadAndPathTool,
        Custom
    }

    void Start() {
        // Applies the global showRoads flag to this object's active state.
        active = showRoads;

        // Falls back to the first active spawn cell when none was assigned.
        if (spawnCell == null && SpawnCell.activeSpawnCells != null && SpawnCell.activeSpawnCells.Count > 0) {
            spawnCell = SpawnCell.activeSpawnCells[0];
        }
    }

    void Update() {
        // Runs only until the first road is built. A null path means none was found this frame, so
        // it tries again on the next one.
        if (!roadBuilt && spawnCell != null && spawnCell.baseCell != null) {
            List<HexCell> path = pathFinder.FindPathFrom(spawnCell, spawnCell.baseCell);
            if (path != null) {
                BuildRoad(path);
            }
        }
    } 

    /// <summary>
    /// Each LookAt overwrites the last, so a tower bordering several road cells ends up facing the
    /// one visited last.
    /// </summary>
    private void UpdateTowerDirection(List<HexCell> path) {
        foreach (HexCell cell in path) {
            foreach (HexCell neighbor in cell.neighbors) {
                if (neighbor.tower != null && neighbor.tower.isFacingRoad) {
                    neighbor.tower.transform.LookAt(cell.transform);
                }
            }
        }
    }

    public void BuildRoad(List<HexCell> path) {
        if (showRoads) {
            // Restores trees under the previous road before hiding the trees under the new one.
            if (roadCellViews != null) {
                treeManager.ShowTreesInCellViews(roadCellViews);
            }

            roadCellViews = new List<HexCellView>();

            List<Vector3> controlPoints = new List<Vector3>();

            foreach (HexCell cell in path) {
                controlPoints.Add(cell.transform.position);
                roadCellViews.Add(cell.gameObject.GetComponent<HexCellView>());
            }

            treeManager.HideTreesInCellViews(roadCellViews);

            interpolatedPath = new BezierPath(controlPoints, roadSegmentsPerCell);

            if (oldRoad != null) {
                Destroy(oldRoad);
            }

            GameObject roadGameObject = new GameObject("road");
            MeshRenderer renderer = roadGameObject.AddComponent<MeshRenderer>();
            renderer.material = material;
            MeshFilter filter = roadGameObject.AddComponent<MeshFilter>();

            Vector3 pos = roadTransformPosition;

            switch (pathBuildType) {
                case PathBuildType.Custom:
                    pathMeshBuilder.width = roadWidth;

                    Mesh mesh = new Mesh();

                    // Two vertices per path point, one for each road edge, and two triangles (six
                    // indices) per segment between points: 5 points give 10 vertices and 24
                    // indices.
                    Vector3[] verts = new Vector3[interpolatedPath.Count * 2];
                    Vector2[] uvs = new Vector2[interpolatedPath.Count * 2];

                    int[] tris = new int[(interpolatedPath.Count - 1) * 6];
                    pathMeshBuilder.BuildMeshAlongPath(interpolatedPath, ref verts, ref tris, ref uvs);
                    mesh.vertices = verts;
                    mesh.uv = uvs;
                    mesh.triangles = tris;

                    // Every normal points straight up, so the road is lit as a flat surface.
                    Vector3[] normals = new Vector3[interpolatedPath.Count * 2];

                    for (int i = 0; i < normals.Length; i++) {
                        normals[i] = Vector3.up;
                    }

                    mesh.normals = normals;

                    filter.mesh = mesh;

                    break;
                case PathBuildType.RoadAndPathTool:
                    // Deliberately left blank.
                    break;
            }

            // The object is placed and recorded as the road even when no mesh was built for it.
            roadGameObject.transform.position = pos;
            oldRoad = roadGameObject;
            roadBuilt = true;

            List<HexCell> adjustedPath = new List<HexCell>();

            // The list is iterated through here to ensure the towers face the end of the path
            // and not the beginning.
            for (int i = path.Count - 1; i >= 0; i--) {
                adjustedPath.Add(path[i]);
            }

            UpdateTowerDirection(adjustedPath);
        }
    }

}
