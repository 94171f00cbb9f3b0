using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// The prefabs of the match scene: the skater and the goalie that LoadPlayers instantiates,
/// the effects GameManager hands out, and the off-screen arrow.
/// </summary>
public static class MatchPrefabs
{
    /// <summary>
    /// A player: Player and its scripts on the root; the Rigidbody body on the child named "controller"
    /// (pivot at ice level, standing on the ice, turned only through its visual pivot "Model", the rotate
    /// target);
    /// the grabber trigger at the puck holder in front of the stick; four avoidance nodes around the body;
    /// the hands beside the body on their springs, each with its visual as child 0. Skaters also get the
    /// highlight ring, the fight hands (children of the body, so they follow the player between fights)
    /// and the stick in the right hand.
    /// </summary>
    public static GameObject Player(bool p_isSkater)
    {
        GameObject root = Build.Obj(p_isSkater ? "Skater" : "Goalie");
        Player player = root.AddComponent<Player>();
        PlayerTeam team = root.AddComponent<PlayerTeam>();
        PlayerStats stats = root.AddComponent<PlayerStats>();
        PlayerActions actions = root.AddComponent<PlayerActions>();
        PlayerMaterialReference materials = root.AddComponent<PlayerMaterialReference>();
        RotateToForwardVelocity rotate = root.AddComponent<RotateToForwardVelocity>();
        PathFinding path = root.AddComponent<PathFinding>();
        player.playerTeam = team;
        player.playerStats = stats;
        player.playerActions = actions;
        player.rotateForwardBody = rotate;
        player.avoidanceNodes = new System.Collections.Generic.List<Transform>();
        stats.player = player;
        actions.player = player;
        rotate.player = player;
        path.owner = player;
        if (!p_isSkater)
        {
            path.nodeMask = LayerMask.GetMask("PLAYER_CENTER_NODES", "PLAYER_CENTER_NODES2", "PLAYER_WINGER_NODES",
                "PLAYER_WINGER_NODES2", "PLAYER_DEFENDER_NODES", "PLAYER_DEFENDER_NODES2");
            root.AddComponent<AIGoalie>();
        }

        GameObject controller = Build.Obj("controller", root.transform);
        Rigidbody body = controller.AddComponent<Rigidbody>();
        body.constraints = RigidbodyConstraints.FreezeRotation;
        CapsuleCollider capsule = controller.AddComponent<CapsuleCollider>();
        capsule.radius = 0.7f;
        capsule.height = 2.4f;
        capsule.center = new Vector3(0, 1.2f, 0);
        // Skates on the ice rub at 0.6 (the materials averaged): the faceoff glide of 7.5 u/s stops after
        // about 4.5 units, near the slot, while skating still reaches the speed caps.
        capsule.sharedMaterial = new PhysicMaterial("Skates") { dynamicFriction = 1f, staticFriction = 1f };
        player.body = body;

        Transform model = Build.Obj("Model", controller.transform).transform;
        rotate.target = model;
        Material chest = Resources.Load("materials/jersey/player1chest") as Material;
        Material headHands = Resources.Load("materials/jersey/player1handshead") as Material;
        materials.chestRenderer = Mesh("Chest", model, new Vector3(0, 1.2f, 0), chest);
        player.head = Build.Obj("Head", model).transform;
        materials.headRenderer = Mesh("HeadMesh", player.head, new Vector3(0, 2.2f, 0), headHands);
        Transform holder = Build.Obj("PuckHolder", model, new Vector3(0, 0, 1.6f)).transform;

        GameObject grabberObj = Build.Obj("Grabber", model, new Vector3(0, 0.3f, 1.6f));
        grabberObj.layer = LayerMask.NameToLayer("PUCK_HOLDER");
        SphereCollider grabberTrigger = grabberObj.AddComponent<SphereCollider>();
        grabberTrigger.radius = 0.9f;
        grabberTrigger.isTrigger = true;
        player.grabber = grabberObj.AddComponent<PlayerPuckGrabber>();
        player.grabber.player = player;
        player.grabber.transHolder = holder;

        Vector3[] nodes = { new Vector3(1.6f, 1.2f, 0), new Vector3(-1.6f, 1.2f, 0), new Vector3(0, 1.2f, 1.6f), new Vector3(0, 1.2f, -1.6f) };
        foreach (Vector3 position in nodes)
        {
            GameObject node = Build.Obj("Node", controller.transform, position);
            node.layer = LayerMask.NameToLayer("NODES");
            node.AddComponent<SphereCollider>().radius = 0.4f;
            player.avoidanceNodes.Add(node.transform);
        }

        player.leftHand = Hand("HandLeft", root.transform, model, new Vector3(-1.0f, 1.0f, 0.8f), player, true, headHands);
        player.rightHand = Hand("HandRight", root.transform, model, new Vector3(1.0f, 1.0f, 0.8f), player, false, headHands);
        materials.handLeftRenderer = player.leftHand.transform.GetChild(0).GetComponent<Renderer>();
        materials.handRightRenderer = player.rightHand.transform.GetChild(0).GetComponent<Renderer>();

        if (p_isSkater)
        {
            GameObject highlight = Build.Obj("Highlight", controller.transform, new Vector3(0, 0.05f, 0));
            highlight.transform.eulerAngles = new Vector3(90, 0, 0);
            highlight.AddComponent<MeshRenderer>();
            highlight.AddComponent<RotateHighlight>();
            player.highlightObj = highlight;

            materials.fightHandLeftRenderer = FightHand(player.leftHand, model, new Vector3(-0.5f, 1.6f, 1.3f), headHands);
            materials.fightHandRightRenderer = FightHand(player.rightHand, model, new Vector3(0.5f, 1.6f, 1.3f), headHands);

            GameObject stick = Build.Obj("Stick", player.rightHand.transform);
            PlayerStickAI stickAI = stick.AddComponent<PlayerStickAI>();
            stickAI.owner = player;
            stickAI.body = stick.transform;
            Transform shaft = Build.Obj("StickShaft", stick.transform, new Vector3(0, -0.5f, 0.4f)).transform;
            Build.Obj("StickBlade", shaft, new Vector3(0, -0.5f, 0.4f)).AddComponent<MeshRenderer>();
        }
        return Engine.MakePrefab(root);
    }

    static Renderer Mesh(string p_name, Transform p_parent, Vector3 p_localPosition, Material p_material)
    {
        MeshRenderer renderer = Build.Obj(p_name, p_parent, p_localPosition).AddComponent<MeshRenderer>();
        renderer.sharedMaterial = p_material;
        return renderer;
    }

    /// <summary>
    /// A hand: its own light body on a spring to the player's body (HandAI moves the anchor to the rest
    /// point every step), a collider, and the visual as child 0.
    /// </summary>
    static HandAI Hand(string p_name, Transform p_root, Transform p_model, Vector3 p_rest, Player p_owner, bool p_isLeft, Material p_material)
    {
        Transform target = Build.Obj(p_name + "Target", p_model, p_rest).transform;
        GameObject obj = Build.Obj(p_name, p_root, p_rest);
        Mesh(p_name + "Mesh", obj.transform, Vector3.zero, p_material);
        Rigidbody body = obj.AddComponent<Rigidbody>();
        body.mass = 0.01f;
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        obj.AddComponent<SphereCollider>().radius = 0.25f;
        SpringJoint spring = obj.AddComponent<SpringJoint>();
        spring.connectedBody = p_owner.body;
        spring.autoConfigureConnectedAnchor = false;
        spring.connectedAnchor = p_rest;
        spring.spring = 50f;
        spring.damper = 2f;
        HandAI hand = obj.AddComponent<HandAI>();
        hand.owner = p_owner;
        hand.isLeft = p_isLeft;
        hand.isStickHolder = !p_isLeft;
        hand.springJoint = spring;
        hand.target = target;
        hand.body = body;
        SnapToPositionAfterDistance snap = obj.AddComponent<SnapToPositionAfterDistance>();
        snap.owner = p_owner;
        snap.target = target;
        return hand;
    }

    /// <summary>
    /// A fight hand under the body beside its hand (so it follows the player between fights, and neither the
    /// hand's spring nor its turning carries it during a fight): a very light body, a collider that is off
    /// until a fight, and the visual as child 0; fightTarget is its guard point in front of the fighter, far
    /// enough back that the two fighters' guards do not touch once they have closed in.
    /// </summary>
    static Renderer FightHand(HandAI p_hand, Transform p_model, Vector3 p_fightTarget, Material p_material)
    {
        GameObject obj = Build.Obj("Fight" + p_hand.name, p_hand.owner.body.transform, p_hand.transform.localPosition);
        Renderer renderer = Mesh("Fight" + p_hand.name + "Mesh", obj.transform, Vector3.zero, p_material);
        Rigidbody body = obj.AddComponent<Rigidbody>();
        // The engine's smallest mass: the punch's tiny force (FightHands) throws the fist about a unit in a
        // step, and the drag stops it.
        body.mass = 1e-7f;
        body.drag = 20f;
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        SphereCollider fist = obj.AddComponent<SphereCollider>();
        fist.radius = 0.25f;
        fist.enabled = false;
        FightHands fight = obj.AddComponent<FightHands>();
        fight.handAI = p_hand;
        fight.body = body;
        fight.fightTarget = Build.Obj("Fight" + p_hand.name + "Target", p_model, p_fightTarget).transform;
        p_hand.fightHand = fight;
        return renderer;
    }

    /// <summary>
    /// An effect: a particle system that switches itself off when done.
    /// </summary>
    public static GameObject Effect(string p_name)
    {
        GameObject obj = Build.Obj(p_name);
        obj.AddComponent<ParticleSystem>();
        obj.AddComponent<ParticleSystemDestroyer>();
        return Engine.MakePrefab(obj);
    }

    /// <summary>
    /// The off-screen arrow: an Image with the "controlled" mark as child 0 and the distance text.
    /// </summary>
    public static GameObject OffScreenArrow()
    {
        Image arrow = Build.Image("OffScreenArrow", null);
        Build.Image("ControlledMark", arrow.transform);
        Build.Text("TxtOffScreenDistance", arrow.transform);
        return Engine.MakePrefab(arrow.gameObject);
    }
}
