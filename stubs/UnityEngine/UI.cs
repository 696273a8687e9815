// Stand-in for the Unity engine, written for this project: the UI, pointer events, text and
// scene loading the scripts use.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
        public Sprite sprite;
    }

    /// <summary>
    /// The value is kept between minValue and maxValue.
    /// </summary>
    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1;
        [SerializeField]
        float storedValue;

        public float value
        {
            get => Mathf.Clamp(storedValue, minValue, maxValue);
            set => storedValue = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left, Right, Middle
        }

        public InputButton button;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene is loaded at the end of the current frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
