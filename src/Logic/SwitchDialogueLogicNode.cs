/*
 * Quest logic node that, when executed, finds an object by its GUID string and gives that object's
 * interlocutor the dialogue reference set on the node.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Identification.Logic;
using ElleLia.Core.Quests.Logic;
using ElleLia.VF.Dialogues.Data;
using UnityEngine;

namespace ElleLia.VF.Dialogues.Logic {
    public class SwitchDialogueLogicNode : LogicNode {
        [SerializeField] private string _guid;
        [SerializeField] private DialogueReference _dialogueReference;
        private IGuidSceneManager _guidSceneManager;

        /// <summary>
        /// OnInitialize must run before OnExecute, which uses the cached GUID manager.
        /// </summary>
        protected override void OnInitialize(IObjectContainer p_playerContainer) {
            _guidSceneManager = p_playerContainer.Scene.GetElement<IGuidSceneManager>();
        }

        protected override void OnExecute(IObjectContainer p_playerContainer) {
            ChangeInterlocutorDialogue();
        }

        /// <summary>
        /// An unresolved GUID, or an object without an interlocutor, leaves everything unchanged.
        /// Otherwise the node's own reference object is passed to the interlocutor.
        /// </summary>
        private void ChangeInterlocutorDialogue() {
            var targetContainer = _guidSceneManager.ResolveGuid(_guid);
            if (targetContainer == null) {
                return;
            }
            var interlocutorManager = targetContainer.GetElement<IInterlocutorInteractableManager>(false);
            if (interlocutorManager == null) {
                return;
            }
            interlocutorManager.SetDialogueReference(_dialogueReference);
        }

    }
}
