/*
 * A player resource whose quantity is clamped to 0..maxQuantity on every set and starts at
 * initialQuantity; Available tells whether an amount is on hand.
 */
using UnityEngine;

public class Resource : MonoBehaviour {
    public delegate void ResourceEvent( Resource resource, System.EventArgs e);
    public ResourceEvent IconSelect;
    public string name;

    public float initialQuantity;
    private float quantity;

    public float maxQuantity;
    public GameObject gameObjectIcon;
    public Texture2D icon;
    public Texture2D selectedIcon;
    public bool selected;

    // Use this for initialization
	public void Start () {
        Quantity = initialQuantity;
	}

    public float Quantity {
        get { return quantity; }
        // With maxQuantity 10, setting 12 stores 10 and a negative stores 0; a maxQuantity of 0
        // pins it at 0.
        set { quantity = Mathf.Clamp( value, 0, maxQuantity ); }
    }

    public bool Available( float desiredQuantity ) {
        if ( desiredQuantity <= quantity ) return true;
        
        return false;
    }
}
