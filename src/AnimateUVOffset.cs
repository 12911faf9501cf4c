/*
 * Scrolls the shared material's main texture sideways every frame at waveSpeed units per second.
 */
using UnityEngine;

public class AnimateUVOffset : MonoBehaviour {
	private Material mat;
	private float offset;
	public float waveSpeed = -5.0f;
	
	void Awake () {
		mat = renderer.sharedMaterial;
	}
	
	void LateUpdate () {
		offset += waveSpeed	* Time.deltaTime;
		mat.mainTextureOffset = new Vector2(offset, 0f);
	}
}
