/*
 * Visual scripting instruction that suspends until the target's interlocutor manager is no longer
 * in dialogue; the target defaults to the player.
 */
using System.Threading.Tasks;
using ElleLia.Core.Extensions;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace ElleLia.VF.Dialogues.Logic {
    [System.Serializable]
    [Version(1, 0, 2)]
    [Title("Wait Until Dialogue End")]
    [Category("EVVOVO/Wait Until Dialogue End")]
    [Image(typeof(IconVector3), ColorTheme.Type.Yellow)]
    public class InstructionWaitUntilDialogueEnd : Instruction {
        [SerializeField] protected PropertyGetGameObject _character = GetGameObjectPlayer.Create();

        public override string Title => "Wait Until Dialogue End";

        protected override async Task Run(Args p_args) {
            var interlocutorManager = _character.GetContainer(p_args).GetElement<IInterlocutorInteractableManager>(false);
            // A target without an interlocutor manager leaves nothing to wait for.
            if (interlocutorManager == null) {
                return;
            }

            // The check runs on each poll, so if no dialogue has started yet it passes
            // immediately.
            await Until(() => {
                return !interlocutorManager.IsInDialogue;
            });
        }
    }
}
