using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// One jointed physics segment of a stem. Its local Y scale is its length and X/Z its girth; the
/// far end sits at local (0,2,0), so world length is twice the Y scale.
/// </summary>
public class PNode : MonoBehaviour {
	public float offsetWeight = .13f;
	public float girthRateDecay = .45f;
	public float maxLength = .02635f;
	public float leafChance = .85f;

	public Quaternion offset;
	public bool growing;
	public bool isBase;
	public bool isRoot;
	public float growthRate;
	public float girthRate;
	public PStem stem;
	public float stemChance;
	public float chanceIncrease;
	
	public List<PStem> branches = new List<PStem>();
	public Dictionary<PStem, float> branchOrigin = new Dictionary<PStem, float>();
	public Dictionary<PStem, Transform> branchDirection = new Dictionary<PStem, Transform>();
	public Dictionary<PStem, float> branchAngle = new Dictionary<PStem, float>();

	public GameObject capsule;
	public PNode parent;
	public PNode child;
	public ConfigurableJoint joint;
	public GameObject farEnd;
    public int id;

    public bool physicsVisible;

    public bool isReady, isMerged;
    private bool mergeInProgress;

	// Use this for initialization
	void Start () {
		Setup();
        SetPositions();
        // Only the stem's base node is kinematic, so it can be pinned to the stem transform while
        // the rest hang from joints.
        rigidbody.isKinematic = isBase;
        // Root nodes get no gravity, so underground roots are not pulled down by their own mass.
        rigidbody.useGravity = !isRoot;
        rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		rigidbody.drag = 5.56f;
	}

	void Setup () {
		// The rigidbody must exist before the collider and joint below, which need a body to
		// attach to.
		gameObject.AddComponent<Rigidbody>();

        if (physicsVisible) {
            ShowPhysics();
        }

		if (!isRoot) {
			var c = gameObject.AddComponent<CapsuleCollider>();
            var center = new Vector3(0, 1, 0);
			c.center = center;
			c.height = 2.0f;
            // Segments of the same stem overlap at their joints, so their colliders must ignore
            // each other or the chain would push itself apart.
            foreach (PNode node in stem.nodes) {
                if(node != this) {
                    Physics.IgnoreCollision(collider, node.collider);
                }
            }
		}

		farEnd = new GameObject("end");
		farEnd.transform.parent = transform;

		// The far end must be placed before CreateJoint, which reads the parent's farEnd position.
		SetPositions();

		if (parent != null) {
			CreateJoint();
		}
		isReady = true;
	}

	void ShowPhysics() {
		capsule = GameObject.CreatePrimitive(PrimitiveType.Capsule);
		Destroy(capsule.collider);
		capsule.transform.parent = transform;
		capsule.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	void SetPositions () {
        if (physicsVisible)
		    capsule.transform.localPosition = new Vector3(0, 1, 0);
		farEnd.transform.localPosition = new Vector3(0, 2, 0);
	}

	void FixedUpdate () {

        if (physicsVisible) {
		    var i = new Quaternion();
		    i.w = 1;
		    capsule.transform.localRotation = i;
        }
		var scale = transform.localScale;
		scale.y += growthRate;
		scale.x += girthRate;
		scale.z += girthRate;
		transform.localScale = scale;
        // Mass grows with girth times length, with a floor of 0.5 so very young segments don't
        // become too light for the joint springs.
        rigidbody.mass = Mathf.Max(.5f, scale.x * scale.y);


		// When a segment reaches maxLength and has no child, it stops growing and hands growth on
		// to a new child, with a chance to branch first.
		if (scale.y > maxLength) {
			if(child == null) {
				scale.y = maxLength;
				transform.localScale = scale;

				var rand = UnityEngine.Random.Range(0.0f, 1.0f);
				if(rand < stemChance) {
					// After a branch spawns, the chance drops back to 0.05; each child then adds
					// chanceIncrease again.
					stemChance = .05f;
					SpawnBranch ();
				}

				CreateChild ();

				// Growth in length stops for good; only girth keeps increasing after this.
				growthRate *= 0f;

			}
		}
		// A segment that has become thick relative to its length (girth times 1.65 above length)
		// absorbs its child, so the chain needs at least two more nodes, and c below is never
		// null.
		if (1.65f * scale.x > scale.y && child != null && child.child != null) {
            Merge();
		}
		if (isMerged) {
			// A merged node has no joint and is kinematic, so it is moved by hand to follow its
			// parent's far end.
			transform.position = parent.farEnd.transform.position;
		}

        PlaceBranches();



	}

    /// <summary>
    /// Puts each branch base at a fraction (branchOrigin, 0..1) along this segment, offset sideways
    /// by branchDirection, and tilts it outward by branchAngle.
    /// </summary>
    void PlaceBranches() {
        foreach (var branch in branches) {
            // Full world length of the segment: Y scale times 2, the far end's local height.
            var direction = transform.up * transform.localScale.y * 2f;
            var baseOffset = branchOrigin[branch] * direction;
            branch.transform.position = branchDirection[branch].position + baseOffset;
            var sprout = branch.transform.position - (transform.position + baseOffset);
            var tilt = branchAngle[branch] * transform.up;
            // The look rotation uses the sideways sprout vector plus a tilt toward this segment's
            // up axis, so branches lean upward rather than lie flat.
            branch.transform.rotation = Quaternion.LookRotation(Vector3.Cross(transform.up, sprout), sprout + tilt);
            if (!isRoot && branch.baseNode != null && branch.baseNode.collider != null) {
                Physics.IgnoreCollision(collider, branch.baseNode.collider);
                if (child != null && child.collider != null) {
                    Physics.IgnoreCollision(child.collider, branch.baseNode.collider);
                }
            }
        }
    }

	/// <summary>
	/// Creates a side stem rooted on this node. Its girth rate is cut by girthRateDecay (0.45 gives
	/// 55%), and its length rate is half of this node's rate after the 15% cut.
	/// </summary>
	public void SpawnBranch () {
		var g = new GameObject((id)+"branch");
		var ps = g.AddComponent<PStem>();
		ps.isRoot = isRoot;
		ps.parentNode = this;
		ps.chanceIncrease = chanceIncrease;
		growthRate *= .85f;
		var grd = girthRate * (1.0f - girthRateDecay);
		ps.growthRate = new Vector2(grd, (growthRate * .5f));
		branches.Add(ps);
		// Branches start in the top fifth of the segment.
		branchOrigin.Add(ps, UnityEngine.Random.Range(.8f, 1f));

		var g1 = new GameObject();
		g1.transform.parent = transform;
        ps.angle = UnityEngine.Random.Range(0.0f, Mathf.PI * 2.0f);
        // Unit direction at angle around the Y axis, at radius 0.5, which is the capsule radius in
        // local space.
        g1.transform.localPosition = new Vector3(Mathf.Sin(ps.angle), 0, Mathf.Cos(ps.angle)).normalized * .5f;
		branchDirection.Add(ps, g1.transform);
		branchAngle.Add(ps, UnityEngine.Random.Range(.1f, .4f));

        // Messanger can return null when no stem up the chain carries a HormonePlantMessenger; the
        // branch then grows at its set rates without hormones.
        HormonePlantMessenger messanger = stem.Messanger;
        if (messanger != null)
            messanger.DefineMessangerForBranch(ps);
	}

	public void CreateChild () {
		var g = new GameObject();
		var n = g.AddComponent<PNode>();

		// AddNode sets stem and the inherited fields before the node's Start runs.
		stem.AddNode(n);

		var p = transform.position;
		p += transform.up * maxLength * 2f;
		n.isRoot = isRoot;
		n.transform.position = p;
		// The child starts with zero length and 80% of the parent's girth.
		n.transform.localScale = new Vector3(transform.localScale.x * .8f, 0, transform.localScale.x * .8f);

		float x = UnityEngine.Random.Range (-.5f, .5f);
		float y = UnityEngine.Random.Range (-.5f, .5f);
		float z = UnityEngine.Random.Range (-.5f, .5f);
		// The y value is drawn but never used; the random heading stays horizontal.
		offset = Quaternion.LookRotation (new Vector3 (x, 0f, z));
		// Each new segment is more likely to branch than its parent by chanceIncrease, until a
		// branch resets it.
		n.stemChance = stemChance + chanceIncrease;

        n.transform.localRotation = Quaternion.Slerp(transform.localRotation, offset, offsetWeight);
        n.growthRate = growthRate;
		n.girthRate = girthRate;
		n.girthRateDecay = girthRateDecay;
		n.parent = this;
		n.id = id + 1;
		child = n;
		n.name = "node" + n.id;
	}


	void InitiateMerge() {
        if (!mergeInProgress) {
            mergeInProgress = true;
            StartCoroutine(TimedMerge());
        } else {
            child.transform.rotation = Quaternion.RotateTowards(child.transform.rotation, transform.rotation, 1);
        }
	}

	IEnumerator TimedMerge() {
		yield return new WaitForSeconds(.5f);
        Merge();
        mergeInProgress = false;
	}

    void PhysicsMerge() {
        if (transform.rotation == child.transform.rotation) {
            Merge();
        }
        else {
            Destroy(joint);
            child.rigidbody.isKinematic = true;
            child.isMerged = true;
        }
    }

	/// <summary>
	/// Folds the child into this node: this node's branches move to the lower half of the combined
	/// length, and the child's branches to the upper half. For example, origin 0.9 becomes 0.45 for
	/// this node's branches and 0.95 for the child's.
	/// </summary>
	void Merge() {
        foreach(PStem b in branches) {
            branchOrigin[b] *= .5f;
        }
        foreach (PStem b in child.branches) {
            branches.Add(b);
            var t = child.branchDirection[b];
            t.parent = transform;
            t.localPosition = new Vector3(Mathf.Sin(b.angle), 0, Mathf.Cos(b.angle)).normalized * .5f;
            branchDirection.Add(b, t);
            branchOrigin.Add(b, .5f + child.branchOrigin[b] * .5f);
            branchAngle.Add(b, child.branchAngle[b]);
            b.parentNode = this;
        }

        var scale = transform.localScale;
        var cscale = child.transform.localScale;
        scale.y = scale.y + cscale.y;
        // Length adds up; girth is averaged.
        scale.x = (scale.x + cscale.x) / 2f;
        scale.z = (scale.z + cscale.z) / 2f;
        transform.localScale = scale;
        var c = child.child;
        stem.nodes.Remove(child);
        // Destroyed at once, with the joint on this node that held it, so nothing in this frame
        // touches the removed node; the grandchild is then rejoined to this node.
        DestroyImmediate(child.joint);
        DestroyImmediate(child.gameObject);
        child = c;
        c.parent = this;
        c.CreateJoint();

    }


	/// <summary>
	/// Joins this node to its parent. The node is made kinematic and moved onto the parent's far
	/// end, so the joint anchors there, and afterwards the saved pose is restored.
	/// </summary>
	void CreateJoint () {	
		var pos = transform.position;
		// This rotation is saved before the move, and the node returns to it after the joint is
		// made.
		var rot = transform.rotation;

		rigidbody.isKinematic = true;
        var nP = parent.farEnd.transform.position;

        transform.position = nP;
        transform.rotation = rot;

		joint = parent.gameObject.AddComponent<ConfigurableJoint>();
        if (!isRoot && parent.parent != null) {
            Physics.IgnoreCollision(parent.parent.collider, collider);
        }
		joint.connectedBody = rigidbody;

        // All motion is locked; the soft limits below only matter if the lock is released.
        joint.xMotion = joint.yMotion = joint.zMotion = ConfigurableJointMotion.Locked;
        joint.angularXMotion = joint.angularYMotion = joint.angularZMotion = ConfigurableJointMotion.Locked;

		var sl = new SoftJointLimit();
		sl.limit = .001f;
		sl.spring = 25000f;
		sl.damper = 3f;
		joint.linearLimit = sl;
		sl = new SoftJointLimit();
		sl.limit = .001f;
		sl.spring = 25000f;
		sl.damper = 3f;
		joint.angularZLimit = sl;
		sl = new SoftJointLimit();
		sl.limit = .001f;
		sl.spring = 25000f;
		sl.damper = 3f;
		joint.highAngularXLimit = sl;
		joint.lowAngularXLimit = sl;

		transform.position = pos;
		transform.rotation = rot;
		rigidbody.isKinematic = false;
	}

	/// <summary>
	/// Called by Unity when a joint on this object breaks; here it only logs.
	/// </summary>
	void OnJointBreak(float breakForce) {
		Debug.Log ("broken!");
	}
}
