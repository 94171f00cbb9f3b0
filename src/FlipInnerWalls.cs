/*
 * In multiplayer, on a machine whose Steam user is not the lobby owner, moves this object to x =
 * 40 and turns it 180 degrees, then removes this component.
 */
using UnityEngine;

public class FlipInnerWalls : MonoBehaviour
{
    void Start()
    {
        if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER && Steamworks.SteamUser.GetSteamID() != LobbyManager.instance.lobbyOwner)
        {
            transform.position = new Vector3(40.0f, 0.0f, 0.0f);
            transform.eulerAngles = new Vector3(0, 180.0f, 0);
        }
        Destroy(this);
    }
}
