// Stand-in for the Fabric audio middleware: components found by name, events posted to the components that listen for them, and records of both.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    /// <summary>
    /// Only two actions exist here; Fabric's EventAction has more, such as StopSound.
    /// </summary>
    public enum EventAction
    {
        PlaySound,
        SetSwitch
    }

    public class PostedEvent
    {
        public string Name;
        public EventAction Action;
        public object Parameter;
        public GameObject Parent;
    }

    public class Component
    {
        public string name;
        public string EventName;
        public bool Mute;
        public readonly List<Component> Children;
        private bool m_playing;

        public Component(string name, params Component[] children)
        {
            this.name = name;
            Children = new List<Component>(children);
        }

        public float Volume { get; private set; } = 1f;

        public bool IsPlaying()
        {
            return m_playing;
        }

        public void Stop()
        {
            m_playing = false;
            Children.ForEach(c => c.Stop());
        }

        public void SetVolume(float volume)
        {
            Volume = volume;
        }

        internal virtual void Play()
        {
            m_playing = true;
        }
    }

    public class GroupComponent : Component
    {
        public GroupComponent(string name, params Component[] children)
            : base(name, children)
        {
        }
    }

    // Plays only its selected child; selecting another while playing moves the sound over.
    public class SwitchComponent : Component
    {
        public Component _selectedComponent;

        public SwitchComponent(string name, params Component[] children)
            : base(name, children)
        {
        }

        internal override void Play()
        {
            base.Play();
            _selectedComponent?.Play();
        }

        internal void Select(string childName)
        {
            var next = Children.Find(c => c.name == childName);
            if (IsPlaying())
            {
                _selectedComponent?.Stop();
                next?.Play();
            }
            _selectedComponent = next;
        }
    }

    public class FabricManager
    {
        internal static readonly FabricManager s_instance = new FabricManager();
        internal static readonly Dictionary<string, Component> s_components = new Dictionary<string, Component>();

        static FabricManager()
        {
            EngineHost.Clearing += () =>
            {
                s_components.Clear();
                EventManager.Instance.PostedEvents.Clear();
            };
        }

        // Host-facing: makes a component and its children findable by name.
        public static void Register(Component component)
        {
            s_components[component.name] = component;
            component.Children.ForEach(Register);
        }

        public Component GetComponentByName(string name)
        {
            Component c;
            return s_components.TryGetValue(name, out c) ? c : null;
        }
    }

    public static class GetFabricManager
    {
        public static FabricManager Instance()
        {
            return FabricManager.s_instance;
        }
    }

    public class EventManager
    {
        public static readonly EventManager Instance = new EventManager();

        public readonly List<PostedEvent> PostedEvents = new List<PostedEvent>();

        public void PostEvent(string eventName, GameObject parentGameObject)
        {
            PostEvent(eventName, EventAction.PlaySound, null, parentGameObject);
        }

        public void PostEvent(string eventName, EventAction eventAction, GameObject parentGameObject)
        {
            PostEvent(eventName, eventAction, null, parentGameObject);
        }

        public void PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
        {
            PostedEvents.Add(new PostedEvent { Name = eventName, Action = eventAction, Parameter = parameter, Parent = parentGameObject });
            foreach (var c in new List<Component>(FabricManager.s_components.Values))
            {
                if (eventName == null || c.EventName != eventName)
                {
                    continue;
                }
                if (eventAction == EventAction.PlaySound)
                {
                    c.Play();
                }
                else if (c is SwitchComponent s)
                {
                    s.Select(parameter as string);
                }
            }
        }
    }
}
