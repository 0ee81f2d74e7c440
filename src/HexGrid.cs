/*
 * Lays out a columns-by-rows field of hexagonal cells on Start and keeps the cells whose sampled
 * terrain height falls within an allowed band, linking each kept cell to its kept neighbors. Each
 * cell gets a view, an outline and a HexCell record. Rejected cells are destroyed but keep their
 * slot in the index lists. A CellOutlineManager can merge the outlines, and its completion
 * callback computes the grid's bounds from the cell views' vertices.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexGrid : MonoBehaviour {
	public Terrain activeTerrain;

	public HexCellView prototype;

	public int columns = 26;
	public int rows = 15;
	public float radius = 24f;
	public float thickness = 0.5f;

	public List<List<GameObject>> cells;
	
	private Dictionary<HexCell, HexCellView> cellViewDictionary = new Dictionary<HexCell, HexCellView>();
	public List<List<HexCell>> hexCells;
	public List<HexCellView> cellViews = new List<HexCellView>();
	public List<HexCellOutlineView> cellOutlines = new List<HexCellOutlineView>();

	public static List<HexGrid> activeGrids = new List<HexGrid>();

	protected List<List<bool>> valid;
	
	public Rect bounds;

	private CellOutlineManager outlineManager;

	public Material cellMaterial;
	public Material outlineMaterial;

	public float gridHeight;

	public bool manageOutlines = true;
	public float terrainHeight = 20f;
	public float terrainHeightDeviationAllowed = 0.02f;

	// Use this for initialization
	void Start () {
		if(activeTerrain == null && Terrain.activeTerrain != null){
			activeTerrain = Terrain.activeTerrain;
		}

		DefineCells();
	}
	

	private void AddNeighbors(HexCell hexCell, int i, int j){
		// Only cells in earlier columns or rows exist yet, and j can reach rows through the
		// offset, hence these checks; each link is added in both directions.
		if(i >= 0 && j >= 0 && j < rows && valid[i][j]){
			hexCell.neighbors.Add(hexCells[i][j]);
			hexCells[i][j].neighbors.Add(hexCell);
		}
	}

	private bool PositionIsValid(Vector3 position){
		bool valid = true;
		if(activeTerrain != null){
			float terrainHeight = activeTerrain.SampleHeight(position);
			// Accepted heights run from terrainHeight minus the allowed deviation up to
			// terrainHeight; with the defaults, 19.98 to 20.
			if(terrainHeight > this.terrainHeight || terrainHeight < this.terrainHeight - this.terrainHeightDeviationAllowed){
				valid = false;
			}
		}

		return valid;
	}

	public void DefineCells(){
		GameObject positionChecker = new GameObject("positionChecker");
		positionChecker.transform.parent = this.transform;

		cells = new List<List<GameObject>>(columns);
		hexCells = new List<List<HexCell>>(columns);
		valid = new List<List<bool>>(columns);
		int offset = 0;
		
		// Columns are 1.5 radii apart and rows sqrt(3) radii apart; with radius 24, that is 36 and
		// about 41.57.
		float horizDist = radius * 1.5f;
		float vertDist = Mathf.Sqrt(3) * radius;
		float vertOffset = vertDist / 2;
		
		for(int i = 0; i < columns; i++){
			cells.Add(new List<GameObject>());
			hexCells.Add(new List<HexCell>());
			valid.Add(new List<bool>());

			
			// The half-row shift alternates by column: column 0 is shifted by vertOffset, column 1
			// is not, and so on.
			if(offset == 0)
				offset = 1;
			else
				offset = 0;
			
			for(int j = 0; j < rows; j ++ ){

				GameObject cell;
				HexCellView cellView;
				HexCellOutlineView outline;

				Vector3 position = new Vector3(i * horizDist, 0, j * vertDist + offset * vertOffset);
				positionChecker.transform.localPosition = position;

				valid[i].Add(PositionIsValid(positionChecker.transform.position));

				if(prototype != null){
					cell = GameObject.Instantiate(prototype.gameObject) as GameObject;
					cellView = cell.GetComponent<HexCellView>();
					outline = cell.GetComponent<HexCellOutlineView>();
				} else {
					cell = new GameObject("cell");
					cellView = cell.AddComponent<HexCellView>();

					
					cellView.targetPosition = position;

					cellView.assignOwnVerticies = false;

					cellView.material = cellMaterial;

					GameObject outlineGameObject = new GameObject("outline");
					outlineGameObject.transform.parent = cell.transform;

					outline = outlineGameObject.AddComponent<HexCellOutlineView>();
					outline.overrideViewVerticies = true;
					outline.view = cellView;
					outline.targetPosition = position;
					outline.renderImmediately = !manageOutlines;
				}



				// The fill is shrunk by the outline thickness so it sits inside the outline's
				// inner loop: 24 - 0.5 = 23.5.
				cellView.radius = radius - thickness;
				outline.radius = radius;
				outline.thickness = thickness;
				cellViews.Add(cellView);
				cellOutlines.Add(outline);

				cells[i].Add(cell);
				cell.transform.parent = this.transform;
				cell.transform.localPosition = position;
				Vector3 cellPos = cell.transform.position;
				cell.transform.position = new Vector3(cellPos.x, gridHeight, cellPos.z);

				
				cellView.height = vertDist;
				
				List<Vector3> verticies = new List<Vector3>();
				
				foreach(Vector3 vertex in cellView.verticies){
					// Each vertex keeps its x and z and takes the cell height as y. The array is
					// replaced, so a linked outline later writes into the new array.
					Vector3 clipVertex = new Vector3(vertex.x, cellView.height, vertex.z);
					verticies.Add(clipVertex);
				}
				cellView.verticies = verticies.ToArray();
				
				HexCell hexCell = cell.AddComponent<HexCell>();
				hexCell.index = new Vector2(i, j);
				hexCells[i].Add(hexCell);

				if(valid[i][j]){
					AddNeighbors(hexCell, i, j - 1);
					// Links to the previous row in this column and to the two touching cells in
					// the previous column, at rows j-1+offset and j+offset.
					AddNeighbors(hexCell, i - 1, -1 + j + offset);
					AddNeighbors(hexCell, i - 1, j + offset);
				} else {
					// A rejected cell is removed from the view and outline lists but keeps its
					// entries in cells and hexCells, so [i][j] indexing holds.
					cellOutlines.Remove(outline);
					cellViews.Remove(cellView);
					cell.active = false;
					Destroy(cell.gameObject);
				}
				
			}
		}

		if(manageOutlines){
			GameObject outlineManagerGameObject = new GameObject("OutlineManager");
			
			outlineManager = outlineManagerGameObject.AddComponent<CellOutlineManager>();

			outlineManager.material = outlineMaterial;

			
			// The manager shares this list of kept outlines. Its own Start later renders them and
			// then calls OutlinesRendered.
			outlineManager.outlines = cellOutlines;
			outlineManager.RenderComplete += OutlinesRendered;

			Vector3 outlinePos = outlineManager.transform.position;
			outlineManager.transform.position = new Vector3(outlinePos.x, gridHeight, outlinePos.z);
		}
	}
	
	void OutlinesRendered(CellOutlineManager outlineManager, System.EventArgs e){
		this.DefineBounds();
	}
	
	void DefineBounds(){
		float minX, maxX, minZ, maxZ;
		minX = maxX = minZ = maxZ = 0f;
		
		if(cellViews.Count > 0){
			// Starting from the first vertex keeps 0 from becoming an extreme when every vertex
			// lies on one side of it. With no cells, the bounds are an empty rect at the origin.
			minX = maxX = cellViews[0].verticies[0].x;
			minZ = maxZ = cellViews[0].verticies[0].z;
		}

		
		foreach(HexCellView cellView in cellViews){

			for(int i=0; i< cellView.verticies.Length; i++){
				Vector3 vertex = cellView.verticies[i];
				if(vertex.x > maxX){
					maxX = vertex.x;
				} 
				if(vertex.x < minX){
					minX = vertex.x;
				}
				if(vertex.z > maxZ){
					maxZ = vertex.z;
				}
				if(vertex.z < minZ){
					minZ = vertex.z;
				}
			}
		}
		
		bounds = new Rect(minX, minZ, maxX - minX, maxZ - minZ);
	}
}
