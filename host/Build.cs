using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Small helpers that make scene objects in code, as an editor scene or prefab would hold them (no art).
/// </summary>
public static class Build
{
    public static GameObject Obj(string p_name, Transform p_parent = null, bool p_active = true)
    {
        GameObject obj = new GameObject(p_name);
        if (p_parent != null) obj.transform.SetParent(p_parent, false);
        if (!p_active) obj.SetActive(false);
        return obj;
    }

    public static GameObject Obj(string p_name, Transform p_parent, Vector3 p_localPosition, bool p_active = true)
    {
        GameObject obj = Obj(p_name, p_parent, p_active);
        obj.transform.localPosition = p_localPosition;
        return obj;
    }

    /// <summary>
    /// A UI object: a GameObject with a RectTransform.
    /// </summary>
    public static GameObject Ui(string p_name, Transform p_parent = null, bool p_active = true)
    {
        GameObject obj = new GameObject(p_name, typeof(RectTransform));
        if (p_parent != null) obj.transform.SetParent(p_parent, false);
        if (!p_active) obj.SetActive(false);
        return obj;
    }

    public static TextMeshProUGUI Tmp(string p_name, Transform p_parent, string p_text = "", bool p_active = true)
    {
        TextMeshProUGUI text = Ui(p_name, p_parent, p_active).AddComponent<TextMeshProUGUI>();
        text.text = p_text;
        return text;
    }

    public static Text Text(string p_name, Transform p_parent, string p_text = "", bool p_active = true)
    {
        Text text = Ui(p_name, p_parent, p_active).AddComponent<Text>();
        text.text = p_text;
        return text;
    }

    public static Image Image(string p_name, Transform p_parent, bool p_active = true)
    {
        return Ui(p_name, p_parent, p_active).AddComponent<Image>();
    }

    /// <summary>
    /// A menu button: Button and EventTrigger on the object, its label (TMP) as child 0. Extra listeners are
    /// the scene's persistent onClick calls.
    /// </summary>
    public static Button Button(string p_name, Transform p_parent, string p_label, params UnityAction[] p_onClick)
    {
        GameObject obj = Ui(p_name, p_parent);
        obj.AddComponent<Image>();
        Button button = obj.AddComponent<Button>();
        obj.AddComponent<EventTrigger>();
        Tmp(p_name + "Label", obj.transform, p_label);
        foreach (UnityAction action in p_onClick)
        {
            button.onClick.AddListener(action);
        }
        return button;
    }

    public static Canvas Canvas(string p_name, Transform p_parent = null)
    {
        Canvas canvas = Ui(p_name, p_parent).AddComponent<Canvas>();
        return canvas;
    }

    /// <summary>
    /// The scene camera, tagged MainCamera, with the post-processing behaviour and a profile.
    /// </summary>
    public static Camera MainCamera(Vector3 p_position, Vector3 p_euler)
    {
        GameObject obj = Obj("Main Camera");
        obj.tag = "MainCamera";
        obj.transform.position = p_position;
        obj.transform.eulerAngles = p_euler;
        Camera camera = obj.AddComponent<Camera>();
        camera.fieldOfView = 60;
        obj.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile = new UnityEngine.PostProcessing.PostProcessingProfile();
        return camera;
    }

    /// <summary>
    /// The object named "EventSystem" with the game's input module, selecting p_first at start.
    /// </summary>
    public static EventSystem EventSystem(GameObject p_first)
    {
        GameObject obj = Obj("EventSystem");
        EventSystem eventSystem = obj.AddComponent<EventSystem>();
        eventSystem.firstSelectedGameObject = p_first;
        obj.AddComponent<CustomStandAloneInputModule>();
        return eventSystem;
    }
}
