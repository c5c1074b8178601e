// Stand-in for Zenject: bindings of contracts to instances or to single concrete types that are built
// with constructor arguments from WithArguments and from the other bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();

        /// <summary>
        /// Binding a contract again replaces the earlier binding in this stub, whereas Zenject
        /// keeps both.
        /// </summary>
        public Binding Bind<TContract>() => _bindings[typeof(TContract)] = new Binding(this);

        public void BindInstance<TContract>(TContract p_instance) => Bind<TContract>()._instance = p_instance;

        public void ResolveRoots()
        {
            foreach (Binding binding in _bindings.Values.Where(b => b._nonLazy).ToList())
            {
                binding.Resolve();
            }
        }

        internal object Resolve(Type p_contract) => _bindings[p_contract].Resolve();
    }

    public class Binding
    {
        private readonly DiContainer _container;
        private Type _concrete;
        private object[] _arguments = new object[0];
        internal object _instance;
        internal bool _nonLazy;

        internal Binding(DiContainer p_container) => _container = p_container;

        public Binding To<TConcrete>()
        {
            _concrete = typeof(TConcrete);
            return this;
        }

        public Binding AsSingle() => this;

        public Binding WithArguments(params object[] p_arguments)
        {
            _arguments = p_arguments;
            return this;
        }

        public void NonLazy() => _nonLazy = true;

        internal object Resolve()
        {
            if (_instance == null)
            {
                var constructor = _concrete.GetConstructors()[0];
                _instance = constructor.Invoke(constructor.GetParameters()
                    .Select(p => _arguments.FirstOrDefault(p.ParameterType.IsInstanceOfType) ?? _container.Resolve(p.ParameterType))
                    .ToArray());
            }
            return _instance;
        }
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        public DiContainer Container { get; set; }
        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller { }
}
