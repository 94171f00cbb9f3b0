using System.Collections.Generic;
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

        manager.teamButtonObjHolder = Build.Ui("TeamButtons", root);
        for (int i = 0; i < 21; i++)
        {
            Image cell = Build.Image("Team" + i, manager.teamButtonObjHolder.transform);
            cell.sprite = Resources.Load<Sprite>("icons/" + i);
            cell.transform.localPosition = new Vector3((i % 7 - 3) * 110, 110 - i / 7 * 110, 0);
        }
        manager.player1HighlightObj = Build.Image("Player1Highlight", root).gameObject;
        manager.player2HighlightObj = Build.Image("Player2Highlight", root).gameObject;
        manager.player1SelectedObj = Build.Image("Player1Selected", root).gameObject;
        manager.player2SelectedObj = Build.Image("Player2Selected", root).gameObject;

        manager.txtTimer = Build.Tmp("TxtTimer", root, "30");
        Build.Tmp("TxtPlayer1", root, "PLAYER 1");
        manager.txtTeam1 = Build.Tmp("TxtTeam1", root);
        manager.txtPlayer2 = Build.Tmp("TxtPlayer2", root, "CPU");
        manager.txtTeam2 = Build.Tmp("TxtTeam2", root);
        manager.pressAnyKeyObj = Build.Tmp("TxtPressAnyKey", root, "PRESS ANY KEY").gameObject;
        Build.Button("ButtonBack", root, "BACK", manager.ButtonBack);

        Transform intro = Build.Canvas("IntroCanvas").transform;
        manager.imgPlayer1Logo = (RectTransform)Build.Image("ImgPlayer1Logo", Build.Ui("Player1Logo", intro).transform).transform;
        manager.imgVs = (RectTransform)Build.Image("ImgVs", intro).transform;
        manager.imgPlayer2Logo = (RectTransform)Build.Image("ImgPlayer2Logo", Build.Ui("Player2Logo", intro).transform).transform;
        manager.particleObj = Build.Obj("Particles");

        manager.p1jerseys = new List<LoadPlayerJersey> { Jersey("Player1Jersey", -1.5f, "player1") };
        manager.p2jerseys = new List<LoadPlayerJersey> { Jersey("Player2Jersey", 1.5f, "player2") };

        // Nothing is selected, so the menu submit (PASS) never presses Back; Back is clicked.
        Build.EventSystem(null);
    }

    static LoadPlayerJersey Jersey(string p_name, float p_x, string p_player)
    {
        LoadPlayerJersey jersey = Build.Obj(p_name, null, new Vector3(p_x, 2.5f, 0)).AddComponent<LoadPlayerJersey>();
        jersey.chestMaterial = Resources.Load<Material>("materials/jersey/" + p_player + "chest");
        jersey.headMat = Resources.Load<Material>("materials/jersey/" + p_player + "handshead");
        return jersey;
    }
}
