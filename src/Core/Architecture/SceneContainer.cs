/*
 * Drives one scene's lifecycle across its own managers and its object containers. Scene managers
 * are initialized before any object container and enabled after all of them are initialized, so
 * managers can rely on one another during Enable. An object whose GameObject is inactive is
 * installed and initialized but not enabled here; its own enable event enables it later. Unload
 * reverses the order: objects are disabled before the scene managers, and disposed before them.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>
    /// The scene's managers and objects. On Awake it binds itself in a Zenject container, runs its
    /// installers and builds their NonLazy bindings, installs its objects, then initializes and
    /// enables all; Unload disables, then disposes them.
    /// </summary>
    public class SceneContainer : MonoBehaviour, ISceneContainer
    {
        [SerializeField] private ProjectContainer _project;
        [SerializeField] private ScriptableObjectInstaller[] _installers;
        [SerializeField] private ObjectContainer[] _objects;

        private readonly ElementList _elements = new ElementList();

        public IProjectContainer Project => _project;
        public IReadOnlyList<IObjectContainer> Objects => _objects;

        public T GetElement<T>(bool p_required = true) where T : class => _elements.GetElement<T>(p_required);
        public void AddElement(object p_element) => _elements.AddElement(p_element);

        private void Awake()
        {
            var container = new DiContainer();
            container.BindInstance<ISceneContainer>(this);
            foreach (ScriptableObjectInstaller installer in _installers)
            {
                installer.Container = container;
                installer.InstallBindings();
            }
            // Builds the NonLazy bindings that the installers have just declared.
            container.ResolveRoots();

            foreach (ObjectContainer objectContainer in _objects)
            {
                objectContainer.Install(this);
            }
            _elements.Run(m => m.InitializeElement());
            foreach (ObjectContainer objectContainer in _objects)
            {
                objectContainer.Initialize();
            }
            _elements.Run(m => m.EnableElement());
            // Inactive objects are skipped; they are enabled when their GameObject is activated.
            foreach (ObjectContainer objectContainer in _objects.Where(o => o.gameObject.activeInHierarchy))
            {
                objectContainer.SetEnabled(true);
            }
        }

        public void Unload()
        {
            // Only active objects are disabled, matching those enabled in Awake.
            foreach (ObjectContainer objectContainer in _objects.Where(o => o.gameObject.activeInHierarchy))
            {
                objectContainer.SetEnabled(false);
            }
            _elements.Run(m => m.DisableElement());
            // All objects are disposed, the inactive ones included.
            foreach (ObjectContainer objectContainer in _objects)
            {
                objectContainer.Dispose();
            }
            _elements.Run(m => m.DisposeElement());
        }
    }
}
