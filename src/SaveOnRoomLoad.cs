/*
 * Exposes one method that starts a game save through the save manager.
 */
using SoldeNix;
using UnityEngine;

public class SaveOnRoomLoad : MonoBehaviour
{
    public void TrySaveProgress()
    {
        ManagerLocator.Save.SaveGame();
    }
}
