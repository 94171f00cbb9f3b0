using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the tutorial ("tutorial"): the rink (ice x 0..40, z ±43 with boards), the puck on its spot at
/// centre ice, a goal at each end, three skaters of the controlled team (TEAM_1, attacking the goal at
/// z +36) and one opponent (TEAM_2) holding the puck on its spot, the camera, the help texts, the
/// off-screen markers and the tutorial menu.
/// </summary>
public static class TutorialScene
{
    public const float GOAL_Z = 36;

    public static void Create()
    {
        Persistent.EnsureBuilt();
        TutorialGameManager manager = Build.Obj("TutorialGameManager").AddComponent<TutorialGameManager>();
        manager.puckHolderEffect = Effect("PuckHolderEffect");
        manager.puckHolderEffect.AddComponent<ParticleSystem>();
        manager.shootEffect = Effect("ShootEffect");
        manager.passPuckEffectObj = Effect("PassPuckEffect");
        manager.knockdownEffect = Effect("KnockdownEffect");

        BuildRink();
        BuildPuck(new Vector3(20, 0, 0));
        TutorialGoalShootAreaManager goal1 = BuildGoal("Goal1", 1);
        TutorialGoalShootAreaManager goal2 = BuildGoal("Goal2", -1);

        TutorialControls controls1 = Controls("Controls1", PlayerTeam.eTeam.TEAM_1, false);
        TutorialControls controls2 = Controls("Controls2", PlayerTeam.eTeam.TEAM_2, true);
        List<TutorialPlayer> team1 = new List<TutorialPlayer> {
            TutorialSkater.Create("Center", PlayerStats.eType.CENTER, new Vector3(21.5f, 0, -8), 0, controls1, goal1),
            TutorialSkater.Create("Winger", PlayerStats.eType.WINGER, new Vector3(8, 0, -4), 0, controls1, goal1),
            TutorialSkater.Create("Defenseman", PlayerStats.eType.DEFENSEMAN, new Vector3(32, 0, -18), 0, controls1, goal1),
        };
        // The opponent stands beside the puck spot, its stick on it.
        List<TutorialPlayer> team2 = new List<TutorialPlayer> {
            TutorialSkater.Create("Opponent", PlayerStats.eType.DEFENSEMAN, new Vector3(20 + TutorialSkater.HOLDER_DISTANCE, 0, 0), -90, controls2, goal2),
        };
        TutorialSkater.JoinTeam(team1, TutorialPlayerTeam.eTeam.TEAM_1);
        TutorialSkater.JoinTeam(team2, TutorialPlayerTeam.eTeam.TEAM_2);
        controls1.currentPlayer = team1[0];
        controls2.currentPlayer = team2[0];

        GameObject indicator = Build.Obj("CurrentPlayerIndicator");
        indicator.AddComponent<TutorialCurrentPlayerIndicator>().controls = controls1;

        Build.MainCamera(new Vector3(20, 14, -12.31f), new Vector3(45, 0, 0)).gameObject.AddComponent<TutorialFollowPlayer>();

        Canvas canvas = Build.Canvas("Canvas");
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        List<TutorialPlayer> all = new List<TutorialPlayer>(team1);
        all.AddRange(team2);
        BuildOffScreenIndicators(canvas, all, controls1);
        BuildHelp(canvas.transform);
        manager.objTutorialPopup = BuildPopup(canvas.transform, manager);

        Build.EventSystem(null);
    }

    /// <summary>
    /// An effect prefab: an empty object out of the scene.
    /// </summary>
    static GameObject Effect(string p_name)
    {
        return Engine.MakePrefab(Build.Obj(p_name));
    }

    /// <summary>
    /// A static box collider on a layer.
    /// </summary>
    public static BoxCollider Box(string p_name, Transform p_parent, Vector3 p_center, Vector3 p_size, string p_layer)
    {
        GameObject obj = Build.Obj(p_name, p_parent, p_center);
        obj.layer = LayerMask.NameToLayer(p_layer);
        BoxCollider box = obj.AddComponent<BoxCollider>();
        box.size = p_size;
        return box;
    }

    static void BuildRink()
    {
        Transform rink = Build.Obj("Rink").transform;
        Box("Ice", rink, new Vector3(20, -0.5f, 0), new Vector3(40, 1, 88), "FLOOR");
        // The boards stand higher than the puck can fly (2.5), so it stays on the rink.
        Box("BoardLeft", rink, new Vector3(-0.5f, 1.5f, 0), new Vector3(1, 3, 88), "WALLS");
        Box("BoardRight", rink, new Vector3(40.5f, 1.5f, 0), new Vector3(1, 3, 88), "WALLS");
        Box("BoardFar", rink, new Vector3(20, 1.5f, 43.5f), new Vector3(42, 3, 1), "WALLS");
        Box("BoardNear", rink, new Vector3(20, 1.5f, -43.5f), new Vector3(42, 3, 1), "WALLS");
    }

    /// <summary>
    /// The puck: a flat box whose bottom is its pivot, so it rests at y 0 on the ice; it slides flat
    /// until its first shot frees its height.
    /// </summary>
    static void BuildPuck(Vector3 p_position)
    {
        GameObject puck = Build.Obj("Puck", null, p_position);
        puck.layer = LayerMask.NameToLayer("PUCK");
        Rigidbody body = puck.AddComponent<Rigidbody>();
        body.mass = 0.2f;
        body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        BoxCollider box = puck.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.1f, 0);
        box.size = new Vector3(0.6f, 0.2f, 0.6f);
        TutorialPuckAI puckAI = puck.AddComponent<TutorialPuckAI>();
        puckAI.body = body;
        puckAI.shootEffectObj = Build.Obj("PuckShootEffect", puck.transform);
        puckAI.chargeEffectObj = Build.Obj("PuckChargeEffect", puck.transform);
        puck.AddComponent<TutorialResetPuckIfStuck>();
    }

    /// <summary>
    /// A goal on the centre line at z = p_side × 36, its mouth towards centre ice: the net (layer NET),
    /// the score trigger inside it (layer SCORE_GOAL) and the shoot area with the aim marker and the
    /// nine aim spots in ePositions order, left and right as seen by the team shooting at it.
    /// </summary>
    static TutorialGoalShootAreaManager BuildGoal(string p_name, int p_side)
    {
        Transform goal = Build.Obj(p_name, null, new Vector3(20, 0, GOAL_Z * p_side)).transform;
        Box("NetBack", goal, new Vector3(0, 0.9f, 2.6f * p_side), new Vector3(3.4f, 1.8f, 0.2f), "NET");
        Box("NetLeft", goal, new Vector3(-1.6f, 0.9f, 1.3f * p_side), new Vector3(0.2f, 1.8f, 2.6f), "NET");
        Box("NetRight", goal, new Vector3(1.6f, 0.9f, 1.3f * p_side), new Vector3(0.2f, 1.8f, 2.6f), "NET");
        Box("NetRoof", goal, new Vector3(0, 1.9f, 1.3f * p_side), new Vector3(3.4f, 0.2f, 2.6f), "NET");
        BoxCollider score = Box("ScoreTrigger", goal, new Vector3(0, 0.9f, 1.3f * p_side), new Vector3(3, 1.8f, 2.2f), "SCORE_GOAL");
        score.isTrigger = true;
        score.gameObject.AddComponent<TutorialGoalScore>();

        TutorialGoalShootAreaManager area = Build.Obj("ShootArea", goal).AddComponent<TutorialGoalShootAreaManager>();
        area.aim = Build.Obj("Aim", area.transform, new Vector3(0, 0.8f, 0.5f * p_side)).transform;
        float[,] spots = { { -1, 1.4f }, { 0, 1.4f }, { 1, 1.4f }, { 1, 0.8f }, { 1, 0.2f }, { 0, 0.2f }, { -1, 0.2f }, { -1, 0.8f }, { 0, 0.8f } };
        area.transList = new List<Transform>();
        for (int i = 0; i < 9; i++)
        {
            string name = "Aim" + (TutorialGoalShootAreaManager.ePositions)i;
            area.transList.Add(Build.Obj(name, area.transform, new Vector3(spots[i, 0] * p_side, spots[i, 1], 0.5f * p_side)).transform);
        }
        return area;
    }

    static TutorialControls Controls(string p_name, PlayerTeam.eTeam p_team, bool p_isAuto)
    {
        TutorialControls controls = Build.Obj(p_name).AddComponent<TutorialControls>();
        controls.team = p_team;
        controls.isAutoControlled = p_isAuto;
        return controls;
    }

    /// <summary>
    /// One marker per checked player, in the same order: an Image with the current-player mark as
    /// child 0 and the distance text.
    /// </summary>
    static void BuildOffScreenIndicators(Canvas p_canvas, List<TutorialPlayer> p_players, TutorialControls p_controls)
    {
        TutorialOffScreenIndicator offScreen = p_canvas.gameObject.AddComponent<TutorialOffScreenIndicator>();
        offScreen.player1 = p_controls;
        offScreen.canvas = p_canvas;
        offScreen.checkPlayerList = new List<TutorialPlayer>(p_players);
        offScreen.indicatorList = new List<Image>();
        foreach (TutorialPlayer player in p_players)
        {
            Image marker = Build.Image("OffScreen" + player.name, p_canvas.transform, false);
            Build.Image("OffScreenCurrent" + player.name, marker.transform, false);
            Build.Text("TxtDistance" + player.name, marker.transform);
            offScreen.indicatorList.Add(marker);
        }
    }

    /// <summary>
    /// The help texts, as authored before any input rewrites them with the bindings.
    /// </summary>
    static void BuildHelp(Transform p_canvas)
    {
        TutorialHudManager hud = Build.Ui("Help", p_canvas).AddComponent<TutorialHudManager>();
        hud.txtPass = Build.Tmp("TxtPass", hud.transform, "PASS SHORT\nPASS LONG");
        hud.txtAim = Build.Tmp("TxtAim", hud.transform, "HOLD AIM\nCHANGE AIM\nSHOOT\n\nHOLD AIM + SHOOT");
        hud.txtBodyCheck = Build.Tmp("TxtBodyCheck", hud.transform, "GET CLOSE TO OPPONENT");
        hud.txtPunch = Build.Tmp("TxtPunch", hud.transform, "LEFT\nRIGHT");
        hud.txtSprint = Build.Tmp("TxtSprint", hud.transform, "HOLD SPRINT");
    }

    static GameObject BuildPopup(Transform p_canvas, TutorialGameManager p_manager)
    {
        GameObject popup = Build.Ui("TutorialPopup", p_canvas, false);
        Build.Tmp("TxtTutorialMenu", popup.transform, "TUTORIAL");
        Build.Button("ButtonCancel", popup.transform, "CONTINUE", p_manager.ButtonCancel);
        Build.Button("ButtonDone", popup.transform, "DONE", p_manager.ButtonDone);
        return popup;
    }
}
