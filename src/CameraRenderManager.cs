/*
 * Renders FlipsideCamera upside down by negating y in its projection. Culling is inverted only
 * while a camera with its tag renders and reset after each camera, so the mirrored faces are not
 * culled.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CameraRenderManager : MonoBehaviour
{
    [SerializeField]
    private Camera FlipsideCamera;

    private void Start()
    {
        // Negating y reverses triangle winding, which is why SetCulling must invert culling for
        // this camera.
        FlipsideCamera.projectionMatrix *= Matrix4x4.Scale(new Vector3(1f, -1f, 1f));
        RenderPipelineManager.beginCameraRendering += SetCulling;
        RenderPipelineManager.endCameraRendering += ResetCulling;
    }

    private void SetCulling(ScriptableRenderContext context, Camera curCamera)
    {
        // The match is by tag, so every camera sharing FlipsideCamera's tag renders with inverted
        // culling.
        GL.invertCulling = curCamera.CompareTag(FlipsideCamera.tag);
    }

    private void ResetCulling(ScriptableRenderContext context, Camera curCamera)
    {
        GL.invertCulling = false;
    }

    private void OnDestroy()
    {
        RenderPipelineManager.beginCameraRendering -= SetCulling;
        RenderPipelineManager.endCameraRendering -= ResetCulling;
    }
}
