// Stand-in for the Unity engine: scene objects. A GameObject holds its components in a list; Awake
// (on AddComponent) and SendMessage find the method by name, as the engine does. There is no frame
// loop: the caller sends Update. Positions and rotations are world-space; children don't follow
// their parent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class GameObject {
        /// <summary>
        /// Every GameObject made, for the physics casts.
        /// </summary>
        internal static readonly List<GameObject> scene = new();

        private readonly List<Component> components = new();

        public string name;
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        internal bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object") {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public void SetActive(bool value) {
            // Unity also sends OnEnable or OnDisable here; this stub only changes the flag.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            // Awake runs at once even on an inactive object, where Unity waits until the object is
            // active; OnEnable and Start are never sent.
            Invoke(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SendMessage(string methodName) {
            // A message that no component handles is skipped silently, while Unity by default logs
            // an error.
            foreach (var component in components.ToArray()) Invoke(component, methodName);
        }

        private static void Invoke(Component component, string methodName) {
            var method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            method?.Invoke(component, null);
        }
    }

    public class Component {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Collider : Component { }

    public class Transform : Component {
        private readonly List<Transform> children = new();

        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 eulerAngles {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }
}
