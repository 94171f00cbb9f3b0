/*
 * Moves and shows a shooting aim over one of nine goal spots and switches the puck's shot and
 * charge effects along with it; HideAim keeps the shot effect on while the puck is still shooting.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalShootAreaManager : MonoBehaviour
{
    public enum ePositions
    {
        UPPER_LEFT,
        TOP,
        UPPER_RIGHT,
        RIGHT,
        LOWER_RIGHT,
        BOT,
        LOWER_LEFT,
        LEFT,
        CENTER
    }

    public PlayerTeam.eTeam team;
    public Transform aim;
    public List<Transform> transList;

    void Start()
    {
        HideAim();
    }

    /// <summary>
    /// transList is indexed in ePositions order, so it needs nine entries with CENTER last.
    /// </summary>
    public void ChangeAimLocation( ePositions p_pos )
    {
        aim.position = transList[ (int)p_pos ].position;
    }

    public void ShowAim()
    {
        aim.gameObject.SetActive( true );
        PuckAI.instance.shootEffectObj.SetActive( true );
        PuckAI.instance.chargeEffectObj.SetActive( true );
    }

    public void HideAim()
    {
        aim.gameObject.SetActive( false );
        PuckAI.instance.chargeEffectObj.SetActive( false );
        if ( PuckAI.instance.isShooting == false )
        {
            PuckAI.instance.shootEffectObj.SetActive( false );
        }
    }
}
