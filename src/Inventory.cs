using UnityEngine;

/* It has a variable on how many rows/columns to have and how big each cell should be
 * */
class Inventory : MonoBehaviour {
	
	public int rows = 4;
	public int columns = 6;
	
	public float rowHeight = 20f;
	public float colWidth = 20f;
	
	GameObject planeGameObject;
	
	/// <summary>
	/// Creates a plane primitive sized to the grid when the component starts.
	/// </summary>
	void Start()
	{
		planeGameObject = GameObject.CreatePrimitive(PrimitiveType.Plane);
		
		// Scale x is rows times row height and z is columns times column width, so the defaults
		// give 80 by 120.
		planeGameObject.transform.localScale = new Vector3(rows * rowHeight, 1, columns * colWidth);
		
		
		
		
	}
	
	
}
