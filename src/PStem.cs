/*
 * Runs a single stem, main or branch, as a chain of PNode segments. Start creates the first node
 * as a separate kinematic object, and FixedUpdate pins that node to this stem's transform, which
 * PNode.PlaceBranches moves for branches. AddNode records each later segment and passes it the
 * stem's settings. Messanger searches this stem and then each parent stem in turn for a hormone
 * messenger.
 */
using UnityEngine;
using System.Collections.Generic;

public class PStem : MonoBehaviour {

	public bool isRoot;
	public float offsetWeight;

	public float chanceIncrease;
	public float stemChance;

	/// <summary>
	/// x is the girth rate and y the length rate given to the first node.
	/// </summary>
	public Vector2 growthRate = new Vector2(.0002f, .0045f);
	public float angle;

	public PNode parentNode;
	public PNode baseNode;
	public PNode terminalNode;
	public List<PNode> nodes = new List<PNode>();
	Vector3 initScale =  new Vector3(0,0,0);

	// Use this for initialization
	void Start () {
        var stemRoot = new GameObject("StemRoot");
        var firstNode = stemRoot.AddComponent<PNode>();
        firstNode.stem = this;
        firstNode.stemChance = stemChance;
        firstNode.transform.localScale = initScale;
        firstNode.chanceIncrease = chanceIncrease;
        firstNode.transform.position = transform.position;
        firstNode.isRoot = isRoot;
        firstNode.offsetWeight = offsetWeight;
        firstNode.isBase = true;
        firstNode.girthRate = growthRate.x;
        firstNode.growthRate = growthRate.y;

        firstNode.id = 0;
        firstNode.name = "node" + firstNode.id;
        terminalNode = firstNode;
        baseNode = firstNode;
	}

	/// <summary>
	/// The newest node becomes terminalNode and takes this stem's chanceIncrease and offsetWeight
	/// in place of the PNode defaults.
	/// </summary>
	public void AddNode(PNode node) {
        nodes.Add(node);
		terminalNode = node; //this doesn't change often, so I don't want it to be a property..
        node.chanceIncrease = chanceIncrease;
		node.offsetWeight = offsetWeight;
        node.stem = this;
	}

	void FixedUpdate() {
        // The rigidbody check covers the steps before the base node's Start has added one.
        if (baseNode.rigidbody != null && baseNode.rigidbody.isKinematic) {
			baseNode.transform.position = transform.position;
			baseNode.transform.rotation = transform.rotation;
		}

        // For a non-root stem whose base node has a collider, the base node ignores collisions
        // with every node of the stem it branches from.
        if (!isRoot && parentNode != null && baseNode.collider != null) {
            foreach (PNode node in parentNode.stem.nodes) {
                Physics.IgnoreCollision(node.collider, baseNode.collider);
            }
        }
	}

    public HormonePlantMessenger Messanger {
        get {
            if (gameObject.GetComponent<HormonePlantMessenger>() != null) {
                return gameObject.GetComponent<HormonePlantMessenger>();
            }
            else if (parentNode != null) {
                return parentNode.stem.Messanger;
            }

            return null;
        }
    }
}
