/*
 * Models one segment of a growing plant chain that is driven by Unity physics. Setup gives the
 * segment a rigidbody, a collider, a far-end marker two local units up, and a joint that hangs it
 * from its parent's far end. Each physics step lengthens and thickens the segment. At full length
 * it may spawn a branch stem and then adds a child, and a segment that has grown thick for its
 * length absorbs its child. Branch stems attached to the segment are repositioned along it every
 * step.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class PNode : MonoBehaviour {
	/// <summary>
	/// maxLength caps scale.y, and the segment's length is twice that. offsetWeight is replaced by
	/// the stem's value when PStem sets up the node.
	/// </summary>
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
	
	/// <summary>
	/// These hold per-branch data: the fraction of the segment's length where the branch sits, a
	/// marker child that sets the side it grows from, and its upward tilt. Every listed branch
	/// needs an entry in all three maps, or PlaceBranches throws.
	/// </summary>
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
        // Only a stem's first node is kinematic, which lets PStem pin it. Root chains get no
        // gravity.
        rigidbody.isKinematic = isBase;
        rigidbody.useGravity = !isRoot;
        rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		rigidbody.drag = 5.56f;
	}

	void Setup () {
		gameObject.AddComponent<Rigidbody>();

        if (physicsVisible) {
            ShowPhysics();
        }

		if (!isRoot) {
			// The collider spans local y from 0 to 2, matching the far-end marker. It ignores
			// collisions with the other nodes of the same stem.
			var capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
			capsuleCollider.center = new Vector3(0, 1, 0);
			capsuleCollider.height = 2.0f;
            foreach (PNode node in stem.nodes) {
                if(node != this) {
                    Physics.IgnoreCollision(collider, node.collider);
                }
            }
		}

		farEnd = new GameObject("end");
		farEnd.transform.parent = transform;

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
		    var identityRotation = new Quaternion();
		    identityRotation.w = 1;
		    capsule.transform.localRotation = identityRotation;
        }
		var scale = transform.localScale;
		// Length and girth grow by fixed amounts each physics step. Mass follows girth times
		// length but never drops below .5; for example, 0.04 by 0.05 gives 0.002, so the mass
		// stays .5.
		scale.y += growthRate;
		scale.x += girthRate;
		scale.z += girthRate;
		transform.localScale = scale;
        rigidbody.mass = Mathf.Max(.5f, scale.x * scale.y);


		// At full length with no child yet, the node clamps its length, rolls for a branch, adds a
		// child and stops lengthening, while its girth keeps growing. A branch resets the chance
		// to .05, so the child starts from .05 plus chanceIncrease.
		if (scale.y > maxLength) {
			if(child == null) {
				scale.y = maxLength;
				transform.localScale = scale;

				var rand = UnityEngine.Random.Range(0.0f, 1.0f);
				if(rand < stemChance) {
					stemChance = .05f;
					SpawnBranch ();
				}

				CreateChild ();

				growthRate *= 0f;

			}
		}
		// A segment that has become thick relative to its length (girth times 1.65 above length)
		// absorbs its child, so the chain needs at least two more nodes, and grandchild below is never
		// null.
		if (1.65f * scale.x > scale.y && child != null && child.child != null) {
            Merge();
		}
		// A detached node is held at its parent's far end by setting its position directly rather
		// than through a joint.
		if (isMerged) {
			transform.position = parent.farEnd.transform.position;
		}

        PlaceBranches();



	}

    void PlaceBranches() {
        foreach (var branch in branches) {
            // direction is the whole segment in world space. baseOffset moves the branch that
            // fraction of the way up, so an origin of .9 puts it 90% of the way up.
            var direction = transform.up * transform.localScale.y * 2f;
            var baseOffset = branchOrigin[branch] * direction;
            branch.transform.position = branchDirection[branch].position + baseOffset;
            // sprout is the outward side offset from the axis. Looking along its cross product
            // with up, using sprout plus tilt as the up hint, points the branch's growth axis
            // outward and leans it upward by the branch's angle.
            var sprout = branch.transform.position - (transform.position + baseOffset);
            var tilt = branchAngle[branch] * transform.up;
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
	/// Creates a slower stem attached here. This node's length rate first drops by a factor of .85,
	/// and the branch gets half of the new rate: .0045 becomes .003825, so the branch grows at
	/// .0019125. The branch's girth rate at the default decay of .45 is .0002 times .55, which is
	/// .00011.
	/// </summary>
	public void SpawnBranch () {
		var branchObject = new GameObject((id)+"branch");
		var branchStem = branchObject.AddComponent<PStem>();
		branchStem.isRoot = isRoot;
		branchStem.parentNode = this;
		branchStem.chanceIncrease = chanceIncrease;
		growthRate *= .85f;
		var branchGirthRate = girthRate * (1.0f - girthRateDecay);
		branchStem.growthRate = new Vector2(branchGirthRate, (growthRate * .5f));
		branches.Add(branchStem);
		branchOrigin.Add(branchStem, UnityEngine.Random.Range(.8f, 1f));

		var directionMarker = new GameObject();
		directionMarker.transform.parent = transform;
        branchStem.angle = UnityEngine.Random.Range(0.0f, Mathf.PI * 2.0f);
        directionMarker.transform.localPosition = new Vector3(Mathf.Sin(branchStem.angle), 0, Mathf.Cos(branchStem.angle)).normalized * .5f;
		branchDirection.Add(branchStem, directionMarker.transform);
		branchAngle.Add(branchStem, UnityEngine.Random.Range(.1f, .4f));

        // Messanger can return null when no stem up the chain carries a HormonePlantMessenger; the
        // branch then grows at its set rates without hormones.
        HormonePlantMessenger messanger = stem.Messanger;
        if (messanger != null)
            messanger.DefineMessangerForBranch(branchStem);
	}

	/// <summary>
	/// The fields are set before the new node's Start runs, and Start reads parent, stem and
	/// isRoot. The child sits one full segment length up, with length 0 and .8 of this node's
	/// girth.
	/// </summary>
	public void CreateChild () {
		var childObject = new GameObject();
		var childNode = childObject.AddComponent<PNode>();

		stem.AddNode(childNode);

		var childPosition = transform.position;
		childPosition += transform.up * maxLength * 2f;
		childNode.isRoot = isRoot;
		childNode.transform.position = childPosition;
		childNode.transform.localScale = new Vector3(transform.localScale.x * .8f, 0, transform.localScale.x * .8f);

		float x = UnityEngine.Random.Range (-.5f, .5f);
		float y = UnityEngine.Random.Range (-.5f, .5f);
		float z = UnityEngine.Random.Range (-.5f, .5f);
		offset = Quaternion.LookRotation (new Vector3 (x, 0f, z));
		childNode.stemChance = stemChance + chanceIncrease;

        // Leans the child from this node's rotation toward a random horizontal heading by
        // offsetWeight.
        childNode.transform.localRotation = Quaternion.Slerp(transform.localRotation, offset, offsetWeight);
        childNode.growthRate = growthRate;
		childNode.girthRate = girthRate;
		childNode.girthRateDecay = girthRateDecay;
		childNode.parent = this;
		childNode.id = id + 1;
		child = childNode;
		childNode.name = "node" + childNode.id;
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

    /// <summary>
    /// If the child is aligned with this node, the two merge. Otherwise the child is cut loose and,
    /// with isMerged set, follows this node's far end.
    /// </summary>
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
	/// Old branches are squeezed into the lower half and the child's branches into the upper half,
	/// so a child origin of .8 becomes .9. Lengths add and girths average: .02635 plus .02635 gives
	/// .0527, and girths of .05 and .04 give .045.
	/// </summary>
	void Merge() {
        foreach(PStem branch in branches) {
            branchOrigin[branch] *= .5f;
        }
        foreach (PStem branch in child.branches) {
            branches.Add(branch);
            var directionMarker = child.branchDirection[branch];
            directionMarker.parent = transform;
            directionMarker.localPosition = new Vector3(Mathf.Sin(branch.angle), 0, Mathf.Cos(branch.angle)).normalized * .5f;
            branchDirection.Add(branch, directionMarker);
            branchOrigin.Add(branch, .5f + child.branchOrigin[branch] * .5f);
            branchAngle.Add(branch, child.branchAngle[branch]);
            branch.parentNode = this;
        }

        var scale = transform.localScale;
        var childScale = child.transform.localScale;
        scale.y = scale.y + childScale.y;
        scale.x = (scale.x + childScale.x) / 2f;
        scale.z = (scale.z + childScale.z) / 2f;
        transform.localScale = scale;
        var grandchild = child.child;
        stem.nodes.Remove(child);
        // Destroyed at once, with the joint on this node that held it, so nothing in this frame
        // touches the removed node; the grandchild is then rejoined to this node.
        DestroyImmediate(child.joint);
        DestroyImmediate(child.gameObject);
        child = grandchild;
        grandchild.parent = this;
        grandchild.CreateJoint();

    }


	/// <summary>
	/// Runs on the child. The node is made kinematic and moved to the parent's far end while the
	/// parent's joint is added and connected to it. The node is then put back where it was and
	/// handed back to physics.
	/// </summary>
	void CreateJoint () {	
		var pos = transform.position;
		// This rotation is saved before the move, and the node returns to it after the joint is
		// made.
		var rot = transform.rotation;

		rigidbody.isKinematic = true;

        transform.position = parent.farEnd.transform.position;
        transform.rotation = rot;

		joint = parent.gameObject.AddComponent<ConfigurableJoint>();
        if (!isRoot && parent.parent != null) {
            Physics.IgnoreCollision(parent.parent.collider, collider);
        }
		joint.connectedBody = rigidbody;

        joint.xMotion = joint.yMotion = joint.zMotion = ConfigurableJointMotion.Locked;
        joint.angularXMotion = joint.angularYMotion = joint.angularZMotion = ConfigurableJointMotion.Locked;

		var softLimit = new SoftJointLimit();
		softLimit.limit = .001f;
		softLimit.spring = 25000f;
		softLimit.damper = 3f;
		joint.linearLimit = softLimit;
		softLimit = new SoftJointLimit();
		softLimit.limit = .001f;
		softLimit.spring = 25000f;
		softLimit.damper = 3f;
		joint.angularZLimit = softLimit;
		softLimit = new SoftJointLimit();
		softLimit.limit = .001f;
		softLimit.spring = 25000f;
		softLimit.damper = 3f;
		joint.highAngularXLimit = softLimit;
		joint.lowAngularXLimit = softLimit;

		transform.position = pos;
		transform.rotation = rot;
		rigidbody.isKinematic = false;
	}

	/// <summary>
	/// Unity calls this when a joint on this object breaks. It only logs the event.
	/// </summary>
	void OnJointBreak(float breakForce) {
		Debug.Log ("broken!");
	}
}
