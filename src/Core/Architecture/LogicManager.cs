using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>
    /// The lifecycle that containers run: every Initialize, then every Enable; at teardown Disable,
    /// then Dispose. A manager writes only the steps it has.
    /// </summary>
    public interface ILogicManager
    {
        void InitializeElement() { }
        void EnableElement() { }
        void DisableElement() { }
        void DisposeElement() { }
    }

    public interface ILogicManager<T> : ILogicManager
    {
        T Container { get; }
    }

    /// <summary>Adds itself to its container, so creating one is enough to install it.</summary>
    public abstract class LogicManager<T> where T : IContainer
    {
        public T Container { get; }

        protected LogicManager(T p_container)
        {
            Container = p_container;
            p_container.AddElement(this);
        }
    }

    public class ElementList : IContainer
    {
        private readonly List<object> _elements = new List<object>();

        public void AddElement(object p_element) => _elements.Add(p_element);

        public T GetElement<T>(bool p_required = true) where T : class
        {
            T element = _elements.OfType<T>().FirstOrDefault();
            if (element == null && p_required)
            {
                Debug.LogError($"{typeof(T).Name} is missing from the container.");
            }
            return element;
        }

        public void Run(Action<ILogicManager> p_step) => _elements.OfType<ILogicManager>().ToList().ForEach(p_step);
    }

    public class ProjectContainer : IProjectContainer
    {
        public IObjectContainer Player { get; set; }
        public IContainer Databases { get; } = new ElementList();
    }
}
