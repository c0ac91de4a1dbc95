/*
 * Controls the player character. On Start it takes the NavMeshAgentController and turns off
 * automatic off-mesh-link traversal. ChangeOutfit shows exactly one of four outfit meshes and
 * records the choice in the static LastOutfit. When destroyed, it stores its position and rotation
 * in GameState.
 */
using SoldeNix;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public GameObject PrepRoomMesh;
    public GameObject ViewingRoomMesh;
    public GameObject EmbalmingMesh;
    public GameObject GreenMesh;

    public NavMeshAgentController AgentController { get; private set; }
    public static PlayerOutfit LastOutfit { get; set; }

    public enum PlayerOutfit
    {
        None,
        Normal,
        Embalming,
        Funeral,
        Green
    }

    public void Start()
    {
        AgentController = GetComponent<NavMeshAgentController>();
        // With this off, the agent stops at off-mesh links and must be moved across them by code.
        AgentController.Agent.autoTraverseOffMeshLink = false;
    }

    private void DisableMeshes()
    {
        ViewingRoomMesh.SetActive(false);
        EmbalmingMesh.SetActive(false);
        PrepRoomMesh.SetActive(false);
        GreenMesh.SetActive(false);
    }

    public void ChangeOutfit(PlayerOutfit outfit)
    {
        // All meshes are hidden first, so only one stays active; None and any unlisted value fall
        // to the default and show the prep-room mesh, the same as Normal.
        DisableMeshes();

        switch (outfit)
        {
            case PlayerOutfit.Normal:
            {
                 PrepRoomMesh.SetActive(true);
                 break;
            }
            case PlayerOutfit.Embalming:
            {
                 EmbalmingMesh.SetActive(true);
                 break;
            }
            case PlayerOutfit.Funeral:
            {
                 ViewingRoomMesh.SetActive(true);

                 break;
            }
            case PlayerOutfit.Green:
            {
                 GreenMesh.SetActive(true);

                 break;
            }
            default:
            {
                 PrepRoomMesh.SetActive(true);
                 break;
            }
        }

        // Recorded as requested, even for None, although the prep-room mesh is what is shown.
        LastOutfit = outfit;
    }

    public void SetNavPosition()
    {
        AgentController.SetAgentToCurrentPosition();
    }

    public void PlayFootstepSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(FMODConstants.Events.SFX.Charlie.FootstepsGuid, transform.position);
    }

    private void OnDestroy()
    {
        // Stored when the object is destroyed, so scenes loaded afterwards can read where the
        // player stood.
        GameState.LastPosition = transform.position;
        GameState.LastRotation = transform.rotation;
    }
}
