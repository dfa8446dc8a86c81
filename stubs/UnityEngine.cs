// Stand-in for the Unity engine, with only the members that this game calls: a plain scene of objects, a 2D grid raycast and the player's statics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Collider2D> scene = new List<Collider2D>();
        public string name;

        /// <summary>
        /// Unlike Unity, which copies the original with its components and applies the rotation,
        /// this stub makes a bare object with only the name and position, ignores rotation and adds
        /// a Collider2D.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name);
            clone.transform.position = position;
            scene.Add(clone.AddComponent<Collider2D>());
            return clone;
        }

        /// <summary>
        /// Unlike Unity, which destroys the object, this stub only removes its colliders from the
        /// raycast list and detaches it, and it throws for anything but a GameObject.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = (GameObject)obj;
            scene.RemoveAll(collider => collider.gameObject == gameObject);
            gameObject.transform.parent = null;
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName)
        {
            foreach (Component component in components)
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Collider2D : Behaviour
    {
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 position;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    public struct RaycastHit
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public static readonly Camera main = new Camera();

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray { origin = new Vector3(position.x, position.y, 0), direction = new Vector3(0, 0, 1) };
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Unlike Unity, which casts along the direction, this stub ignores direction and distance
        /// and hits the first collider within half a unit of the origin on both axes.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            foreach (Collider2D collider in Object.scene)
            {
                Vector3 position = collider.transform.position;
                if (Math.Abs(origin.x - position.x) <= 0.5f && Math.Abs(origin.y - position.y) <= 0.5f)
                {
                    return new RaycastHit2D { collider = collider };
                }
            }
            return new RaycastHit2D();
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;

        public static bool GetMouseButton(int button)
        {
            return false;
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
