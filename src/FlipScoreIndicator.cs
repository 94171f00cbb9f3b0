/*
 * On multiplayer machines whose Steam user is not the lobby owner, resets this object's rotation
 * to zero, then removes this component.
 */
using UnityEngine;

public class FlipScoreIndicator : MonoBehaviour
{
    void Start()
    {
        if(MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER && Steamworks.SteamUser.GetSteamID() != LobbyManager.instance.lobbyOwner)
        {
            transform.eulerAngles = new Vector3(0, 0.0f, 0);
        }
        Destroy(this);
    }
}
