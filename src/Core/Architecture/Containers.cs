using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    public interface IContainer
    {
        /// <summary>A required element that is missing is logged as an error; either way null comes back.</summary>
        T GetElement<T>(bool p_required = true) where T : class;
        void AddElement(object p_element);
    }

    public interface IProjectContainer
    {
        IObjectContainer Player { get; }
        IContainer Databases { get; }
    }

    public interface ISceneContainer : IContainer
    {
        IProjectContainer Project { get; }
        IReadOnlyList<IObjectContainer> Objects { get; }
    }

    public interface IObjectContainer : IContainer
    {
        GameObject GameObject { get; }
        ISceneContainer Scene { get; }
        Guid Guid { get; }
    }
}
