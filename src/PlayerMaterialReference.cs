/*
 * Holds links to the renderers of a player's chest, head, hands and fight hands.
 */
using UnityEngine;

public class PlayerMaterialReference : MonoBehaviour
{
    public Renderer chestRenderer = null;
    public Renderer headRenderer = null;
    public Renderer handLeftRenderer = null;
    public Renderer handRightRenderer = null;
    public Renderer fightHandLeftRenderer = null;
    public Renderer fightHandRightRenderer = null;
}
