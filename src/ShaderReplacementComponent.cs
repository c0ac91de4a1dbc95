/*
 * Holds two camera components that set a replacement shader when enabled. RoomHighlightCamera
 * looks up a fixed highlight shader by name and applies it to objects tagged Highlightable.
 * ShaderReplacementComponent uses an inspector-assigned shader and tag, and can retarget the
 * camera to a render texture.
 */
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class RoomHighlightCamera : MonoBehaviour
{
    private Camera m_camera;

    private void OnEnable()
    {
        var shader = Shader.Find( "MorticiansTale/HighlightShader" );
        m_camera = GetComponent<Camera>();
        m_camera.SetReplacementShader(shader, "Highlightable");
    }
}

public class ShaderReplacementComponent : MonoBehaviour
{
    public Shader ReplacementShader;
    public string ShaderTag;

    private void OnEnable()
    {
        GetComponent<Camera>().SetReplacementShader( ReplacementShader, ShaderTag );
    }

    public void SetRenderTarget(RenderTexture renderTexture)
    {
        var camera = GetComponent<Camera>();
        camera.targetTexture = renderTexture;
    }
}
