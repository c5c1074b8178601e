/*
 * Contract for the scene-level dialogue coordinator that interlocutors, instructions and other
 * code use to register, start, stop and observe conversations.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;

namespace ElleLia.VF.Dialogues.Logic {
    public interface IDialoguesSceneManager : ILogicManager<ISceneContainer> {
        BoolDelegate CanPlayerStartDialogue { get; set; }
        IInterlocutorInteractableManager ActiveInterlocutor { get; }
        event Action OnStartDialogue;
        event Action OnEndDialogue;
        void AddInterlocutor(IInterlocutorInteractableManager p_interlocutor);
        void RemoveInterlocutor(IInterlocutorInteractableManager p_interlocutor);
        /// <summary>
        /// An empty p_dialogueEntry starts the conversation at its default entry.
        /// </summary>
        void StartDialogue(string p_dialogueName, string p_dialogueEntry = "");
        void StopDialogue();
        bool IsAnyDialogueActive();
    }
}
