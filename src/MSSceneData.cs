/*
 * Scene data extended with a camera position, background music clip and transparency value.
 */
using SoldeNix;
using UnityEngine;

public class MSSceneData : SceneData
{
    public Vector3 CameraPosition = Vector3.zero;
    public AudioClip BackgroundMusic = null;
    public float Transparency = 0.0f;
}
