/*
 * Keeps a registry of networked objects and mirrors their transforms between machines over Steam.
 * Objects marked as ours broadcast position every 0.15 s, rotation every 0.075 s and velocity
 * every 0.1 s from three coroutines. Incoming messages from other users are matched by string id
 * and applied directly to the local copy. The list, coroutines and listeners are created only in
 * multiplayer mode, and AddToList relies on that list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class MultiplayerManager : MonoBehaviour
{
    /// <summary>
    /// Entry pairing a numeric id, stored as a string to match message ids, with its object and its
    /// cached transform and Rigidbody. The Rigidbody may be null; sending and reading velocity then
    /// skip the entry.
    /// </summary>
    public class NetworkObjId
    {
        public string id;
        public GameObject go;
        public Transform trans;
        public Rigidbody body;

        public bool isOurObject;

        public NetworkObjId(int p_id, GameObject p_go, bool p_isOurObject = false)
        {
            id = p_id.ToString();
            go = p_go;
            trans = go.transform;
            body = go.GetComponent<Rigidbody>();
            isOurObject = p_isOurObject;

            // Each new entry also attaches a GameNetworkObjectStats component carrying the same id
            // and ownership flag.
            GameNetworkObjectStats n = go.AddComponent<GameNetworkObjectStats>();
            n.id = p_id;
            n.isOurs = p_isOurObject;
        }
    }

    private const float NETWORK_SEND_RATE = 0.15f;
    private const float NETWORK_VELOCITY_SEND_RATE = 0.1f;
    private const float NETWORK_ROTATION_SEND_RATE = 0.075f;

    /// <summary>
    /// Set in Awake in every mode, but networkObjIdList stays null outside multiplayer.
    /// </summary>
    public static MultiplayerManager instance;
    public List<NetworkObjId> networkObjIdList;

    private void Awake()
    {
        instance = this;

        if (MainManager.gameMode == MainManager.eGameMode.MULTIPLAYER)
        {
            networkObjIdList = new List<NetworkObjId>();

            StartCoroutine(SendPosition());
            StartCoroutine(SendRotation());
            StartCoroutine(SendVelocity());

            GameNetworkingManager.instance.AddListenerToPosition(ReadPositionMessage);
            GameNetworkingManager.instance.AddListenerToRoation(ReadRotationMessage);
            GameNetworkingManager.instance.AddListenerToVelocity(ReadVelocityMessage);
        }
    }

    private IEnumerator SendPosition()
    {
        while (true)
        {
            yield return new WaitForSeconds(NETWORK_SEND_RATE);

            foreach (var item in networkObjIdList)
            {
                if (item.isOurObject)
                {
                    Debug.Log("SENDING POSITION: " + item.id);
                    GameNetworkingManager.instance.SendPosition(item.trans.position, item.id);
                }
            }
        }
    }

    private IEnumerator SendRotation()
    {
        while (true)
        {
            yield return new WaitForSeconds(NETWORK_ROTATION_SEND_RATE);

            foreach (var item in networkObjIdList)
            {
                if (item.isOurObject)
                {
                    GameNetworkingManager.instance.SendRotation(item.trans.eulerAngles, item.id);
                }
            }
        }
    }

    private IEnumerator SendVelocity()
    {
        while (true)
        {
            yield return new WaitForSeconds(NETWORK_VELOCITY_SEND_RATE);

            foreach (var item in networkObjIdList)
            {
                if (item.body != null)
                {
                    if (item.isOurObject)
                    {
                        GameNetworkingManager.instance.SendVelocity(item.body.velocity, item.id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Duplicates are found by GameObject, not by id, so an object registered twice keeps its first
    /// id and ownership.
    /// </summary>
    public void AddToList(int p_id, GameObject p_go, bool p_ourObject)
    {
        if (networkObjIdList.Find(x => x.go == p_go) == null) // Not there
        {
            networkObjIdList.Add(new NetworkObjId(p_id, p_go, p_ourObject));
        }
    }

    /// <summary>
    /// Messages this machine sent are ignored. Otherwise the first entry with the matching id takes
    /// the velocity, and unknown ids are dropped.
    /// </summary>
    private void ReadVelocityMessage(CSteamID p_user, Vector3 p_vel, string p_id)
    {
        if (p_user == SteamUser.GetSteamID())
        {
            return;
        }

        NetworkObjId n = networkObjIdList.Find(x => x.id == p_id);

        if (n != null && n.body != null)
        {
            n.body.velocity = p_vel;
        }
    }

    private void ReadPositionMessage(CSteamID p_user, Vector3 p_pos, string p_id)
    {
        if (p_user == SteamUser.GetSteamID())
        {
            return;
        }

        NetworkObjId n = networkObjIdList.Find(x => x.id == p_id);

        if (n != null)
        {
            // The position is set outright with no smoothing, so remote objects jump to each
            // received position.
            n.trans.position = p_pos;
        }
    }

    /// <summary>
    /// Rotation travels as Euler angles, matching what SendRotation sends.
    /// </summary>
    private void ReadRotationMessage(CSteamID p_user, Vector3 p_rot, string p_id)
    {
        if (p_user == SteamUser.GetSteamID())
        {
            return;
        }

        NetworkObjId n = networkObjIdList.Find(x => x.id == p_id);

        if (n != null)
        {
            n.trans.eulerAngles = p_rot;
        }
    }
}
