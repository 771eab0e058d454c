// Stand-in for Unity's UI Toolkit (UnityEngine.UIElements): only the members the project's scripts
// call. A document's tree is built from its UXML file; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public delegate void EventCallback<in TEventType>(TEventType evt);

    public class ClickEvent
    {
        public VisualElement currentTarget { get; internal set; }
    }

    public class VisualElement
    {
        private readonly List<VisualElement> children = new();
        private readonly List<Delegate> callbacks = new();
        private VisualElement parent;
        public string name { get; set; }
        public bool enabledSelf { get; private set; } = true;

        public void SetEnabled(bool value) => enabledSelf = value;

        public VisualElement Q(string name) => Q<VisualElement>(name);

        public T Q<T>(string name) where T : VisualElement => Query<T>().ToList().Find(e => e.name == name);

        // This element and all below it that are of type T.
        public UQueryBuilder<T> Query<T>() where T : VisualElement => new(this);

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback) => callbacks.Add(callback);

        public void UnregisterCallback<TEventType>(EventCallback<TEventType> callback) => callbacks.Remove(callback);

        // Hands a click to the ClickEvent callbacks, as UI Toolkit does, only when this element and
        // every parent are enabled. Returns whether it was handed on.
        public bool Click()
        {
            for (var element = this; element != null; element = element.parent)
                if (!element.enabledSelf)
                    return false;
            var click = new ClickEvent { currentTarget = this };
            foreach (var callback in callbacks.ToArray())
                (callback as EventCallback<ClickEvent>)?.Invoke(click);
            return true;
        }

        internal void Add(VisualElement child)
        {
            child.parent = this;
            children.Add(child);
        }

        internal void Collect<T>(List<T> found) where T : VisualElement
        {
            if (this is T t) found.Add(t);
            foreach (var child in children) child.Collect(found);
        }
    }

    public class Label : VisualElement { }

    public class Button : VisualElement { }

    public class UQueryBuilder<T> where T : VisualElement
    {
        private readonly VisualElement root;

        internal UQueryBuilder(VisualElement root) => this.root = root;

        public List<T> ToList()
        {
            var found = new List<T>();
            root.Collect(found);
            return found;
        }
    }

    public class PanelSettings : ScriptableObject
    {
        public Vector2Int referenceResolution;
    }

    public class UIDocument : MonoBehaviour
    {
        // In place of Unity's visual tree asset: the UXML file, relative to the program's folder.
        public string sourceAsset;
        public PanelSettings panelSettings;
        private VisualElement root;

        public VisualElement rootVisualElement => root ??= Build(XElement.Load(Path.Combine(AppContext.BaseDirectory, sourceAsset)));

        private static VisualElement Build(XElement xml)
        {
            VisualElement element = xml.Name.LocalName switch { "Label" => new Label(), "Button" => new Button(), _ => new VisualElement() };
            element.name = (string)xml.Attribute("name");
            foreach (var child in xml.Elements())
                element.Add(Build(child));
            return element;
        }
    }
}
