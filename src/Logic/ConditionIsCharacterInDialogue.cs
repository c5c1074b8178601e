/*
 * Visual scripting condition that is true while the interlocutor manager given to Result reports
 * an active dialogue. It reads only the IsInDialogue flag, which the manager sets in StartDialogue
 * and clears in EndDialogue.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Characters.Logic;
using ElleLia.Core.Extensions;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using UnityEngine;
using Guid = System.Guid;

namespace ElleLia.VF.Dialogues.Logic {
    [System.Serializable]
    [Version(1, 0, 2)]
    [Title("Is Character In Dialogue")]
    [Category("EVVOVO/Is Character In Dialogue")]
    [Image(typeof(IconVector3), ColorTheme.Type.Yellow)]
    public class ConditionIsCharacterInDialogue : ObjectContainerCondition<IInterlocutorInteractableManager> {
        protected override string Summary => $"Is {_character} In Dialogue";

        protected override bool Result(Args p_args, IObjectContainer p_container, IInterlocutorInteractableManager p_manager) {
            return p_manager.IsInDialogue;
        }
    }
}
