using UnityEngine;

// Applies some spherical distortion effect to all moving geometry
public class Twirly : MonoBehaviour {
    void OnWillRenderObject() {
        Camera cam = Camera.current;
        // The flip matrix is built but not applied to the matrices sent below.
        Matrix4x4 flipMatrix = Matrix4x4.identity;
        flipMatrix[2, 2] *= -1;

        // Model-view is rebuilt per camera and per object because Camera.current changes between
        // render passes.
        Matrix4x4 modelView = cam.worldToCameraMatrix * renderer.localToWorldMatrix;

        renderer.material.SetMatrix("_MV", modelView);
        renderer.material.SetMatrix("_IMV", modelView.inverse);
    }
}
