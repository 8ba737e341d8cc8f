/*
 * Keeps this renderer one sorting step above its parent's MeshRenderer on every frame, also in
 * edit mode, so it draws over the parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HeadBlend : MonoBehaviour {

	Renderer bodyRenderer;

	// Use this for initialization
	void Start () {
		bodyRenderer = transform.parent.GetComponent<MeshRenderer>();
	}
	
	void LateUpdate () {
		renderer.sortingOrder =  bodyRenderer.sortingOrder + 1;
	}
}
