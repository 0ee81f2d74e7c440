using UnityEngine;

/// <summary>
/// A thrown seed that grows a tree where it hits terrain.
/// </summary>
public class PSeed : MonoBehaviour {
	public GameObject tree;

	// Use this for initialization
	void Start () {
	}

    void OnCollisionEnter(Collision collision) {
        if (collision.collider.GetComponent<Terrain>() != null) {
            Terrain terrain = collision.collider.gameObject.GetComponent<Terrain>();
            GameObject newTree = (GameObject)GameObject.Instantiate(tree);
            var pos = rigidbody.transform.position;
            // The tree is placed on the terrain surface rather than at the point where the seed
            // collided; the sampled height is relative to the terrain's own position.
            pos.y = terrain.SampleHeight(rigidbody.position) + terrain.transform.position.y;
            newTree.transform.position = pos;
            // The component and the object are both turned off, so a second contact cannot spawn
            // another tree.
            Destroy(this);
            gameObject.active = false;
        }
    }
}
