/*
 * Installs an interlocutor manager on its container, seeded with the dialogue reference set in the
 * inspector; the manager instance is not kept here.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Dialogues.Data;
using UnityEngine;

namespace ElleLia.VF.Dialogues.Logic {
    public class InterlocutorInteractableInstaller : ObjectContainerInstaller {
        [SerializeField] private DialogueReference _dialogueReference;


        public override void Install() {
            new InterlocutorInteractableManager(Container, _dialogueReference);
        }
    }
}
