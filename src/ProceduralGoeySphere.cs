/*
 * Builds a closed, sphere-like ring mesh at runtime and hands it to an InteractiveCloth drawn by a
 * ClothRenderer. In FixedUpdate, the cloth pressure swings along a sine wave between minPressure
 * and maxPressure. In Update, both cloth components are turned off while timeScale is 0 and back
 * on otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProceduralGoeySphere : MonoBehaviour {
	
	Vector3[] verticies;
	Vector2[] uvs;
	int[] triangles;
	
	public int rings, verticiesPerRing;
	
	public float height, width;
	
	Mesh clothMesh;
	
	public Material elderMaterial;
	
	ClothRenderer clothRenderer;
	
	InteractiveCloth cloth;
	
	public float maxPressure = 0.95f;
	
	public float minPressure = 0.85f;
	
	float elapsed;
	public float transitionSpeed;
	
	void BuildMesh() {
		
		// Each ring has verticiesPerRing vertices, plus one bottom pole and one top pole.
		int vertexCount = rings * verticiesPerRing+2;
		verticies = new Vector3[vertexCount];
		uvs = new Vector2[vertexCount];
		
		// The fill below writes verticiesPerRing × 6 × rings indices: a bottom fan, rings-1 bands
		// of quads and a top fan.
		triangles = new int[(verticiesPerRing * 2 * 3) + (verticiesPerRing * 6 * rings)];
		
		Mesh mesh = new Mesh();
		
		int index = 0;
		
		// bot vertex
		float ringHeight = -height * .5f;
		verticies[index] = new Vector3(0f, ringHeight, 0f);
		index++;
		
		float ringLength;
		// rings
		
		List<float> polarH = new List<float>();
		List<float> polarW = new List<float>();
		
		for(int i = 0; i < verticiesPerRing; i++) {
			float ratio = ((float)i) / ((float)verticiesPerRing);
			float rad = ratio * 2f * Mathf.PI;
			
			polarH.Add(Mathf.Sin(rad));
			polarW.Add(Mathf.Cos(rad));
		}
		
		for(int i = 0; i < rings; i++) {
			
			// Rings are spread evenly between the two poles. For example, rings 3 and height 2
			// place them at y -0.5, 0 and 0.5.
			ringHeight += (height / (rings+1));
			// Each ring's radius comes from a circle of radius width. This requires |ringHeight| ≤
			// width, otherwise Sqrt receives a negative number and returns NaN.
			ringLength = Mathf.Sqrt(width * width - Mathf.Abs(ringHeight) * Mathf.Abs(ringHeight));
			
			for(int j = 0; j < verticiesPerRing; j++) {
				verticies[index] = new Vector3(polarH[j] * ringLength, ringHeight, polarW[j] * ringLength);
				index++;
			}
			
		}
		
		// top vertex
		verticies[index] = new Vector3(0f, height *.5f, 0f);
		
		Debug.Log(index);
		
		int triangleIndex = 0;
		
		for(int i = 0; i < verticiesPerRing; i++) {
			triangles[triangleIndex] = i + 1;
			triangleIndex++;
			triangles[triangleIndex] = 0;
			triangleIndex++;
			// The bottom fan closes on itself. With 4 vertices per ring, i = 3 gives the triangle
			// (4, 0, 1).
			triangles[triangleIndex] = (i + 1) % verticiesPerRing + 1;
			triangleIndex++;
		}
		
		int prevRing = 1;
		for(int i = 0; i < rings-1; i++) {
			for(int j = 0; j < verticiesPerRing; j++) {
				
				
				int thisCell = prevRing + j;
				int nextCell = thisCell + 1;
				// On the last vertex of a ring, the next cell wraps back to the first vertex of
				// the same ring.
				if(j == verticiesPerRing - 1)
					nextCell = prevRing;
				
				int nextRingThisCell = thisCell + verticiesPerRing;
				int nextRingNextCell = nextRingThisCell + 1;
				if(j == verticiesPerRing - 1)
					nextRingNextCell = prevRing + verticiesPerRing;
				
				// Each quad between two rings is split into two triangles that use the same
				// winding as the fans.
				triangles[triangleIndex] = nextRingThisCell;
				triangleIndex++;
				triangles[triangleIndex] = thisCell;
				triangleIndex++;
				triangles[triangleIndex] = nextRingNextCell;
				triangleIndex++;
				
				triangles[triangleIndex] = thisCell;
				triangleIndex++;
				triangles[triangleIndex] = nextCell;
				triangleIndex++;
				triangles[triangleIndex] = nextRingNextCell;
				triangleIndex++;
			}
			prevRing +=verticiesPerRing;
		}
		
		// and top
		for(int i = 0; i < verticiesPerRing; i++) {
			// After the loop, prevRing indexes the first vertex of the last ring. Its fan connects
			// to the top pole, which is the last vertex.
			triangles[triangleIndex] = (i + 1) % verticiesPerRing + prevRing;
			triangleIndex++;
			triangles[triangleIndex] = verticies.Length-1;
			triangleIndex++;
			triangles[triangleIndex] = i + prevRing;
			triangleIndex++;
		}
		
		mesh.vertices = verticies;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.Optimize();
		
		clothMesh = mesh;
	}
	
	void Start () {
		BuildMesh();
		
		gameObject.AddComponent<ClothRenderer>();
		clothRenderer = GetComponent<ClothRenderer>();
		clothRenderer.pauseWhenNotVisible = false;
		clothRenderer.material = elderMaterial;
		
		if(GetComponent<InteractiveCloth>() == null) {
			gameObject.AddComponent<InteractiveCloth>();
		}
		cloth = GetComponent<InteractiveCloth>();
		// A mesh already assigned to the cloth takes precedence over the one built here.
		if(cloth.mesh == null) {
			cloth.mesh = clothMesh;
		}
	}
	
	void FixedUpdate() {
		elapsed += Time.fixedDeltaTime;
		
		// Midpoint plus half the range times a sine. With 0.85 and 0.95, the pressure moves
		// between 0.85 and 0.95 around 0.9, with a period of 2π / transitionSpeed seconds.
		cloth.pressure = minPressure + (maxPressure - minPressure) * .5f + 
			Mathf.Sin(elapsed * transitionSpeed) * (maxPressure-minPressure) * .5f;
	}
	
	void Update () {
		if(Time.timeScale > 0f) {
			if(!clothRenderer.enabled)
				clothRenderer.enabled = true;
			if(!cloth.enabled)
				cloth.enabled = true;
		}
		else {
			if(clothRenderer.enabled)
				clothRenderer.enabled = false;
			if(cloth.enabled)
				cloth.enabled = false;
		}
	}
}
