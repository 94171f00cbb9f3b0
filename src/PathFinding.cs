/*
 * Steers a computer-driven player. Start sorts every PathData found in the scene into goal and
 * roam lists by type, and picks a layer mask from the owner's role and team. GoRoam chooses a roam
 * list from the owner's goal side, the role and the puck's position, then targets a node with a
 * clear line of sight. A coroutine clears that target three seconds after each pick. Each
 * FixedUpdate, unless the owner is the current manually controlled player, a capsule cast toward
 * the target looks for a blocking player and picks one of its avoidance nodes as a detour.
 * GetPathDirection returns a unit vector toward the detour, the target, or a fixed point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathFinding : MonoBehaviour
{
    private List<PathData> goal1Nodes;
    private List<PathData> goal2Nodes;

    public Player owner;
    public Transform target;
    public LayerMask nodeMask;
    public bool isDebugModeOn = false;
    private Material debugMat;

    private const float CHANGE_TARGET_DISTANCE = 2.0f;
    private const float DISTANCE_TO_AVOID_GOAL = 5.0f;

    /// <summary>
    /// Detour node set by PlayerAvoidance. While it is non-null, it overrides target in
    /// GetPathDirection.
    /// </summary>
    private Transform avoidanceTarget = null;

    private List<PathData> roamUpper1Nodes;
    private List<PathData> roamMid1Nodes;
    private List<PathData> roamLower1Nodes;

    private List<PathData> roamUpper2Nodes;
    private List<PathData> roamMid2Nodes;
    private List<PathData> roamLower2Nodes;

    private const float SPHERE_RADIUS_CHECk = 5.0f;

    private void Start()
    {
        goal1Nodes = new List<PathData>();
        goal2Nodes = new List<PathData>();

        roamUpper1Nodes = new List<PathData>();
        roamMid1Nodes = new List<PathData>();
        roamLower1Nodes = new List<PathData>();

        roamUpper2Nodes = new List<PathData>();
        roamMid2Nodes = new List<PathData>();
        roamLower2Nodes = new List<PathData>();

        // FindObjectsOfType returns only active PathData objects present when Start runs, and
        // nodes whose type matches no case are ignored.
        PathData[] allNodes = FindObjectsOfType<PathData>();

        foreach(PathData pathData in allNodes)
        {
            switch(pathData.type)
            {
                case PathData.eType.GOAL_1:
                    goal1Nodes.Add(pathData);
                    break;
                case PathData.eType.GOAL_2:
                    goal2Nodes.Add(pathData);
                    break;
                case PathData.eType.ROAM_UPPER_1:
                    roamUpper1Nodes.Add(pathData);
                    break;
                case PathData.eType.ROAM_MID_1:
                    roamMid1Nodes.Add(pathData);
                    break;
                case PathData.eType.ROAM_LOWER_1:
                    roamLower1Nodes.Add(pathData);
                    break;
                case PathData.eType.ROAM_UPPER_2:
                    roamUpper2Nodes.Add(pathData);
                    break;
                case PathData.eType.ROAM_MID_2:
                    roamMid2Nodes.Add(pathData);
                    break;
                case PathData.eType.ROAM_LOWER_2:
                    roamLower2Nodes.Add(pathData);
                    break;
            }
        }

        // Each role and team mask leaves out exactly one layer. For example, a TEAM_1 center drops
        // PLAYER_CENTER_NODES and any other center drops PLAYER_CENTER_NODES2.
        switch (owner.playerStats.type)
        {
            case PlayerStats.eType.CENTER:
                if(owner.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
                {
                    nodeMask = LayerMask.GetMask("PLAYER_GOALIE_NODES", "PLAYER_GOALIE_NODES2", "PLAYER_CENTER_NODES2",
                    "PLAYER_WINGER_NODES", "PLAYER_WINGER_NODES2", "PLAYER_DEFENDER_NODES", "PLAYER_DEFENDER_NODES2");
                }
                else
                {
                    nodeMask = LayerMask.GetMask("PLAYER_GOALIE_NODES", "PLAYER_GOALIE_NODES2", "PLAYER_CENTER_NODES",
                        "PLAYER_WINGER_NODES", "PLAYER_WINGER_NODES2", "PLAYER_DEFENDER_NODES", "PLAYER_DEFENDER_NODES2");
                }
                break;
            case PlayerStats.eType.DEFENSEMAN:
                if (owner.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
                {
                    nodeMask = LayerMask.GetMask("PLAYER_GOALIE_NODES", "PLAYER_GOALIE_NODES2", "PLAYER_CENTER_NODES", 
                    "PLAYER_CENTER_NODES2", "PLAYER_WINGER_NODES",
                    "PLAYER_WINGER_NODES2", "PLAYER_DEFENDER_NODES2");
                }
                else
                {
                    nodeMask = LayerMask.GetMask("PLAYER_GOALIE_NODES", "PLAYER_GOALIE_NODES2", "PLAYER_CENTER_NODES",
                        "PLAYER_CENTER_NODES2", "PLAYER_WINGER_NODES",
                        "PLAYER_WINGER_NODES2", "PLAYER_DEFENDER_NODES");
                }
                break;
            // A goalie keeps whatever nodeMask was set in the Inspector.
            case PlayerStats.eType.GOALIE:
                break;
            case PlayerStats.eType.WINGER:
                if (owner.playerTeam.team == PlayerTeam.eTeam.TEAM_1)
                {
                    nodeMask = LayerMask.GetMask("PLAYER_GOALIE_NODES", "PLAYER_GOALIE_NODES2", "PLAYER_CENTER_NODES",
                        "PLAYER_CENTER_NODES2", "PLAYER_WINGER_NODES2", "PLAYER_DEFENDER_NODES", "PLAYER_DEFENDER_NODES2");
                }
                else
                {
                    nodeMask = LayerMask.GetMask("PLAYER_GOALIE_NODES", "PLAYER_GOALIE_NODES2", "PLAYER_CENTER_NODES",
                        "PLAYER_CENTER_NODES2", "PLAYER_WINGER_NODES", "PLAYER_DEFENDER_NODES", "PLAYER_DEFENDER_NODES2");
                }
                break;
        }

        // Loaded from a Resources folder; the as cast yields null if the asset is missing or is
        // not a Material.
        debugMat = Resources.Load("materials/debug/capsulecast") as Material;
    }

    /// <summary>
    /// A single debug cylinder, created on first debug render and reused afterwards.
    /// </summary>
    private Transform shape;
    private void RenderVolume(Vector3 p1, Vector3 p2, float radius, Vector3 dir, float distance)
    {
        if(isDebugModeOn == false)
        {
            return;
        }

        if (!shape)
        {
            shape = GameObject.CreatePrimitive(PrimitiveType.Cylinder).transform;
            Destroy(shape.GetComponent<Collider>());
        }

        // The cylinder's y scale spans p1 to p2 plus both caps, and its z scale spans the sweep
        // distance plus a diameter. Its position is the centre of the swept volume.
        var scale = new Vector3(radius * 2f, Vector3.Distance(p2, p1) + radius * 2f, distance + radius * 2f);
        shape.localScale = scale;
        shape.position = (p1 + p2 + dir.normalized * distance) / 2f;
        // LookRotation aligns z with the sweep direction and y with the capsule axis, matching the
        // scale axes above.
        shape.rotation = Quaternion.LookRotation(dir, p2 - p1);

        shape.GetComponent<Renderer>().enabled = true;
        shape.GetComponent<Renderer>().material = debugMat;
    }

    private void PlayerAvoidance()
    {
        //CHECK AVOIDANCE FOR NODES

        CapsuleCollider collider = owner.body.GetComponent<CapsuleCollider>();
        float radius = collider.radius;

        //cast reference
        Vector3 v1 = owner.body.position + collider.center;
        Vector3 v2 = owner.body.position + collider.center;
        // The cast capsule's two sphere centres sit this far above and below the collider centre.
        // Example: height 2 and radius 0.5 put them 0.5 above and below.
        float castHeight = (collider.height * 0.5f) - radius;
        v1.y += castHeight;
        v2.y -= castHeight;

        RaycastHit capsuleHit;
        RenderVolume(v1, v2, radius, (target.position - owner.body.position).normalized, 100.0f);
        // Sweeps 100 units toward the target on nodeMask layers. A miss, or a hit on something
        // that is not a player, clears the detour.
        if(Physics.CapsuleCast(v1, v2, radius, (target.position - owner.body.position).normalized, out capsuleHit, 100.0f, nodeMask.value))  //hit something
        {
            Player player = capsuleHit.collider.GetComponentInParent<Player>();
            if (player != null)
            {
                // A hit on the owner's own colliders returns early and leaves the previous
                // avoidanceTarget in place.
                if(player == owner)
                {
                    return;
                }

                // allNodes is a copy, so removing matches shrinks the candidate set without
                // touching the player's list, and each node is recorded at most once.
                List<Transform> allNodes = new List<Transform>(player.avoidanceNodes);
                List<Transform> nodesHit = new List<Transform>();
                foreach (Transform avoidanceNode in player.avoidanceNodes)
                {
                    LayerMask mask = avoidanceNode.gameObject.layer;
                    // The node takes the body's layer only for this cast; its own layer is
                    // restored afterwards.
                    avoidanceNode.gameObject.layer = player.body.gameObject.layer;
                    RaycastHit hit;
                    // The cast counts only if the first collider hit is one of the player's
                    // avoidance nodes still in allNodes, which is not necessarily the node being
                    // aimed at.
                    if(Physics.CapsuleCast(v1, v2, radius, (avoidanceNode.position - owner.body.position).normalized, out hit, 100.0f, nodeMask.value))
                    {
                        foreach (Transform node in allNodes)
                        {
                            if (hit.collider.transform == node)
                            {
                                nodesHit.Add(node);
                                allNodes.Remove(node);
                                break;
                            }
                        }
                    }
                    avoidanceNode.gameObject.layer = mask;
                }

                // Keeps the reachable node nearest the target. If none were reached, closestNode
                // stays null and the detour is cleared.
                Transform closestNode = null;
                foreach (Transform node in nodesHit)
                {
                    if(closestNode == null)
                    {
                        closestNode = node;
                        continue;
                    }

                    if(Vector3.Distance(node.position, target.position) < Vector3.Distance(closestNode.position, target.position))
                    {
                        closestNode = node;
                    }
                }

                avoidanceTarget = closestNode;
            }
            else
            {
                avoidanceTarget = null;
            }
        }
        else
        {
            avoidanceTarget = null;
        }
    }

    private void FixedUpdate()
    {
        // With no target, avoidance isn't updated, so avoidanceTarget keeps its last value.
        if (target == null)
            return;

        if (!owner.controls.isAutoControlled && owner.controls.currentPlayer == owner)
            return;


        PlayerAvoidance();
    }

    /// <summary>
    /// Starts at a random index and tries each node once in wrap-around order. It returns the first
    /// node with no nodeMask collider within 100 units along the ray, or null if all are blocked or
    /// the list is empty. Example: with 4 nodes and a random index of 3, it checks indices 0, 1, 2
    /// and 3.
    /// </summary>
    Transform GetNewTarget(List<PathData> p_list)
    {
        int i = 0;
        int index = UnityEngine.Random.Range(0, p_list.Count);
        while (i < p_list.Count)
        {
            index = (int)Mathf.Repeat(index + 1, p_list.Count);

            // The ray starts 1.1 units ahead along the facing transform, but its direction is
            // measured from the body centre.
            Vector3 raycastStart = owner.body.position + owner.rotateForwardBody.target.forward * 1.1f;
            Ray ray = new Ray(raycastStart, p_list[index].transform.position - owner.body.position);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit, 100.0f, nodeMask.value))
            {
                // Restarting DoNotLinger by name resets its timer, so a target is dropped three
                // seconds after its most recent pick.
                StopCoroutine("DoNotLinger");
                StartCoroutine("DoNotLinger");
                return p_list[index].transform;
            }
            i++;
        }
        return null;
    }

    /// <summary>
    /// Clearing target makes the next GoRoam pick a fresh node. Until then, GetPathDirection heads
    /// for the fallback point.
    /// </summary>
    IEnumerator DoNotLinger()
    {
        yield return new WaitForSeconds(3.0f);
        target = null;
    }

    public void GoRoam()
    {
        List<PathData> allListNodes = null;
        // The goal side selects the list set. Example: a winger whose goal is at positive z roams
        // the upper and mid lists of set 1 while the puck is at positive z or the owner holds it,
        // and the lower list of set 2 otherwise.
        if (owner.goal.transform.position.z > 0.0f) //go to top
        {
            switch (owner.playerStats.type)
            {
                case PlayerStats.eType.CENTER:
                    allListNodes = roamMid1Nodes;
                    break;
                case PlayerStats.eType.WINGER:
                    if (PuckAI.instance.body.position.z > 0.0f || PuckAI.instance.owner == owner)
                    {
                        // Combined cases copy into a new list, so AddRange leaves the shared roam
                        // lists unchanged.
                        allListNodes = new List<PathData>(roamUpper1Nodes);
                        allListNodes.AddRange(roamMid1Nodes);
                    }
                    else
                    {
                        allListNodes = roamLower2Nodes;
                    }
                    break;
                case PlayerStats.eType.DEFENSEMAN:
                    if (PuckAI.instance.body.position.z > 0.0f || PuckAI.instance.owner == owner)
                    {
                        allListNodes = roamLower1Nodes;
                    }
                    else
                    {
                        allListNodes = new List<PathData>(roamUpper2Nodes);
                        allListNodes.AddRange(roamMid2Nodes);
                    }
                    break;
            }
        }
        else
        {
            switch (owner.playerStats.type)
            {
                case PlayerStats.eType.CENTER:
                    allListNodes = roamMid2Nodes;
                    break;
                case PlayerStats.eType.WINGER:
                    if (PuckAI.instance.body.position.z < 0.0f || PuckAI.instance.owner == owner)
                    {
                        allListNodes = new List<PathData>(roamUpper2Nodes);
                        allListNodes.AddRange(roamMid2Nodes);
                    }
                    else
                    {
                        allListNodes = roamLower1Nodes;
                    }
                    break;
                case PlayerStats.eType.DEFENSEMAN:
                    if (PuckAI.instance.body.position.z < 0.0f || PuckAI.instance.owner == owner)
                    {
                        allListNodes = roamLower2Nodes;
                    }
                    else
                    {
                        allListNodes = new List<PathData>(roamUpper1Nodes);
                        allListNodes.AddRange(roamMid1Nodes);
                    }
                    break;
            }
        }

        // Keeps the current target if it belongs to the chosen list and is 2 or more units away.
        // Otherwise it picks anew, and the new pick may be null if every node is blocked.
        bool go = true;
        foreach (PathData pathData in allListNodes)
        {
            if (target == pathData.transform)
            {
                go = false;
                break;
            }
        }

        if (go)
        {
            target = GetNewTarget(allListNodes);
        }
        else if (Vector3.Distance(owner.body.position, target.position) < CHANGE_TARGET_DISTANCE)
        {
            target = GetNewTarget(allListNodes);
        }
    }

    public Vector3 GetPathDirection()
    {
        // Without a target, the player heads toward the point (20, 0, 0).
        if(target == null)
        {
            return (new Vector3(20.0f, 0.0f, 0.0f) - owner.body.position).normalized;
        }

        Vector3 dest = target.position;
        // A detour takes precedence over target, and both branches return a unit vector from the
        // body position.
        if (avoidanceTarget != null)
        {
            dest = avoidanceTarget.position;
            return (dest - owner.body.position).normalized;
        }

        return (dest - owner.body.position).normalized;
    }

    private void OnDrawGizmos()
    {
        if (isDebugModeOn == false)
            return;

        // Draws a line to the target or detour in the current colour, then a black line from the
        // offset ray start.
        if (target != null)
        {
            if (avoidanceTarget == null)
            {
                Gizmos.DrawLine(owner.body.position, target.position);

                Gizmos.color = Color.black;
                Gizmos.DrawLine(owner.body.position + owner.rotateForwardBody.target.forward * 1.1f, target.position);
            }
            else
            {
                Gizmos.DrawLine(owner.body.position, avoidanceTarget.position);

                Gizmos.color = Color.black;
                Gizmos.DrawLine(owner.body.position + owner.rotateForwardBody.target.forward * 1.1f, avoidanceTarget.position);
            }
        }

        if (target == null)
            return;

        // Repeats GetNewTarget's ray toward the target in cyan. If a player blocks it, draws red
        // rays toward each of that player's avoidance nodes.
        Vector3 raycastStart = owner.body.position + owner.rotateForwardBody.target.forward * 1.1f;
        Ray ray = new Ray(raycastStart, target.position - owner.body.position);
        Gizmos.color = Color.cyan;
        Gizmos.DrawRay(raycastStart, target.position - owner.body.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100.0f, nodeMask.value))
        {
            Player player = hit.collider.GetComponentInParent<Player>();
            if(player != null)
            {
                foreach (Transform node in player.avoidanceNodes)
                {
                    Ray rayNode = new Ray(raycastStart, node.position - owner.body.position);
                    Gizmos.color = Color.red;
                    Gizmos.DrawRay(raycastStart, node.position - owner.body.position);
                    RaycastHit hitNode;
                    Physics.Raycast(rayNode, out hitNode, 100.0f, nodeMask.value);
                }
            }
        }
    }

}
