using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the team select ("pregame"): PreGameManager, its canvas with the 7 x 3 team cells (the direct
/// children of the holder, in team order), cursors, markers, texts and the Back button; the intro canvas
/// with the logos (each under a parent that the intro shows) and VS; the two jerseys, whose materials are
/// the Resources materials the match reads; the camera the intro zooms.
/// </summary>
public static class PregameScene
{
    public static void Create()
    {
        Persistent.EnsureBuilt();
        Build.MainCamera(new Vector3(0, 2.85f, -14), Vector3.zero);
        PreGameManager manager = Build.Obj("PreGameManager").AddComponent<PreGameManager>();

        Canvas canvas = Build.Canvas("Canvas");
        manager.canvasObj = canvas.gameObject;
        Transform root = canvas.transform;

        manager.teamButtonObjHolder = TeamCells(root);
        GameObject[] markers = Markers(root);
        manager.player1HighlightObj = markers[0];
        manager.player2HighlightObj = markers[1];
        manager.player1SelectedObj = markers[2];
        manager.player2SelectedObj = markers[3];

        manager.txtTimer = Build.Tmp("TxtTimer", root, "30");
        Build.Tmp("TxtPlayer1", root, "PLAYER 1");
        manager.txtTeam1 = Build.Tmp("TxtTeam1", root);
        manager.txtPlayer2 = Build.Tmp("TxtPlayer2", root, "CPU");
        manager.txtTeam2 = Build.Tmp("TxtTeam2", root);
        manager.pressAnyKeyObj = Build.Tmp("TxtPressAnyKey", root, "PRESS ANY KEY").gameObject;
        Build.Button("ButtonBack", root, "BACK", manager.ButtonBack);

        RectTransform[] intro = Intro();
        manager.imgPlayer1Logo = intro[0];
        manager.imgVs = intro[1];
        manager.imgPlayer2Logo = intro[2];
        manager.particleObj = Build.Obj("Particles");

        manager.p1jerseys = new List<LoadPlayerJersey> { Jersey("Player1Jersey", -1.5f, "player1") };
        manager.p2jerseys = new List<LoadPlayerJersey> { Jersey("Player2Jersey", 1.5f, "player2") };

        // Nothing is selected, so the menu submit (PASS) never presses Back; Back is clicked.
        Build.EventSystem(null);
    }

    /// <summary>
    /// The 21 team cells, the direct children of their holder in team order, 7 x 3.
    /// </summary>
    public static GameObject TeamCells(Transform p_root)
    {
        GameObject holder = Build.Ui("TeamButtons", p_root);
        for (int i = 0; i < 21; i++)
        {
            Image cell = Build.Image("Team" + i, holder.transform);
            cell.sprite = Resources.Load<Sprite>("icons/" + i);
            cell.transform.localPosition = new Vector3((i % 7 - 3) * 110, 110 - i / 7 * 110, 0);
        }
        return holder;
    }

    /// <summary>
    /// The cursors and the selection markers beside the cells: highlight 1 and 2, selected 1 and 2.
    /// </summary>
    public static GameObject[] Markers(Transform p_root)
    {
        return new[] { "Player1Highlight", "Player2Highlight", "Player1Selected", "Player2Selected" }
            .Select(name => Build.Image(name, p_root).gameObject).ToArray();
    }

    /// <summary>
    /// The intro canvas: the two logos, each under a parent that the intro shows, and VS between them
    /// (player 1's logo, VS, player 2's logo).
    /// </summary>
    public static RectTransform[] Intro()
    {
        Transform intro = Build.Canvas("IntroCanvas").transform;
        return new[] {
            (RectTransform)Build.Image("ImgPlayer1Logo", Build.Ui("Player1Logo", intro).transform).transform,
            (RectTransform)Build.Image("ImgVs", intro).transform,
            (RectTransform)Build.Image("ImgPlayer2Logo", Build.Ui("Player2Logo", intro).transform).transform };
    }

    public static LoadPlayerJersey Jersey(string p_name, float p_x, string p_player)
    {
        LoadPlayerJersey jersey = Build.Obj(p_name, null, new Vector3(p_x, 2.5f, 0)).AddComponent<LoadPlayerJersey>();
        jersey.chestMaterial = Resources.Load<Material>("materials/jersey/" + p_player + "chest");
        jersey.headMat = Resources.Load<Material>("materials/jersey/" + p_player + "handshead");
        return jersey;
    }
}
