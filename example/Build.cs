// Helpers that build scene objects in code, as a Unity scene file would hold them.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Build
    {
        /// <summary>An object at (x, y), relative to its parent when it has one.</summary>
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true, string tag = null)
        {
            var g = new GameObject(name);
            if (tag != null) g.tag = tag;
            if (parent != null) g.transform.SetParent(parent.transform);
            g.transform.localPosition = new Vector3(x, y, 0);
            g.SetActive(active);
            return g;
        }

        public static GameObject Text(string name, GameObject parent, string text, float x = 0, float y = 0, bool active = true)
        {
            GameObject g = Obj(name, parent, x, y, active);
            g.AddComponent<TextMeshProUGUI>().text = text;
            return g;
        }

        /// <summary>An Image and Button with its label in a child text.</summary>
        public static GameObject Button(string name, GameObject parent, UnityAction onClick, float x = 0, float y = 0, bool active = true, string label = null)
        {
            GameObject g = Obj(name, parent, x, y, active);
            g.AddComponent<Image>().color = Color.black;
            Button button = g.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            Text("Text", g, label ?? name).GetComponent<TextMeshProUGUI>().color = new Color(0.1945087f, 0.3610305f, 0.4433962f);
            return g;
        }

        /// <summary>Sets a serialized field that the Inspector would, private ones included.</summary>
        public static void Set(object target, string field, object value)
            => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        public static Sprite BlankSprite() => new Sprite { texture = new Texture2D(1, 1) };

        public static EventSystem EventSystem()
        {
            GameObject g = Obj("EventSystem");
            g.AddComponent<AudioSource>();
            return g.AddComponent<EventSystem>();
        }

        public static GameObject TransitionScreen()
        {
            GameObject g = Obj("TransitionScreen");
            TransitionLoader loader = g.AddComponent<TransitionLoader>();
            loader.damage = new AudioClip();
            loader.destroy = new AudioClip();
            loader.boost = new AudioClip();
            loader.heal = new AudioClip();
            g.AddComponent<AudioSource>();
            Obj("Fade", g).AddComponent<Animator>();
            return g;
        }

        /// <summary>A background whose Panel the scripts turn.</summary>
        public static void Background() => Obj("Panel", Obj("Background"));
    }
}
