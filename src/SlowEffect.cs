using UnityEngine;

/// <summary>
/// Takes quantity of the enemy's speed away (0.5 halves its thrust) for duration seconds, then
/// gives the thrust back and removes itself.
/// </summary>
public class SlowEffect : MonoBehaviour {
    public float quantity;
    public float duration;

    private float elapsed;
    private float thrust;
    private float forwardThrust;
    private PathFollower pathFollower;

    // Use this for initialization
    void Start () {
        pathFollower = GetComponent<PathFollower>();
        thrust = pathFollower.thrust;
        forwardThrust = pathFollower.forwardThrust;
        Slow();
    }

    private void Slow () {
        pathFollower.thrust = thrust * (1 - quantity);
        pathFollower.forwardThrust = forwardThrust * (1 - quantity);
    }

    /// <summary>
    /// Keeps the stronger slow and runs for the longer of what is left and the new duration.
    /// </summary>
    public void Stack (float quantity, float duration) {
        this.quantity = Mathf.Max( this.quantity, quantity );
        this.duration = elapsed + Mathf.Max( this.duration - elapsed, duration );
        if ( pathFollower != null ) {
            Slow();
        }
    }

    // Update is called once per frame
    void Update () {
        elapsed += Time.deltaTime;
        if ( elapsed >= duration ) {
            // A dead enemy keeps the thrust its death left it.
            if ( !GetComponent<Enemy>().isDead ) {
                pathFollower.thrust = thrust;
                pathFollower.forwardThrust = forwardThrust;
            }
            Destroy( this );
        }
    }
}
