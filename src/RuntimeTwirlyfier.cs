using UnityEngine;

// Applies some spherical distortion effect to all moving geometry
// This script should be added to the camera
public class RuntimeTwirlyfier : MonoBehaviour {
    public Material material;

    void Start() {
        // Only renderers that exist at Start are changed; objects spawned later keep their own
        // material.
        Renderer[] renderers = (Renderer[])FindObjectsOfType(typeof(Renderer));
        foreach (Renderer renderer in renderers) {
            var mainTex = renderer.material.mainTexture;
            // Assigning the shared material replaces the texture, so the old main texture is read
            // first and put back.
            renderer.material = material;
            renderer.material.mainTexture = mainTex;
            // Each renderer gets a Twirly so its matrices are refreshed every time it is drawn.
            renderer.gameObject.AddComponent("Twirly");
        }
    }
}
