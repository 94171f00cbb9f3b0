/*
 * Shows a marker at the screen edge for each registered player whose collider lies outside the
 * main camera's view. The marker points toward the player and is labelled with the rounded
 * distance to the puck. LoadPlayers adds players and images in pairs through the static instance
 * set in Awake, so index i in both lists refers to the same player. Each marker's first child is
 * shown only for a player that is the current player of either controller.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class OffScreenIndicator : MonoBehaviour
{
	const float BORDER_SIZE = 20;
	
	public static OffScreenIndicator instance;

	public List<Player> checkPlayerList;
	public List<Image> indicatorList;
	public Transform startRayTrans;
	public Sprite player1Sprite;
	public Sprite player2Sprite;
	public GameObject offScreenObj;
	public Canvas canvas;
	
	public void AddImage(Sprite p_sprite) {
		// SetAsFirstSibling puts the new marker first in the canvas order, so it draws behind the
		// canvas's other children.
		GameObject obj = Instantiate(offScreenObj, canvas.transform);
		obj.transform.SetAsFirstSibling();
		Image img = obj.GetComponent<Image>();
		img.sprite = p_sprite;
		indicatorList.Add(img);
		
		obj.transform.GetChild(0).gameObject.SetActive(false);
	}
	
	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// Tests the collider's bounds against the main camera's frustum planes. A null collider counts
	/// as off-screen.
	/// </summary>
	private bool IsVisible(Collider p_col) {
        if(p_col == null) {
            return false;
        }

        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        if (GeometryUtility.TestPlanesAABB(planes, p_col.bounds)) {
            return true;
        }
        return false;
    }
	
	/// <summary>
	/// A point behind the camera would come out mirrored from WorldToScreenPoint, so it is moved
	/// onto the camera's side. If its forward distance is -10, removing 1.01 times that component
	/// leaves it 0.1 in front of the camera.
	/// </summary>
	Vector3 CalculateWorldPosition(Camera camera, Vector3 position) {
        Vector3 cam_Forward = camera.transform.forward;
        Vector3 cam_Pos = camera.transform.position;
        Vector3 cam_ToObject = position - cam_Pos;
        
        float cos = Vector3.Dot(cam_Forward, cam_ToObject.normalized);
       	
        if(cos <= 0) {
            float distance = Vector3.Dot(cam_Forward, cam_ToObject);
            Vector3 plane = cam_Forward * distance * 1.01f;
            position = cam_Pos + (cam_ToObject - plane);
        }
        return position;
    }
	
	//EDGECLAMP
    public static Vector3 ScreenPointEdgeClamp(Vector2 screenPos, float edgeBuffer, out float angleDeg)
    {
        // Places the point on a rectangle inset by edgeBuffer, along the ray from the screen
        // centre. On a 1920×1080 screen with buffer 30, a target straight to the right gives width
        // |930 / cos(π)| = 930, height near infinity, and the point (1890, 540). angleDeg is
        // actually in radians, offset so that straight up is 0, which is why Update converts it
        // with Rad2Deg.
        var origin = new Vector2(Screen.width, Screen.height) * 0.5f;    //Center of screen space
        var normal = (screenPos - origin).normalized;                   //Pos relative to origin, normalized to direction

        var angleRad = Mathf.Atan2(normal.x, normal.y);            //y-up      (x>0 y>0 = 0, 180)
                                                                    //z-forward (0, 180, 360 = 0, 180)
        //Multiply by inverse scale
        //This yields the distance from the "center" of the screen(taking into account directionality) to the edge minus the puffer.
        var height = Mathf.Abs((origin.y - edgeBuffer) / Mathf.Cos(angleRad));     //Up/Down

        var width = Mathf.Abs((origin.x - edgeBuffer) / Mathf.Cos(angleRad + Mathf.PI * 0.5f)); // Left/Right

        var dist = Mathf.Min(height, width);

        angleDeg = (float)(Mathf.Atan2(normal.y, normal.x) - (Mathf.PI * 0.5)); //Returns some angle in rad, where Up/Down is the default angle 0.

        return origin + normal * dist; // Get position along vector from center of screen, to the target.
    }
	
	void Update() {
		for(int i = 0; i < checkPlayerList.Count; i++) {
			Player player = checkPlayerList[i];
			
			if(!IsVisible(player.col)) {
				indicatorList[i].gameObject.SetActive(true);
				
				if(GameManager.instance.controller1.currentPlayer == player) {
					indicatorList[i].transform.GetChild(0).gameObject.SetActive(true);
				} else if(GameManager.instance.controller2.currentPlayer == player) {
					indicatorList[i].transform.GetChild(0).gameObject.SetActive(true);
				} else {
					indicatorList[i].transform.GetChild(0).gameObject.SetActive(false);
				}
				
				// The target position goes through CalculateWorldPosition first, so players behind
				// the camera still point the right way.
				Vector3 screenPos = Camera.main.WorldToScreenPoint(CalculateWorldPosition(Camera.main, player.body.transform.position));
					
				float angle = 0;
				// The edge buffer here is 30 pixels.
				Vector3 screenPoint = ScreenPointEdgeClamp(screenPos,  30, out angle);
			
				indicatorList[i].rectTransform.position = screenPoint;
				indicatorList[i].rectTransform.rotation = Quaternion.Euler(0, 0, (angle * Mathf.Rad2Deg));
				
				Text calcText = indicatorList[i].GetComponentInChildren<Text>();
				// The label shows whole world units from the player's body to the puck.
				calcText.text = "" + Mathf.RoundToInt(Vector3.Distance(player.body.transform.position, PuckAI.instance.body.position));

				float rotationZ = 0;
				if(screenPoint.y < 10) {
					rotationZ = 180;
				}
				
				// The label is rotated back to upright (or to 180 near the bottom), so it does not
				// spin with the arrow.
				calcText.rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, rotationZ));
			} else {
				indicatorList[i].gameObject.SetActive(false);
			}
		}
	}
}
