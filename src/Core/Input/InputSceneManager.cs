/*
 * Decides whether UI input is on by asking every handler subscribed to an event.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;

namespace ElleLia.Core.Input.Logic
{
    public interface IInputSceneManager
    {
        event BoolDelegate EnableUiInput;
        bool IsUiInputEnabled { get; }
    }

    /// <summary>UI input is on while any member of EnableUiInput says so.</summary>
    public class InputSceneManager : LogicManager<ISceneContainer>, IInputSceneManager
    {
        public event BoolDelegate EnableUiInput;

        /// <summary>
        /// True as soon as one handler says true, which skips the handlers after it; false when
        /// there is no handler.
        /// </summary>
        public bool IsUiInputEnabled => EnableUiInput != null && EnableUiInput.GetInvocationList().Any(m => ((BoolDelegate)m)());

        public InputSceneManager(ISceneContainer p_container) : base(p_container) { }
    }
}
