// Stand-in for the Unity engine: UI Toolkit elements as a tree with class lists and an inline style.
// No UXML or USS loading, no layout pass and no rendering: resolvedStyle reads back the inline style.
using System.Collections.Generic;

namespace UnityEngine.UIElements {
    public enum DisplayStyle { Flex, None }

    public enum Overflow { Visible, Hidden }

    public enum Position { Relative, Absolute }

    public class Style {
        public DisplayStyle display;
        public Overflow overflow;
        public Position position;
        public float left;
        public float opacity = 1f;
        public float width;
    }

    public class VisualElement {
        private readonly List<VisualElement> children = new();
        private readonly HashSet<string> classList = new();

        public string name;
        public Style style { get; } = new();
        public Style resolvedStyle => style;
        public int childCount => children.Count;

        public void Add(VisualElement child) {
            children.Add(child);
        }

        public VisualElement ElementAt(int index) => children[index];

        public void AddToClassList(string className) {
            classList.Add(className);
        }

        public void RemoveFromClassList(string className) {
            classList.Remove(className);
        }

        public bool ClassListContains(string className) => classList.Contains(className);

        /// <summary>
        /// The first T, of that name when one is given, in this element and its descendants, depth first.
        /// </summary>
        public T Q<T>(string name = null) where T : VisualElement {
            if (this is T match && (name == null || this.name == name)) return match;
            foreach (var child in children) {
                var found = child.Q<T>(name);
                if (found != null) return found;
            }
            return null;
        }

        public class UxmlFactory : UxmlFactory<VisualElement, UxmlTraits> { }

        public class UxmlTraits : UIElements.UxmlTraits { }
    }

    public class UxmlTraits { }

    public class UxmlFactory<TCreatedType, TTraits> where TCreatedType : VisualElement, new()
        where TTraits : UxmlTraits, new() {
        public TCreatedType Create() => new();
    }

    public class Label : VisualElement {
        public string text;

        public Label(string text = "") {
            this.text = text;
        }
    }
}
