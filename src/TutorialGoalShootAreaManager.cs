/*
 * Moves an aim marker to one of nine goal areas and shows or hides it together with the puck's
 * charge and shoot effects. ChangeAimLocation indexes transList by the ePositions value, so the
 * list must hold nine transforms in the enum's order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialGoalShootAreaManager : MonoBehaviour {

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
    };
    
    public PlayerTeam.eTeam team;
    public Transform aim;
    public List<Transform> transList;

    private void Start()
    {
        HideAim();
    }

    public void ChangeAimLocation(ePositions p_pos)
    {
        aim.position = transList[(int)p_pos].position;
    }

    public void ShowAim()
    {
        aim.gameObject.SetActive(true);
        TutorialPuckAI.instance.shootEffectObj.SetActive(true);
        TutorialPuckAI.instance.chargeEffectObj.SetActive(true);
    }

    public void HideAim()
    {
        aim.gameObject.SetActive(false);
        TutorialPuckAI.instance.chargeEffectObj.SetActive(false);
        // The shoot effect stays on while the puck is shooting, so hiding the aim right after a
        // shot leaves it visible.
        if (!TutorialPuckAI.instance.isShooting)
        {
            TutorialPuckAI.instance.shootEffectObj.SetActive(false);
        }
    }
}
