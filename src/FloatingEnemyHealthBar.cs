/*
 * Shows a camera-facing health bar above the damaged enemy: once its HP drops below starting HP,
 * the quads are built once and the health quad is scaled to the remaining fraction each frame.
 * Start hooks the enemy's Died event, and the handler destroys the bar and this component.
 */
using UnityEngine;

/// <summary>
/// Floating enemy health bar.
/// </summary>
[AddComponentMenu("HexTower/GUI/FloatingEnemyHealthBar")]
public class FloatingEnemyHealthBar : MonoBehaviour {
	
	// The "drawable" bar
	private GameObject healthPlane;
	private GameObject damagePlane;
	private GameObject healthBar;
	
	// Use as a frame
	public float width = 0.2f;
	public float height = 0.05f;
	public float horizontalHealthOffset = 0.25f;
	public float verticalOffset = 5f;

    public Material healthMaterial;
    public Material damageMaterial;
	
	private Enemy enemy;
	private bool barsReady = false;
	private Transform healthBarTransform;
	private Transform healthPlaneTransform;
	private Transform enemyTransform;
	
	// Cached camera transform
	private Transform cameraTransform;
	
	
	// Use this for initialization
	void Start () {

		enemy = gameObject.GetComponent<Enemy>();
		enemyTransform = enemy.GetComponent<Transform>();

        enemy.Died += delegate(Enemy theEnemy, System.EventArgs e) {
			DeathHandler();	
		};
	}
	
	// Instantiate the bars: a box that stays behind an inner box that does the actual drawing
	void SetupBars() {
		healthBar = new GameObject("Health Bar");
		
		healthPlane = GameObject.CreatePrimitive(PrimitiveType.Quad);
		damagePlane = GameObject.CreatePrimitive(PrimitiveType.Quad);
		
		healthPlane.name = "Health Plane";
		damagePlane.name = "Damage Plane";
		
		// Removing the colliders keeps the quads out of physics and raycasts.
		Destroy(healthPlane.GetComponent<Collider>());
		Destroy(damagePlane.GetComponent<Collider>());
		
		healthPlane.renderer.material = healthMaterial;
        damagePlane.renderer.material = damageMaterial;
		
		healthPlane.transform.parent = healthBar.transform;
		damagePlane.transform.parent = healthBar.transform;
		// Parented to the enemy's parent rather than the enemy, so the bar takes none of the
		// enemy's rotation or scale; Update sets its position instead.
		healthBar.transform.parent = transform.parent;
		
		healthBar.transform.position = damagePlane.transform.position = Vector3.zero;
		healthPlane.transform.rotation = damagePlane.transform.rotation = Quaternion.LookRotation(Vector3.up,Vector3.forward);
		healthBar.transform.localScale = new Vector3(width,height,1);
		healthPlane.transform.position = new Vector3(0,0,horizontalHealthOffset);
		
		healthBarTransform = healthBar.transform;
		healthPlaneTransform = healthPlane.transform;
		
		// The camera transform is read once here, so MaxCamera.activeCamera must be set before the
		// first damage.
		cameraTransform = MaxCamera.activeCamera.transform;
		
		barsReady = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing is built or moved while the enemy is at full health.
		if (!enemy.isDead && enemy.HP < enemy.startingHP) {
			if (!barsReady) {
				SetupBars();
			}
			
			healthBarTransform.position = enemyTransform.position + Vector3.up * verticalOffset;
			healthBarTransform.LookAt(cameraTransform);
			
			// HP 30 of 120 scales the health quad to 0.25 in x, with the damage quad behind it
			// left at full width.
			healthPlaneTransform.localScale = new Vector3(enemy.HP/enemy.startingHP,1,1);
		}
	}

    void DeathHandler()
    {
        Destroy(healthBar);
		// Removing this component too stops Update from reaching a bar already destroyed.
		Destroy(this);
    }
}
