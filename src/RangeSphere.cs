/*
 * Sizes a tower's range marker from range and height every frame, shows or hides its mesh through
 * Visible, and tells the tower when enemies enter or leave its trigger.
 */
using UnityEngine;

public class RangeSphere : MonoBehaviour {

    private bool visible;
    public Tower tower;
    protected MeshFilter filter;
    private Vector3[] verticies;
    private Vector2[] uvs;
    private Vector3[] normals;
    private int[] triangles;
    private Mesh mesh;

    public float range = 1.0f;
    public float height = 5.0f;
    public static float VISIBLE_ALPHA = 0.35f;

    // Use this for initialization
    void Start () {
        Range = range;
        Height = height;

        // The copy is kept so the mesh can be assigned again later; HideMesh puts an empty mesh in
        // the filter's place.
        mesh = new Mesh();
        filter = GetComponent<MeshFilter>();
        Mesh otherMesh = filter.mesh;
        mesh.vertices = otherMesh.vertices;
        mesh.uv = otherMesh.uv;
        mesh.normals = otherMesh.normals;
        mesh.triangles = otherMesh.triangles;
        mesh.tangents = otherMesh.tangents;

        // Assigning the current value runs neither branch of the setter, so a sphere that starts
        // hidden needs the direct HideMesh call.
        Visible = visible;
        if ( !visible ) HideMesh();
    }

    // Update is called once per frame
    void Update () {
        Range = range;
        Height = height;
    }

    private float Height {
        get { return height; }
        set {
            height = value;
            // Scale is (range, height, range): range 3 and height 5 give a 3-by-5-by-3 marker.
            transform.localScale = new Vector3( range, height, range );
        }
    }

    private float Range {
        get { return range; }
        set {
            range = value;
            transform.localScale = new Vector3(value, height, value);
       }
    }

    public bool Visible {
        get { return visible;}
        set {
            // Acts only when the state changes, so setting the same value twice does nothing.
            if ( !visible && value ) {
                AssignMesh();
            } else if (visible && !value) {
                HideMesh();
            }
            visible = value;
        }
    }

    private void AssignMesh() {
        if ( filter != null ) {
            filter.mesh = mesh;
        }
    }

    private void HideMesh() {
        if ( filter != null && filter.mesh != null ) {
            // A fresh empty mesh replaces the shown one; the saved copy stays in mesh for
            // AssignMesh.
            filter.mesh = new Mesh();
        }
    }


    private void OnTriggerEnter( Collider other ) {
        Enemy enemy = other.gameObject.GetComponent<Enemy>();
        if ( enemy != null && tower != null ) {
            // Each entering enemy is handed to the tower to track, and the matching exit stops it.
            tower.Track( enemy );
        }
    }

    private void OnTriggerExit( Collider other ) {
        Enemy enemy = other.gameObject.GetComponent<Enemy>();
        if ( enemy != null && tower != null ) {
            tower.StopTracking( enemy );
        }
    }
}
