using UnityEngine;

/// <summary>
/// Stops the enemy's PathFollower from moving it and spins its body by a torque of quantity about
/// a random axis for duration seconds, then lets it move again and removes itself.
/// </summary>
public class StunEffect : MonoBehaviour {
    public float quantity;
    public float duration;

    private float elapsed;

    // Use this for initialization
    void Start () {
        GetComponent<PathFollower>().canMove = false;
        Spin();
    }

    private void Spin () {
        rigidbody.AddTorque( Random.insideUnitSphere.normalized * quantity );
    }

    /// <summary>
    /// Spins again and lasts at least duration more.
    /// </summary>
    public void Stack (float quantity, float duration) {
        this.quantity = quantity;
        this.duration = elapsed + Mathf.Max( this.duration - elapsed, duration );
        Spin();
    }

    // Update is called once per frame
    void Update () {
        elapsed += Time.deltaTime;
        if ( elapsed >= duration ) {
            GetComponent<PathFollower>().canMove = true;
            Destroy( this );
        }
    }
}
