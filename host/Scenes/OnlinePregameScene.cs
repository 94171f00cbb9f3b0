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

        manager.teamButtonObjHolder = PregameScene.TeamCells(root);
        GameObject[] markers = PregameScene.Markers(root);
        manager.player1HighlightObj = markers[0];
        manager.player2HighlightObj = markers[1];
        manager.player1SelectedObj = markers[2];
        manager.player2SelectedObj = markers[3];

        manager.txtTimer = Build.Tmp("TxtTimer", root, "30");
        manager.txtPlayer1Name = Build.Tmp("TxtPlayer1Name", root);
        manager.imgPlayer1 = Build.Ui("ImgPlayer1", root).AddComponent<RawImage>();
        manager.txtTeam1 = Build.Tmp("TxtTeam1", root);
        manager.txtPlayer2Name = Build.Tmp("TxtPlayer2Name", root);
        manager.imgPlayer2 = Build.Ui("ImgPlayer2", root).AddComponent<RawImage>();
        manager.txtTeam2 = Build.Tmp("TxtTeam2", root);

        RectTransform[] intro = PregameScene.Intro();
        manager.imgPlayer1Logo = intro[0];
        manager.imgVs = intro[1];
        manager.imgPlayer2Logo = intro[2];
        manager.particleObj = Build.Obj("Particles");

        manager.p1jerseys = new List<LoadPlayerJersey> { PregameScene.Jersey("Player1Jersey", -1.5f, "player1") };
        manager.p2jerseys = new List<LoadPlayerJersey> { PregameScene.Jersey("Player2Jersey", 1.5f, "player2") };

        Build.EventSystem(null);
    }
}
