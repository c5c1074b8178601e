/*
 * Lets a visual-scripting condition check a character's object container. The extension reads the
 * container from the GameObject that a property returns, and the condition passes that container
 * and its element of type T to Result, which subclasses write.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace ElleLia.Core.Extensions
{
    public static class PropertyGetGameObjectExtensions
    {
        /// <summary>The object container on the GameObject that the property gives.</summary>
        public static IObjectContainer GetContainer(this PropertyGetGameObject p_property, Args p_args) =>
            p_property.Get(p_args).GetComponent<ObjectContainer>();
    }
}

namespace ElleLia.Core.Characters.Logic
{
    using ElleLia.Core.Extensions;

    /// <summary>A condition on the character's object container and its T element.</summary>
    public abstract class ObjectContainerCondition<T> : Condition where T : class
    {
        /// <summary>
        /// By default the condition checks the GameObject it runs on.
        /// </summary>
        [SerializeField] protected PropertyGetGameObject _character = GetGameObjectSelf.Create();

        protected override bool Run(Args p_args)
        {
            IObjectContainer container = _character.GetContainer(p_args);
            // The element is required, so a missing one logs an error and Result receives null.
            return Result(p_args, container, container.GetElement<T>());
        }

        protected abstract bool Result(Args p_args, IObjectContainer p_container, T p_element);
    }
}
