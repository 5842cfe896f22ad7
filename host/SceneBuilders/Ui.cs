// The start (host/): stand-in doing Unity's part. Small helpers that make named scene objects with their components.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host.SceneBuilders
{
    /// <summary>
    /// What a scene author does in the editor: a named object under a parent, with the components
    /// it needs. Every UI object carries a RectTransform, as under a Unity Canvas.
    /// </summary>
    internal static class Ui
    {
        public static GameObject Root(string name)
        {
            return new GameObject(name, typeof(RectTransform));
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        public static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        public static Text Text(GameObject parent, string name, string text = "")
        {
            Text t = Child<Text>(parent, name);
            t.text = text;
            return t;
        }

        public static Image Image(GameObject parent, string name)
        {
            return Child<Image>(parent, name);
        }

        /// <summary>
        /// A button: an Image, the Button, and a label Text as child 0 when a label is given. The
        /// click goes to the listener as the inspector's On Click list would send it.
        /// </summary>
        public static Button Button(GameObject parent, string name, UnityAction onClick, string label = null)
        {
            GameObject go = Child(parent, name);
            Image image = go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            button.targetGraphic = image;
            if (label != null)
            {
                Text(go, "Text", label);
            }
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        /// <summary>
        /// An input field: an Image, the InputField, a "Placeholder" Text and the "Text" it types
        /// into.
        /// </summary>
        public static InputField Input(GameObject parent, string name, string placeholder = "")
        {
            GameObject go = Child(parent, name);
            Image image = go.AddComponent<Image>();
            InputField field = go.AddComponent<InputField>();
            field.targetGraphic = image;
            field.placeholder = Text(go, "Placeholder", placeholder);
            field.textComponent = Text(go, "Text");
            return field;
        }

        public static InputField Password(GameObject parent, string name, string placeholder = "")
        {
            return Input(parent, name, placeholder);
        }

        /// <summary>
        /// A toggle: an Image background with a "Checkmark" Image and a "Label" Text.
        /// </summary>
        public static Toggle Toggle(GameObject parent, string name, string label, bool isOn = false)
        {
            GameObject go = Child(parent, name);
            Image background = go.AddComponent<Image>();
            Toggle toggle = go.AddComponent<Toggle>();
            toggle.targetGraphic = background;
            Image(go, "Checkmark");
            Text(go, "Label", label);
            toggle.isOn = isOn;
            return toggle;
        }

        public static Slider Slider(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            Slider slider = go.AddComponent<Slider>();
            slider.minValue = 0f;
            slider.maxValue = 1f;
            slider.value = 0f;
            return slider;
        }

        /// <summary>
        /// Sets which selectable Tab moves to from each one, top to bottom, as the editor's
        /// explicit navigation does.
        /// </summary>
        public static void NavigateDown(params Selectable[] order)
        {
            for (int i = 0; i < order.Length; i++)
            {
                Navigation nav = order[i].navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnUp = i > 0 ? order[i - 1] : null;
                nav.selectOnDown = i < order.Length - 1 ? order[i + 1] : null;
                order[i].navigation = nav;
            }
        }

        /// <summary>
        /// A blank asset with a name, the way an imported sprite or clip arrives without art.
        /// </summary>
        public static T Asset<T>(string name) where T : UnityEngine.Object
        {
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return asset;
        }
    }
}
