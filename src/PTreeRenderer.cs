/*
 * Rebuilds one mesh for a whole plant every frame from its PNode chains. Render gathers the ready
 * nodes stem by stem from baseStem through all its branches and sizes the vertex, index and UV
 * arrays from those counts. TaperedCylinder then writes a ring per node, plus two closing rings
 * per stem, into the shared arrays at running offsets. The mesh sits on a separate object created
 * in Start, which also picks a textured or plain green material.
 */
using UnityEngine;
using System.Collections.Generic;

class PTreeRenderer : MonoBehaviour {
	public PStem baseStem;
	GameObject nodeGroup;
	MeshFilter groupFilter;
	MeshRenderer groupRenderer;
	TaperedCylinder builder;
	public Texture2D texture;

	List<PStem> stems = new List<PStem>();
	Dictionary<PStem, List<PNode>> nodesByStem = new Dictionary<PStem, List<PNode>>();

	int vertexCount;
	int triangleCount;

	/// <summary>
	/// LookupUV maps this girth range across the texture's horizontal axis.
	/// </summary>
	public float GIRTH_COLOR_MIN = 0.00000015f;
	public float GIRTH_COLOR_MAX = 0.0075f;

	public int segments = 12;
	public  float MIN_THICKNESS = .025f;
	void Start () {
		if (baseStem == null) {
			baseStem = gameObject.GetComponent<PStem>();
		}

		nodeGroup = new GameObject("Plant GameObject");
		groupFilter = nodeGroup.AddComponent<MeshFilter>();
		groupRenderer = nodeGroup.AddComponent<MeshRenderer>();
		builder = nodeGroup.AddComponent<TaperedCylinder>();
        groupRenderer.material = new Material(Shader.Find("Diffuse"));
        if (texture != null) {
            groupRenderer.material.mainTexture = texture;
        }
        else {
            groupRenderer.material.color = new Color(0f, .9f, .1f);
        }


	}
	void Update() {
		Render ();
	}

	public void AddStemNodes(PStem stem) {
		var readyNodes = new List<PNode>();
        // The walk stops at the first node whose Setup hasn't finished, so a new child isn't drawn
        // until after its Start has run. Branches are collected during the walk, so a branch stem
        // lands in the list before the stem it grows from.
        for (var node = stem.baseNode; node != null && node.isReady == true; node = node.child) { 
            readyNodes.Add(node);

            foreach (PStem branch in node.branches) {
				AddStemNodes(branch);
			}
		}
		if (readyNodes.Count > 0) {
			stems.Add (stem);
			nodesByStem.Add (stem, readyNodes);
		}
	}
	
	public void Render() {
        // The lists are rebuilt every frame because nodes are added, merged and destroyed between
        // frames.
        stems = new List<PStem>();
        nodesByStem = new Dictionary<PStem, List<PNode>>();
        AddStemNodes (baseStem);
		vertexCount = 0;
		triangleCount = 0;
		
		for (int i = 0; i < stems.Count; i++) {
            var nodeCount = (nodesByStem[stems[i]].Count);
            // Each stem needs one ring per node plus two more. For example, 3 nodes at 12 segments
            // gives 60 vertices and 360 index slots.
            vertexCount += segments * (nodeCount + 2);
            triangleCount += segments * (nodeCount + 2) * 6;
		}
		
		var vertices = new Vector3[vertexCount];
		var tris = new int[triangleCount];
		var uvs = new Vector2[vertexCount];
		
		int vertexStart = 0;
		int triangleStart = 0;
		
		for (int i = 0; i < stems.Count; i++) {
			var stem = stems[i];
			var nodes = nodesByStem[stem];

		    // The first ring sits at the base node with height 0, and triangleStart is not
		    // advanced after it. Each later ring advances triangleStart by segments times 6, which
		    // leaves room for two triangles per side.
		    Vector3 direction = nodes[0].transform.up;
		    builder.AddVertsAndTriangleForSegment(direction, 
		                                          0,
		                                          Mathf.Max(MIN_THICKNESS, nodes[0].transform.localScale.x * .5f),
		                                          nodes[0].transform.position,
		                                          ref vertices,
		                                          ref tris,
		                                          vertexStart,
		                                          triangleStart,
		                                          segments, 
		                                          true, 
                                                  nodes[0].transform.forward);

			vertexStart += segments;
            for (int j = 1; j < nodes.Count; j++) {
                // Each ring points toward the next node, or toward the far end for the last node.
                // Its height is the distance from the parent node.
                int index = j + 1;
                Transform end;
                if (index >= nodes.Count) {
                    end = nodes[j].farEnd.transform;
                }
                else {
                    end = nodes[index].transform;
                }

                float height = (nodes[j].transform.position - nodes[j].parent.transform.position).magnitude;
                direction = (end.position - nodes[j].transform.position);

				var thickness = Mathf.Max(MIN_THICKNESS, nodes[j].transform.localScale.x * .5f);
				builder.AddVertsAndTriangleForSegment(direction, 
				                                      height,
				                                      thickness,
                                                      nodes[j].rigidbody.position,
				                                      ref vertices,
				                                      ref tris,
				                                      vertexStart,
				                                      triangleStart,
				                                      segments,
				                                      false,
                                                      nodes[j].transform.forward);
				vertexStart += segments;
				triangleStart += segments * (2 * 3);
			}
            // Two rings close the stem: one at the far end at full thickness, then a ring of zero
            // thickness a little past it that tapers the tip to a point.
            PNode lastNode = nodes[nodes.Count - 1];
			builder.AddVertsAndTriangleForSegment(lastNode.transform.up, 
			                                      ((lastNode.farEnd.transform.position) - lastNode.transform.position).magnitude, 
			                                      Mathf.Max(MIN_THICKNESS, lastNode.transform.localScale.x * .5f),
                                                  lastNode.farEnd.transform.position,
			                                      ref vertices,
			                                      ref tris,
			                                      vertexStart,
			                                      triangleStart,
			                                      segments,
			                                      false,
                                                  lastNode.transform.forward);
			vertexStart += segments;
			triangleStart += segments * (2 * 3);
			builder.AddVertsAndTriangleForSegment(lastNode.transform.up, 
			                                         .035f, 
			                                         0f, 
                                                     lastNode.farEnd.transform.position + lastNode.transform.up * .025f,
			                                         ref vertices,
			                                         ref tris,
			                                         vertexStart,
			                                         triangleStart,
			                                         segments,
			                                         false,
                                                     lastNode.transform.forward);
			vertexStart += segments;
			triangleStart += segments * (2 * 3);
		}
        if (texture != null) {
            // UVs are written in ring order, one per vertex, so their count equals vertexCount.
            // Without a texture they stay zero.
            int uvIndex = 0;
            for (int i = 0; i < stems.Count; i++) {
                var stem = stems[i];
                var nodes = nodesByStem[stem];

                for (int j = 0; j < nodes.Count; j++) {
                    var uv = LookupUV(nodes[j].transform.localScale.x * .5f);
                    for (int k = 0; k < segments; k++) {
                        uvs[uvIndex] = uv;
                        uvIndex++;
                    }
                }
				for (int k = 0; k < 2; k++) {
					var endUV = LookupUV(0);
					for (int h = 0; h < segments; h++) {
						uvs[uvIndex] = endUV;
						uvIndex++;
					}
				}
            }
        }

		// Clearing first lets the new vertex array be assigned even when it is shorter than the
		// old triangle indices reach.
		groupFilter.mesh.Clear();
		groupFilter.mesh.vertices = vertices;
		groupFilter.mesh.uv = uvs;
		groupFilter.mesh.triangles = tris;
		groupFilter.mesh.RecalculateNormals();
	}

    /// <summary>
    /// Clamps the half-girth and maps it so thin stems get u near 1 and thick ones u near 0. For
    /// example, .0025 gives per of about .333 and u of about .667.
    /// </summary>
    Vector2 LookupUV(float girth) {
        girth = Mathf.Clamp(girth, GIRTH_COLOR_MIN, GIRTH_COLOR_MAX);
        var per = (GIRTH_COLOR_MIN + girth) / (GIRTH_COLOR_MAX - GIRTH_COLOR_MIN);
        return new Vector2(1 - per, 1);
    }
}
