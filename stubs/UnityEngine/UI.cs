// Stand-in for the Unity engine's UI, event and scene modules: plain values, no real UI.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The build's scene list: each name with the code that fills the scene.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        // Removes every object, then fills the scene.
        public static void LoadScene(string sceneName)
        {
            foreach (var o in Engine.roots.ToList()) Engine.Remove(o);
            Engine.destroys.Clear();
            Engine.invokes.Clear();
            Engine.loads.Clear();
            Engine.pendingScene = null;
            scenes[sceneName]();
        }
    }
}
