using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the online team select ("pregamemultiplayer"): PreGameManagerMultiplayer, its canvas with the
/// 7 x 3 team cells (the direct children of the holder, in team order), cursors, markers, the two players'
/// names, avatars and teams, the timer; the intro canvas with the logos (each under a parent that the
/// intro shows) and VS; the two jerseys on the Resources materials the match reads; the camera.
/// </summary>
public static class OnlinePregameScene
{
    public static void Create()
    {
        Persistent.EnsureBuilt();
        Build.MainCamera(new Vector3(0, 2.85f, -14), Vector3.zero);
        PreGameManagerMultiplayer manager = Build.Obj("PreGameManagerMultiplayer").AddComponent<PreGameManagerMultiplayer>();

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
        manager.txtPlayer1Name = Build.Tmp("TxtPlayer1Name", root);
        manager.imgPlayer1 = Build.Ui("ImgPlayer1", root).AddComponent<RawImage>();
        manager.txtTeam1 = Build.Tmp("TxtTeam1", root);
        manager.txtPlayer2Name = Build.Tmp("TxtPlayer2Name", root);
        manager.imgPlayer2 = Build.Ui("ImgPlayer2", root).AddComponent<RawImage>();
        manager.txtTeam2 = Build.Tmp("TxtTeam2", root);

        Transform intro = Build.Canvas("IntroCanvas").transform;
        manager.imgPlayer1Logo = (RectTransform)Build.Image("ImgPlayer1Logo", Build.Ui("Player1Logo", intro).transform).transform;
        manager.imgVs = (RectTransform)Build.Image("ImgVs", intro).transform;
        manager.imgPlayer2Logo = (RectTransform)Build.Image("ImgPlayer2Logo", Build.Ui("Player2Logo", intro).transform).transform;
        manager.particleObj = Build.Obj("Particles");

        manager.p1jerseys = new List<LoadPlayerJersey> { PregameScene.Jersey("Player1Jersey", -1.5f, "player1") };
        manager.p2jerseys = new List<LoadPlayerJersey> { PregameScene.Jersey("Player2Jersey", 1.5f, "player2") };

        Build.EventSystem(null);
    }
}
