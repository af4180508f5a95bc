// Stand-in for the Unity engine's UI components, and for the scene manager's namespace that GUIManager imports.
using System.Reflection;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Object target;
        public string methodName;

        public void Press()
        {
            try
            {
                target.GetType().GetMethod(methodName).Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    /// <summary>
    /// In this stub the layout groups only hold settings; unlike Unity's, they never position their
    /// children.
    /// </summary>
    public class HorizontalLayoutGroup : Behaviour
    {
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
