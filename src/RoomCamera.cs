/*
 * Drives a room camera whose Alpha is pushed into PrepRoomMaterial's _Alpha through
 * AlphaChangeEvent; HandleAlpha is subscribed only while the object is enabled. Setting Alpha to
 * zero deactivates the game object, and setting it back from zero reactivates it. The camera can
 * also glide to a position over time, render into a supplied texture, and save a render texture as
 * a PNG under the user's Pictures folder.
 */
using System;
using System.Collections;
using System.IO;
using SoldeNix;
using UnityEngine;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(Camera))]
public class RoomCamera : MonoBehaviour
{
    public Material PrepRoomMaterial;
    /// <summary>
    /// Serialized so it can be set in the inspector, but Start overwrites it with StartingAlpha.
    /// </summary>
    [Range(0, 1)] [SerializeField] private float m_alpha = 1;
    public int StartingAlpha = 1;
    private RenderTexture m_renderTexture;

    public Camera Camera { get; private set; }
    public bool CanControlCharacter { get; set; }

    public float Alpha
    {
        get
        {
            return m_alpha;
        }
        set
        {
            // The event fires before any deactivation, so HandleAlpha still receives a final zero.
            if (AlphaChangeEvent != null)
            {
                AlphaChangeEvent(value);
            }
            // Only crossings to or from zero toggle the object, e.g. 0.5 to 0 deactivates, 0 to
            // 0.3 reactivates, and 0.5 to 0.3 only raises the event.
            if( value == 0 && m_alpha != 0 )
            {
                gameObject.SetActive( false );
            }
            else if( value != 0 && m_alpha == 0 )
            {
                gameObject.SetActive( true );
                // HandleAlpha was unsubscribed while the object was inactive, so the material
                // takes the new value here.
                HandleAlpha( value );
            }
            m_alpha = value;
        }
    }

    public event Action<float> AlphaChangeEvent;

    public void Awake()
    {
        Camera = GetComponent<Camera>();
        CanControlCharacter = true;
    }

    private void Start()
    {
        Alpha = StartingAlpha;
    }

    private void OnEnable()
    {
        AlphaChangeEvent += HandleAlpha;
    }

    private void OnDisable()
    {
        AlphaChangeEvent -= HandleAlpha;
    }

    public void SetRenderTarget(RenderTexture renderTexture)
    {
        m_renderTexture = renderTexture;
        Camera.targetTexture = m_renderTexture;
    }

    public void SetTargetTransform(Vector3 targetPosition, float time)
    {
        var startPosition = transform.position;
        // Lerps from the position held at the time of the call, so calling again mid-move starts
        // from wherever the camera is.
        this.ExecuteOverTime(time, percent =>
        {
            transform.position = Vector3.Lerp(startPosition, targetPosition, percent);
        });
    }

    private void HandleAlpha(float alpha)
    {
        PrepRoomMaterial.SetFloat("_Alpha", alpha);
    }

    public void TakeScreenShot(string fileName, RenderTexture renderTexture = null)
    {
        // Without an argument, it reads the texture set by SetRenderTarget; fileName defaults to
        // Screenshot, and .png is always appended.
        if( renderTexture == null )
        {
            renderTexture = m_renderTexture;
        }
        if( string.IsNullOrEmpty( fileName ) )
        {
            fileName = "Screenshot";
        }
        fileName += ".png";

        // ReadPixels copies from the active render texture, so the target is bound first and
        // cleared again at the end.
        RenderTexture.active = renderTexture;
        var texture = new Texture2D( renderTexture.width, renderTexture.height );
        texture.ReadPixels( new Rect( 0, 0, texture.width, texture.height ), 0, 0 );

        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "A Morticians Tale");
        if( !Directory.Exists( path ) )
        {
            Directory.CreateDirectory( path );
        }

        // An existing file of the same name is overwritten.
        File.WriteAllBytes(Path.Combine(path, fileName), texture.EncodeToPNG());
        Destroy( texture );

        RenderTexture.active = null;
        Debug.Log( "Screenshot " + fileName + " saved as " + path );
    }

    private IEnumerator ExecuteAfterFrame(Action onFrameEnd)
    {
        yield return new WaitForEndOfFrame();
        onFrameEnd();
    }
}
