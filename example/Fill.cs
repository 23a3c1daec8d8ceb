using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    /// <summary>
    /// Fills the empty reference fields of a game component with plain objects (children named after
    /// the field), as a scene file would hold them. Game scripts are never made here: the scene
    /// builder places those itself.
    /// </summary>
    public static class Fill
    {
        public static T Refs<T>(T component, params string[] skip) where T : Component
        {
            foreach (var f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (Array.IndexOf(skip, f.Name) >= 0 || f.DeclaringType.Assembly != typeof(GameLevel).Assembly) continue;
                var value = f.GetValue(component);
                if (value is UnityEngine.Object o ? o != null : value != null) continue;
                var made = Make(f.FieldType, f.Name, component.transform);
                if (made != null) f.SetValue(component, made);
            }
            return component;
        }

        static object Make(Type t, string name, Transform parent)
        {
            if (t == typeof(GameObject)) return Scene.Child(parent, name);
            if (t == typeof(Transform)) return Scene.Child(parent, name).transform;
            if (t == typeof(Font)) return new Font(name);
            if (t == typeof(AudioClip)) return new AudioClip { name = name, length = 1f };
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            if (t == typeof(Material)) return new Material();
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.Assembly == typeof(GameLevel).Assembly) return null;
                if (t == typeof(Collider2D)) t = typeof(BoxCollider2D);
                if (t == typeof(Renderer)) t = typeof(SpriteRenderer);
                return Scene.Child(parent, name).AddComponent(t);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                // One plain element, so a panel that waits on its first fade has something to fade.
                var element = t.GetGenericArguments()[0];
                var first = Make(element, name + "0", parent);
                if (first != null) list.Add(first);
                return list;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return Activator.CreateInstance(t);
            return null;
        }
    }
}
