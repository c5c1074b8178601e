/*
 * Interaction subtype for interlocutors that adds nothing to its base;
 * InterlocutorInteractableManager creates one per conversation.
 */
using ElleLia.VF.Interaction.Logic;

namespace ElleLia.VF.Dialogues.Logic {
    public class InterlocutorIntraction : Interaction.Logic.Interaction {
        public InterlocutorIntraction(IInteractionObjectManager p_instigator, IInteractableObjectManager p_interactable) : base(p_instigator, p_interactable) {
        }
    }
}
