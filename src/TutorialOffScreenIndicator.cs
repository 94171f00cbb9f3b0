/*
 * Keeps a UI arrow pinned to the screen edge for each tracked player whose collider is outside the
 * main camera's view. checkPlayerList and indicatorList are paired by index, so AddImage must be
 * called once per player, in the same order. Each frame an off-screen player's position is
 * projected, clamped to the border and labelled with its rounded distance to the puck. The
 * indicator's child 0 is shown only for the player that player1 currently controls.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialOffScreenIndicator : MonoBehaviour
{
    private const float BORDER_SIZE = 20.0f;
    public static TutorialOffScreenIndicator instance;

    public List <TutorialPlayer> checkPlayerList;
    public List<Image> indicatorList;
    public Transform startRayTrans;
    public Sprite player1Sprite;
    public Sprite player2Sprite;
    public GameObject offScreenObj;

    public TutorialControls player1;
    public Canvas canvas;

    public void AddImage(Sprite p_sprite)
    {
        // New indicators go first among the canvas children, so they render behind the rest; the
        // marker child starts hidden.
        GameObject go = Instantiate(offScreenObj, canvas.transform);
        go.transform.SetAsFirstSibling();
        Image img = go.GetComponent<Image>();
        img.sprite = p_sprite;
        indicatorList.Add(img);
        go.transform.GetChild(0).gameObject.SetActive(false);

    }

    private void Awake()
    {
        instance = this;
    }

    private bool IsVisible(Collider p_col)
    {
        // A missing collider counts as off screen, so that player's indicator shows.
        if (p_col == null)
        {
            return false;
        }

        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        if (GeometryUtility.TestPlanesAABB(planes, p_col.bounds))
        {
            return true;            
        }
        return false;
    }

    private Vector3 CalculateWorldPosition(Camera camera, Vector3 position)
    {
        Vector3 cameraNormal = camera.transform.forward;
        Vector3 targetDirection = position - camera.transform.position;
        float cameraNormDot = Vector3.Dot(cameraNormal, targetDirection.normalized);
        // A point behind the camera would project mirrored. Removing 101% of its forward component
        // puts it just in front. With the camera at the origin facing +z, a target at (3,0,-10)
        // becomes (3,0,0.1).
        if (cameraNormDot <= 0)
        {
            float camDot = Vector3.Dot(cameraNormal, targetDirection);
            Vector3 proj = cameraNormal * camDot * 1.01f;
            position = camera.transform.position + (targetDirection - proj);
        }

        return position;
    }

    /// <summary>
    /// Follows the direction from the screen centre toward screenPos and stops at the nearer
    /// border, inset by edgeBuffer. On 1920x1080 with a buffer of 30, a point straight right stops
    /// 930 px out and returns (1890,540). The out angle is in radians, a quarter turn less than the
    /// direction's angle, so -pi/2 for straight right. A point exactly at the centre returns the
    /// centre.
    /// </summary>
    public static Vector3 ScreenPointEdgeClamp(Vector2 screenPos, float edgeBuffer, out float angleDeg)
    {
        var screenExtents = new Vector2(Screen.width, Screen.height) * 0.5f;
        var centeredPos = screenPos - screenExtents;
        var normalizedScreenPos = centeredPos.normalized;

        var angleRad = Mathf.Atan2(normalizedScreenPos.x, normalizedScreenPos.y);
        var yIntercept = Mathf.Abs((screenExtents.y - edgeBuffer) / Mathf.Cos(angleRad));
        var xIntercept = Mathf.Abs((screenExtents.x - edgeBuffer) / Mathf.Cos(angleRad + Mathf.PI / 2.0f));
        var angleInterceptLength = Mathf.Min(yIntercept, xIntercept);

        angleDeg = Mathf.Atan2(normalizedScreenPos.y, normalizedScreenPos.x) - Mathf.PI / 2.0f;

        return screenExtents + (normalizedScreenPos * angleInterceptLength);
    }

    private void Update()
    {
        for (int i = 0; i < checkPlayerList.Count; i++)
        {
            TutorialPlayer player = checkPlayerList[i];
            if (!IsVisible(player.col))
            {
                indicatorList[i].gameObject.SetActive(true);

                if (player1.currentPlayer == player)
                {
                    indicatorList[i].transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    indicatorList[i].transform.GetChild(0).gameObject.SetActive(false);
                }

                Vector3 screenPoint = Camera.main.WorldToScreenPoint(CalculateWorldPosition(Camera.main, player.body.transform.position));
                float angle = 0.0f;
                Vector3 clampedPos = ScreenPointEdgeClamp(screenPoint, 30.0f, out angle);

                indicatorList[i].rectTransform.position = clampedPos;
                indicatorList[i].rectTransform.rotation = Quaternion.Euler(0, 0, (angle * Mathf.Rad2Deg));
                Text txt = indicatorList[i].GetComponentInChildren<Text>();
                txt.text = string.Empty + (Mathf.RoundToInt(Vector3.Distance(player.body.transform.position, TutorialPuckAI.instance.body.position)));

                float capY = 0.0f;
                // Flips the distance label upside down when the clamped point is less than 10 px
                // from the bottom of the screen.
                if (clampedPos.y < 10.0f)
                {
                    capY = 180.0f;
                }

                txt.rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, capY));
            }
            else
            {
                indicatorList[i].gameObject.SetActive(false);
            }
        }
    }
}
