/*
 * Shows every player resource as one line of text rebuilt each frame: the previous GUIText object
 * is destroyed and a new one is created at this object's position under the same parent.
 */
using UnityEngine;

public class ResourceWindow : MonoBehaviour 
{
	public PlayerResourceManager resourceManager;
	public float padding = .05f;
	private GameObject resourceList;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateDisplay();

	}
	
	void UpdateDisplay()
	{
		if(resourceList != null)
		{
			Destroy(resourceList);
		}
		
		resourceList = new GameObject("resourceList");
		
		resourceList.transform.parent = transform.parent;
		resourceList.transform.position = transform.position;
		string resources = string.Empty;
		foreach(Resource resource in resourceManager.resources)
		{
			// Entries are joined by two spaces, so two resources give "A: 30  B: 5  ".
			resources += resource.name + ": " + resource.Quantity.ToString() + "  ";
		}
		
		resourceList.AddComponent<GUIText>().text = resources;
	}
}
