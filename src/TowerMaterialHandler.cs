/*
 * Switches a tower's look between preview, standard and selected by swapping the materials on its
 * tower and wall renderers, and can hide or show the tower. Start gives every unassigned material
 * slot a plain Diffuse material.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerMaterialHandler : MonoBehaviour {
	
	public MeshRenderer towerMeshRenderer;
	public MeshRenderer wallRenderer;
	public Walls walls;
	public Material towerPreviewMaterial;
	public Material wallPreviewMaterial;
	public Material towerStandardMaterial;
	public Material wallStandardMaterial;
	public Material towerSelectedMaterial;
	public Material wallSelectedMaterial;
	private static Material DefaultDiffuse {
		get {
			// Builds a new material on each access, so each slot filled in Start gets its own
			// instance.
			return new Material(Shader.Find("Diffuse"));
		}
	}
	
	// Use this for initialization
	void Start () {
		if(towerPreviewMaterial == null) {
			towerPreviewMaterial = DefaultDiffuse;
		}
		if(wallPreviewMaterial == null) {
			wallPreviewMaterial = DefaultDiffuse;
		}
		
		if(towerStandardMaterial == null) {
			towerStandardMaterial = DefaultDiffuse;
		}
		if(wallStandardMaterial == null) {
			wallStandardMaterial = DefaultDiffuse;
		}
		
		if(towerSelectedMaterial == null) {
			towerSelectedMaterial = DefaultDiffuse;
		}
		if(wallSelectedMaterial == null) {
			wallSelectedMaterial = DefaultDiffuse;
		}
	}
	
	public void SetSelectedMode() {
		SetMaterials(towerSelectedMaterial, wallSelectedMaterial);
	}
	
	private void SetMaterials (Material towerMaterial, Material wallMaterial) {
		List<Material> towerMaterials = new List<Material>();
		// Keeps the renderer's slot count and puts the same material in every slot.
		for(int i = 0; i < towerMeshRenderer.materials.Length; i ++) {
			towerMaterials.Add(towerMaterial);
		}
		towerMeshRenderer.materials = towerMaterials.ToArray();
		
		if(wallRenderer != null) {
			wallRenderer.material = wallMaterial;
		}
	}
	
	public void SetStandardMode() {
		SetMaterials(towerStandardMaterial, wallStandardMaterial);
	}
	
	public void SetPreviewMode() {
		SetMaterials(towerPreviewMaterial, wallPreviewMaterial);
		// Only preview mode changes the wall collider flag; the standard and selected modes leave
		// it as it is.
		walls.hasCollider = false;
	}
	
	/// <summary>
	/// Needs walls to be assigned, unlike wallRenderer, which SetMaterials skips when it is null.
	/// </summary>
	public void HideTower() {
		towerMeshRenderer.enabled = false;
		walls.active = false;
		walls.renderer.enabled = false;
	}
	
	public void ShowTower() {
		towerMeshRenderer.enabled = true;
		walls.active = true;
		walls.renderer.enabled = true;
	}
}
