using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// Builds the match scene ("game"; "demo" is the same scene under another name): the rink with its
/// goals, the puck, the controllers, GameManager, LoadPlayers with the player prefabs, the HUD, the
/// statistics, the instant replay, the camera, the roaming nodes and the EventSystem.
/// </summary>
public static class MatchScene
{
    public static void Create()
    {
        Persistent.EnsureBuilt();
        // The project's collision matrix: the avoidance nodes only answer casts.
        for (int layer = 0; layer < 32; layer++)
        {
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("NODES"), layer);
        }
        // Hands and sticks (Default layer) pass through the boards and the nets, so that a hand caught in
        // a net never holds its skater there on its spring.
        foreach (string solid in new[] { "WALLS", "NET", "SCORE_GOAL" })
        {
            Physics.IgnoreLayerCollision(0, LayerMask.NameToLayer(solid));
        }
        // LoadPlayers is made first so that its Start spawns the players before InstantReplayManager.Start
        // takes its targets, and GameManager before the HUD so that GameManager.Start sets
        // the demo's period length before GameHudManager.Start reads it.
        LoadPlayers loadPlayers = Build.Obj("LoadPlayers").AddComponent<LoadPlayers>();
        GameManager game = Build.Obj("GameManager").AddComponent<GameManager>();
        Build.Obj("DemoManager").AddComponent<DemoManager>();
        Build.Obj("MultiplayerManager").AddComponent<MultiplayerManager>();
        Build.Obj("GameStats").AddComponent<GameStats>();

        game.controller1 = Controller("Controller1", PlayerTeam.eTeam.TEAM_1);
        game.controller2 = Controller("Controller2", PlayerTeam.eTeam.TEAM_2);

        BuildRink();
        // TEAM_1 attacks +z: goalManager1 is the goal at z > 0, where TEAM_1 scores.
        game.goalManager1 = Goal("Goal1", new Vector3(20, 0, 38), 0, PlayerTeam.eTeam.TEAM_1);
        game.goalManager2 = Goal("Goal2", new Vector3(20, 0, -38), 180, PlayerTeam.eTeam.TEAM_2);
        game.goalEffectObj1 = GoalEffect("GoalEffect1", game.goalManager1.transform);
        game.goalEffectObj2 = GoalEffect("GoalEffect2", game.goalManager2.transform);
        game.sirenEffect1 = Siren("Siren1", game.goalManager1.transform);
        game.sirenEffect2 = Siren("Siren2", game.goalManager2.transform);
        game.puckHolderEffect = MatchPrefabs.Effect("PuckHolderEffect");
        game.hitEffect = MatchPrefabs.Effect("HitEffect");
        game.passPuckEffectObj = MatchPrefabs.Effect("PassPuckEffect");
        game.shootEffect = MatchPrefabs.Effect("ShootEffect");
        game.knockdownEffect = MatchPrefabs.Effect("KnockdownEffect");

        PuckAI puck = BuildPuck();

        loadPlayers.playerObj = MatchPrefabs.Player(true);
        loadPlayers.playerGoalieObj = MatchPrefabs.Player(false);

        Camera camera = Build.MainCamera(new Vector3(20, 14, -12.31f), new Vector3(FollowPlayer.ROTATION_X, 0, 0));
        FollowPlayer follow = camera.gameObject.AddComponent<FollowPlayer>();
        camera.gameObject.AddComponent<CameraSprintEffect>();
        camera.gameObject.AddComponent<FightCamera>().followPlayer = follow;
        PuckFinder finder = camera.gameObject.AddComponent<PuckFinder>();
        finder.puck = puck.transform;
        Canvas finderCanvas = Build.Canvas("PuckFinderCanvas");
        finderCanvas.renderMode = RenderMode.WorldSpace;
        finder.puckFinderImg = Build.Image("ImgPuckFinder", finderCanvas.transform);
        finder.puckFinderImg.enabled = false;

        InstantReplayManager replay = Build.Obj("InstantReplayManager").AddComponent<InstantReplayManager>();
        replay.camObj = camera.gameObject;
        replay.cameraPositions1 = ReplayCameras("ReplayCameras1", 1);
        replay.cameraPositions2 = ReplayCameras("ReplayCameras2", -1);
        replay.targets = new List<Transform> { puck.transform };
        game.irm = replay;

        Canvas hud = Build.Canvas("HUD");
        BuildHud(hud.gameObject.AddComponent<GameHudManager>(), hud.transform);

        OffScreenIndicator offScreen = Build.Obj("OffScreenIndicator").AddComponent<OffScreenIndicator>();
        offScreen.checkPlayerList = new List<Player>();
        offScreen.indicatorList = new List<Image>();
        offScreen.offScreenObj = MatchPrefabs.OffScreenArrow();
        offScreen.canvas = Build.Canvas("OffScreenCanvas");

        CurrentPlayerIndicator("CurrentPlayerIndicator1", PlayerTeam.eTeam.TEAM_1);
        CurrentPlayerIndicator("CurrentPlayerIndicator2", PlayerTeam.eTeam.TEAM_2);
        BuildRoamNodes();
        Build.EventSystem(null);
    }

    /// <summary>
    /// Controls and FightControls of one team on one object; GameManager.Awake decides who is automatic.
    /// </summary>
    static Controls Controller(string p_name, PlayerTeam.eTeam p_team)
    {
        GameObject obj = Build.Obj(p_name);
        Controls controls = obj.AddComponent<Controls>();
        controls.team = p_team;
        obj.AddComponent<FightControls>().team = p_team;
        return controls;
    }

    /// <summary>
    /// A static box collider on a named layer.
    /// </summary>
    static BoxCollider Solid(string p_name, Transform p_parent, Vector3 p_localPosition, Vector3 p_size, string p_layer, PhysicMaterial p_material = null)
    {
        GameObject obj = Build.Obj(p_name, p_parent, p_localPosition);
        obj.layer = LayerMask.NameToLayer(p_layer);
        BoxCollider box = obj.AddComponent<BoxCollider>();
        box.size = p_size;
        box.sharedMaterial = p_material;
        return box;
    }

    /// <summary>
    /// The ice (x 0..40, z ±42.93, top at y 0) and the boards around it, springy, and thick enough that
    /// a shot cannot pass through them in one step.
    /// </summary>
    static void BuildRink()
    {
        Transform rink = Build.Obj("Rink").transform;
        PhysicMaterial boards = new PhysicMaterial("Boards") { bounciness = 0.5f };
        PhysicMaterial ice = new PhysicMaterial("Ice") { dynamicFriction = 0.2f, staticFriction = 0.2f };
        Solid("Floor", rink, new Vector3(20, -1, 0), new Vector3(60, 2, 110), "FLOOR", ice);
        Solid("BoardsLeft", rink, new Vector3(-2, 2, 0), new Vector3(4, 4, 94), "WALLS", boards);
        Solid("BoardsRight", rink, new Vector3(42, 2, 0), new Vector3(4, 4, 94), "WALLS", boards);
        Solid("BoardsFar", rink, new Vector3(20, 2, 44.93f), new Vector3(48, 4, 4), "WALLS", boards);
        Solid("BoardsNear", rink, new Vector3(20, 2, -44.93f), new Vector3(48, 4, 4), "WALLS", boards);
        Build.Obj("InnerWalls", rink).AddComponent<FlipInnerWalls>();
        GameObject indicator = Build.Obj("ScoreIndicator", rink, new Vector3(20, 10, 0));
        indicator.transform.eulerAngles = new Vector3(0, 180, 0);
        indicator.AddComponent<FlipScoreIndicator>();
    }

    static readonly string[] AimNames = { "AimUpperLeft", "AimTop", "AimUpperRight", "AimRight", "AimLowerRight", "AimBot", "AimLowerLeft", "AimLeft", "AimCenter" };

    /// <summary>
    /// A goal whose local +z points into the net: posts and crossbar on SCORE_GOAL, the net on NET, the
    /// GoalScore trigger inside the net (p_scoringTeam scores in it), and the aim: the toggled marker and
    /// the nine spots on the goal line in ePositions order, left and right as the attacking shooter sees
    /// them (6 wide, 2.6 high mouth).
    /// </summary>
    static GoalShootAreaManager Goal(string p_name, Vector3 p_position, float p_yaw, PlayerTeam.eTeam p_scoringTeam)
    {
        Transform goal = Build.Obj(p_name).transform;
        goal.position = p_position;
        goal.eulerAngles = new Vector3(0, p_yaw, 0);
        GoalShootAreaManager manager = goal.gameObject.AddComponent<GoalShootAreaManager>();
        manager.team = p_scoringTeam;

        Solid("PostLeft", goal, new Vector3(-3.2f, 1.4f, 0), new Vector3(0.4f, 2.8f, 0.4f), "SCORE_GOAL");
        Solid("PostRight", goal, new Vector3(3.2f, 1.4f, 0), new Vector3(0.4f, 2.8f, 0.4f), "SCORE_GOAL");
        Solid("Crossbar", goal, new Vector3(0, 2.8f, 0), new Vector3(6.8f, 0.4f, 0.4f), "SCORE_GOAL");
        Solid("NetBack", goal, new Vector3(0, 1.5f, 2.2f), new Vector3(7.4f, 3, 1), "NET");
        Solid("NetLeft", goal, new Vector3(-3.7f, 1.5f, 1.2f), new Vector3(1, 3, 2), "NET");
        Solid("NetRight", goal, new Vector3(3.7f, 1.5f, 1.2f), new Vector3(1, 3, 2), "NET");
        Solid("NetTop", goal, new Vector3(0, 3.5f, 1.2f), new Vector3(7.4f, 1, 2), "NET");

        BoxCollider trigger = Build.Obj("GoalTrigger", goal, new Vector3(0, 1.25f, 0.95f)).AddComponent<BoxCollider>();
        trigger.size = new Vector3(6, 2.7f, 1.5f);
        trigger.isTrigger = true;
        trigger.gameObject.AddComponent<GoalScore>().team = p_scoringTeam;

        GameObject aim = Build.Obj("Aim", goal, new Vector3(0, 1.2f, 0), false);
        AnimateAim animate = aim.AddComponent<AnimateAim>();
        animate.sRenderer = aim.AddComponent<SpriteRenderer>();
        manager.aim = aim.transform;

        // ePositions: UPPER_LEFT, TOP, UPPER_RIGHT, RIGHT, LOWER_RIGHT, BOT, LOWER_LEFT, LEFT, CENTER.
        float[] x = { -2.2f, 0, 2.2f, 2.2f, 2.2f, 0, -2.2f, -2.2f, 0 };
        float[] y = { 2.0f, 2.0f, 2.0f, 1.2f, 0.4f, 0.4f, 0.4f, 1.2f, 1.2f };
        manager.transList = new List<Transform>();
        for (int i = 0; i < 9; i++)
        {
            manager.transList.Add(Build.Obj(AimNames[i], goal, new Vector3(x[i], y[i], 0)).transform);
        }
        return manager;
    }

    static GameObject GoalEffect(string p_name, Transform p_goal)
    {
        GameObject obj = Build.Obj(p_name, null, false);
        obj.transform.position = p_goal.position + Vector3.up * 3;
        obj.AddComponent<ParticleSystem>();
        obj.AddComponent<ParticleSystemDestroyer>();
        return obj;
    }

    static RotateSiren Siren(string p_name, Transform p_goal)
    {
        GameObject obj = Build.Obj(p_name);
        obj.transform.position = p_goal.position + Vector3.up * 5;
        Build.Obj(p_name + "Light", obj.transform, false).AddComponent<MeshRenderer>();
        return obj.AddComponent<RotateSiren>();
    }

    /// <summary>
    /// The puck at centre ice (its start is the faceoff spot): a light flat box with its pivot on the ice,
    /// on layer PUCK, held flat until the first shot frees its height, with its effects as children.
    /// </summary>
    static PuckAI BuildPuck()
    {
        GameObject obj = Build.Obj("Puck");
        obj.transform.position = new Vector3(20, 0, 0);
        obj.layer = LayerMask.NameToLayer("PUCK");
        Rigidbody body = obj.AddComponent<Rigidbody>();
        // Light beside a skater (mass 1), so that the puck on its spring does not hold the carrier back.
        body.mass = 0.1f;
        body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        BoxCollider box = obj.AddComponent<BoxCollider>();
        box.size = new Vector3(0.6f, 0.2f, 0.6f);
        box.center = new Vector3(0, 0.1f, 0);
        box.sharedMaterial = new PhysicMaterial("Puck") { dynamicFriction = 0, staticFriction = 0 };
        obj.AddComponent<ResetPuckIfStuck>();
        PuckAI puck = obj.AddComponent<PuckAI>();
        puck.body = body;
        puck.shootEffectObj = Build.Obj("ShootEffect", obj.transform);
        puck.shootEffectObj.AddComponent<ParticleSystem>();
        puck.chargeEffectObj = Build.Obj("ChargeEffect", obj.transform, false);
        puck.chargeEffectObj.AddComponent<ParticleSystem>();
        return puck;
    }

    /// <summary>
    /// Three replay camera spots around the goal at z = 38 * p_side, looking at it.
    /// </summary>
    static GameObject ReplayCameras(string p_name, int p_side)
    {
        GameObject obj = Build.Obj(p_name);
        Vector3 goal = new Vector3(20, 0, 38 * p_side);
        Vector3[] spots = { new Vector3(8, 6, 26 * p_side), new Vector3(32, 6, 26 * p_side), new Vector3(20, 12, 20 * p_side) };
        for (int i = 0; i < spots.Length; i++)
        {
            Transform spot = Build.Obj(p_name + "_" + i, obj.transform).transform;
            spot.position = spots[i];
            spot.LookAt(goal);
        }
        return obj;
    }

    /// <summary>
    /// The HUD canvas: the game HUD (scores, clock, period, logos, each team's skater panel), the ready
    /// prompts, the pause menus, the intermission with both stats tables, the benchmark panel and the
    /// knocked-down panels.
    /// </summary>
    static void BuildHud(GameHudManager p_hud, Transform p_canvas)
    {
        p_hud.gameHUDHolder = Build.Ui("GameHUDHolder", p_canvas);
        Transform gameHud = p_hud.gameHUDHolder.transform;
        p_hud.imgTeamLogo1 = Build.Image("ImgTeamLogo1", gameHud);
        p_hud.txtScorePlayer1 = Build.Tmp("TxtScorePlayer1", gameHud, "0");
        p_hud.txtScorePlayer2 = Build.Tmp("TxtScorePlayer2", gameHud, "0");
        p_hud.imgTeamLogo2 = Build.Image("ImgTeamLogo2", gameHud);
        p_hud.txtTime = Build.Tmp("TxtTime", gameHud, "03:00");
        p_hud.txtPeriod = Build.Tmp("TxtPeriod", gameHud, "1");
        p_hud.txtP1Number = Build.Text("TxtP1Number", gameHud);
        p_hud.txtP1Position = Build.Text("TxtP1Position", gameHud);
        p_hud.txtP1Name = Build.Text("TxtP1Name", gameHud);
        p_hud.txtP2Number = Build.Text("TxtP2Number", gameHud);
        p_hud.txtP2Position = Build.Text("TxtP2Position", gameHud);
        p_hud.txtP2Name = Build.Text("TxtP2Name", gameHud);

        p_hud.instantReplayHolder = Build.Ui("InstantReplayHolder", p_canvas, false);
        Transform replay = p_hud.instantReplayHolder.transform;
        Build.Tmp("TxtReadyPrompt", replay, "PRESS ANY BUTTON WHEN READY");
        p_hud.p1ReadyObj = Build.Tmp("TxtP1Ready", replay, "P1 READY", false).gameObject;
        p_hud.p2ReadyObj = Build.Tmp("TxtP2Ready", replay, "P2 READY", false).gameObject;

        p_hud.pauseSoloHolder = Build.Ui("PauseSoloHolder", p_canvas);
        Transform pause = p_hud.pauseSoloHolder.transform;
        Build.Tmp("TxtPaused", pause, "PAUSED");
        Build.Button("ButtonContinue", pause, "CONTINUE", p_hud.ButtonContinue);
        Build.Button("ButtonChangeController", pause, "CHANGE CONTROLLER", p_hud.ButtonChangeController);
        Build.Button("ButtonExitToMain", pause, "EXIT TO MAIN MENU", p_hud.ButtonExitToMain);

        p_hud.pauseMultiHolder = Build.Ui("PauseMultiHolder", p_canvas);
        Transform pauseMulti = p_hud.pauseMultiHolder.transform;
        Build.Tmp("TxtPausedMulti", pauseMulti, "PAUSED");
        p_hud.imgPauseTimer = Build.Image("ImgPauseTimer", pauseMulti);
        Build.Button("ButtonContinueMulti", pauseMulti, "CONTINUE", p_hud.ButtonContinue);
        Build.Button("ButtonExitToMainMulti", pauseMulti, "EXIT TO MAIN MENU", p_hud.ButtonExitToMain);

        p_hud.intermissionHolder = Build.Ui("IntermissionHolder", p_canvas);
        Transform intermission = p_hud.intermissionHolder.transform;
        Build.Tmp("TxtIntermission", intermission, "PRESS ANY KEY TO CONTINUE");
        p_hud.intermissionScoreHolder = Build.Ui("IntermissionScore", intermission).transform;
        Transform score = Build.Ui("IntermissionScoreTexts", p_hud.intermissionScoreHolder).transform;
        Build.Tmp("TxtIntermissionScore1", score, "0");
        Build.Tmp("TxtIntermissionDash", score, "-");
        Build.Tmp("TxtIntermissionScore2", score, "0");
        Build.Image("ImgIntermissionLogo1", p_hud.intermissionScoreHolder);
        Build.Image("ImgIntermissionLogo2", p_hud.intermissionScoreHolder);
        p_hud.team1StatsHolder = StatsTable("Team1", intermission);
        p_hud.team2StatsHolder = StatsTable("Team2", intermission);

        p_hud.benchmarkHolder = Build.Ui("BenchmarkHolder", p_canvas, false);
        Transform benchmark = Build.Ui("BenchmarkPanel", p_hud.benchmarkHolder.transform).transform;
        Build.Tmp("TxtBenchmarkTitle", benchmark, "AVERAGE");
        Build.Tmp("TxtBenchmarkResult", benchmark);
        Build.Button("ButtonDoneBenchmark", p_hud.benchmarkHolder.transform, "DONE", p_hud.ButtonDoneBenchmark);

        p_hud.systemFailP1 = Build.Tmp("TxtSystemFailP1", p_canvas, "P1 KNOCKED DOWN").gameObject;
        p_hud.systemFailP2 = Build.Tmp("TxtSystemFailP2", p_canvas, "P2 KNOCKED DOWN").gameObject;
        p_hud.systemFailP = Build.Tmp("TxtSystemFail", p_canvas, "KNOCKED DOWN").gameObject;
    }

    static readonly string[] RowNames = { "Center", "Winger", "Defenseman", "Goalie" };

    /// <summary>
    /// A team's intermission table: child 0 the logo; child 1 the table (a header row, then the rows of
    /// CENTER, WINGER, DEFENSEMAN and GOALIE, each with name, shots, passes, fights and saves); child 2
    /// the winner badge, hidden.
    /// </summary>
    static Transform StatsTable(string p_team, Transform p_parent)
    {
        Transform holder = Build.Ui(p_team + "StatsHolder", p_parent).transform;
        Build.Image("Img" + p_team + "Logo", holder);
        Transform table = Build.Ui(p_team + "Table", holder).transform;
        Transform header = Build.Ui(p_team + "Header", table).transform;
        foreach (string column in new[] { "NAME", "SHOTS", "PASSES", "FIGHTS", "SAVES" })
        {
            Build.Tmp("Txt" + p_team + "Header" + column, header, column);
        }
        foreach (string row in RowNames)
        {
            Transform line = Build.Ui(p_team + row, table).transform;
            foreach (string column in new[] { "Name", "Shots", "Passes", "Fights", "Saves" })
            {
                Build.Tmp("Txt" + p_team + row + column, line);
            }
        }
        Build.Tmp("Txt" + p_team + "Winner", holder, "WINNER", false);
        return holder;
    }

    static void CurrentPlayerIndicator(string p_name, PlayerTeam.eTeam p_team)
    {
        GameObject obj = Build.Obj(p_name);
        obj.AddComponent<CurrentPlayerIndicator>().team = p_team;
        Build.Obj(p_name + "Ring", obj.transform).AddComponent<RotateCurrentPlayerIndicator>();
    }

    /// <summary>
    /// Roaming nodes: suffix 1 in the z > 0 half, 2 in the other; UPPER deep in the end, MID in the
    /// middle of the half, LOWER near the centre line; the goal nodes in front of each goal.
    /// </summary>
    static void BuildRoamNodes()
    {
        Transform nodes = Build.Obj("PathNodes").transform;
        Node(nodes, PathData.eType.GOAL_1, new Vector3(20, 0, 34));
        Node(nodes, PathData.eType.GOAL_2, new Vector3(20, 0, -34));
        float[] xs = { 8, 20, 32 };
        foreach (float x in xs)
        {
            Node(nodes, PathData.eType.ROAM_UPPER_1, new Vector3(x, 0, 30));
            Node(nodes, PathData.eType.ROAM_MID_1, new Vector3(x, 0, 20));
            Node(nodes, PathData.eType.ROAM_LOWER_1, new Vector3(x, 0, 8));
            Node(nodes, PathData.eType.ROAM_UPPER_2, new Vector3(x, 0, -30));
            Node(nodes, PathData.eType.ROAM_MID_2, new Vector3(x, 0, -20));
            Node(nodes, PathData.eType.ROAM_LOWER_2, new Vector3(x, 0, -8));
        }
    }

    static void Node(Transform p_parent, PathData.eType p_type, Vector3 p_position)
    {
        GameObject obj = Build.Obj(p_type.ToString(), p_parent);
        obj.transform.position = p_position;
        obj.AddComponent<MeshRenderer>();
        obj.AddComponent<PathData>().type = p_type;
    }
}
