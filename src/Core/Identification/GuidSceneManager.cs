/*
 * Resolves a Guid, or its text form, to an object container of the scene by searching the scene's
 * object list.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Identification.Logic
{
    public interface IGuidSceneManager
    {
        IObjectContainer ResolveGuid(Guid p_guid);
        IObjectContainer ResolveGuid(string p_guid);
    }

    /// <summary>Finds the scene's object container with a Guid; null when there is none.</summary>
    public class GuidSceneManager : LogicManager<ISceneContainer>, IGuidSceneManager
    {
        public GuidSceneManager(ISceneContainer p_container) : base(p_container) { }

        /// <summary>
        /// Linear search that returns the first object with that Guid.
        /// </summary>
        public IObjectContainer ResolveGuid(Guid p_guid) => Container.Objects.FirstOrDefault(o => o.Guid == p_guid);

        /// <summary>
        /// Text that does not parse as a Guid gives null without searching.
        /// </summary>
        public IObjectContainer ResolveGuid(string p_guid) => Guid.TryParse(p_guid, out Guid guid) ? ResolveGuid(guid) : null;
    }
}
