/*
 * Declares the contract for an object the player can interact with and that can be saved, which
 * also holds a dialogue reference, reports dialogue state, exposes a settler manager and raises a
 * dialogue request.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Dialogues.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Dialogues.Logic
{
    public interface IInterlocutorInteractableManager : IInteractableObjectManager, ISavableObjectManager
    {
        bool Enabled { get; set; }
        DialogueReference DialogueReference { get; }
        bool HeldDialogue { get; }
        bool IsInDialogue { get; }
        ISettlerAiManager SettlerManager { get; }
        
        /// <summary>
        /// Handlers receive the manager that raised the request.
        /// </summary>
        event Action<IInterlocutorInteractableManager> OnDialogueRequest;

        void Reset();
        void SetDialogueReference(DialogueReference p_dialogueRef);
        void StartDialogue();
        void EndDialogue();
    }
}
