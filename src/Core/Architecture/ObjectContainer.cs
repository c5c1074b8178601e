/*
 * Holds the managers of one scene object and runs their lifecycle steps. Install gives each
 * installer component on the GameObject this container and runs it, and Initialize then runs
 * InitializeElement on every manager. Until Initialize has run, the GameObject's own enable and
 * disable events are ignored, so the scene container decides when the first enable happens; after
 * that they forward to EnableElement and DisableElement.
 */
using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>
    /// The managers of one scene object. Once the scene has initialized it, they are enabled and
    /// disabled with its GameObject.
    /// </summary>
    public class ObjectContainer : MonoBehaviour, IObjectContainer
    {
        [SerializeField] private string _guid;

        private readonly ElementList _elements = new ElementList();
        /// <summary>
        /// Set by Initialize; while false, SetEnabled does nothing.
        /// </summary>
        private bool _initialized;

        public GameObject GameObject => gameObject;
        public ISceneContainer Scene { get; private set; }
        /// <summary>
        /// A string that does not parse gives Guid.Empty.
        /// </summary>
        public Guid Guid => Guid.TryParse(_guid, out Guid guid) ? guid : Guid.Empty;

        public T GetElement<T>(bool p_required = true) where T : class => _elements.GetElement<T>(p_required);
        public void AddElement(object p_element) => _elements.AddElement(p_element);

        internal void Install(ISceneContainer p_scene)
        {
            Scene = p_scene;
            foreach (ObjectContainerInstaller installer in gameObject.GetComponents<ObjectContainerInstaller>())
            {
                installer.Container = this;
                installer.Install();
            }
        }

        internal void Initialize()
        {
            _elements.Run(m => m.InitializeElement());
            _initialized = true;
        }

        internal void Dispose() => _elements.Run(m => m.DisposeElement());

        private void OnEnable() => SetEnabled(true);
        private void OnDisable() => SetEnabled(false);

        internal void SetEnabled(bool p_enabled)
        {
            if (_initialized)
            {
                _elements.Run(p_enabled ? m => m.EnableElement() : m => m.DisableElement());
            }
        }
    }
}
