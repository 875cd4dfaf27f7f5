/*
 * Static helpers for Unity objects. They make copies that keep the original name, destroy objects
 * with or without a null check, set a layer down a whole hierarchy, get or add a component, and
 * find the first component in a hierarchy, inactive objects included. No state is shared, so calls
 * can come in any order. Only the Safe variants check for null.
 */
using UnityEngine;

namespace Torravan
{
    public static class GameObjectHelper
    {
        /// <summary>
        /// The copy keeps the original's name (no "(Clone)"), so it can still be found by name.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            T obj = Object.Instantiate(original);
            obj.name = original.name;
            return obj;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T obj = Object.Instantiate(original, position, rotation);
            obj.name = original.name;
            return obj;
        }

        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }

        public static void SafeDestroy(this Object obj)
        {
            // Unity's overloaded equality makes an already destroyed object compare equal to null,
            // so such an object is skipped too.
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }

        public static void SafeDestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                // Destroys at once, not at the end of the frame.
                Object.DestroyImmediate(obj);
            }
        }

        /// <summary>
        /// Destroys the whole GameObject the component sits on.
        /// </summary>
        public static void SafeDestroyComponentObject(Component component)
        {
            if (component != null)
            {
                Object.Destroy(component.gameObject);
            }
        }

        public static void DestroyAllChildren(this Transform parent)
        {
            // Counting down keeps every index valid. Destroy is deferred, so childCount does not
            // drop during the loop.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Sets the layer on the object and on everything below it.
        /// </summary>
        public static void ChangeLayer(GameObject go, int layer)
        {
            go.layer = layer;
            // Enumerating a Transform yields only its direct children; the recursion reaches the
            // deeper levels.
            foreach (Transform child in go.transform)
            {
                ChangeLayer(child.gameObject, layer);
            }
        }

        public static T TryAddComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }

        public static T GetFirstComponentInChildren<T>(GameObject go) where T : Component
        {
            // The search includes go itself and inactive objects; when nothing is found the result
            // is null.
            T[] components = go.GetComponentsInChildren<T>(true);
            return components.Length > 0 ? components[0] : null;
        }
    }
}
