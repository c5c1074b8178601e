/*
 * Makes one scene object a dialogue partner. Player interaction creates at most one
 * InterlocutorIntraction through TryCreateInteraction, and AssignToInteraction then hooks its
 * start, which raises OnDialogueRequest for the scene manager. The scene manager calls
 * StartDialogue and later EndDialogue, which free the cursor, move the object off the Interaction
 * layer and back onto it, and finish the interaction. The dialogue reference and HeldDialogue are
 * saved and restored through four register slots.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.AssemblyDefinitions.Extensions;
using ElleLia.Core.Detection.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Dialogues.Data;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Dialogues.Logic {
    public class InterlocutorInteractableManager : LogicManager<IObjectContainer>, IInterlocutorInteractableManager {
        public InteractionDefinitionSO InteractionDefinition { get; }
        public DialogueReference DialogueReference { get; private set; }
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// Set by StartDialogue and cleared only by Reset, so unlike IsInDialogue it stays true
        /// after the conversation ends, and it is saved.
        /// </summary>
        public bool HeldDialogue { get; private set; }
        public bool IsInDialogue { get; private set; }
        public Transform DetectableTransform => Container.GameObject.transform;
        public string InteractableName => GetInteractableName();
        public bool CanBeSelected => GetCanBeSelected();
        public string SaveRegisterID => "da8660ee-03cf-4dc7-b5f2-992cb901674d";
        public bool CanSaveObject => true;
        public ISettlerAiManager SettlerManager => _settlerAiManager;

        public event Action OnInteractableUpdate;
        public event Action OnDialogueStart;
        public event Action OnDialogueEnd;
        public event Action<IInterlocutorInteractableManager> OnDialogueRequest;

        private ISettlerAiManager _settlerAiManager;
        /// <summary>
        /// Non-null from a successful TryCreateInteraction until EndDialogue; AssignToInteraction
        /// and EndDialogue both dereference it.
        /// </summary>
        private InterlocutorIntraction _interaction;

        public InterlocutorInteractableManager(IObjectContainer p_container, DialogueReference p_dialogueReference) : base(p_container) {
            DialogueReference = p_dialogueReference;
            var interactionsDatabase = p_container.Scene.Project.Databases.GetElement<InteractionsDatabaseSO>();
            InteractionDefinition = interactionsDatabase.GetElementByID(458764u);
        }
        
        public void InitializeElement() {
            _settlerAiManager = Container.GetElement<ISettlerAiManager>(false);
        }
        
        /// <summary>
        /// Registering with the scene manager on enable hooks OnDialogueRequest there, and
        /// disabling unhooks it.
        /// </summary>
        public void EnableElement() {
            Container.Scene.GetElement<IDialoguesSceneManager>().AddInterlocutor(this);
        }

        public void DisableElement() {
            Container.Scene.GetElement<IDialoguesSceneManager>().RemoveInterlocutor(this);
        }

        public void Reset() {
            HeldDialogue = false;
        }

        public void SetDialogueReference(DialogueReference p_dialogueRef) {
            DialogueReference = p_dialogueRef;
        }
        
        public void AssignToInteraction() {
            _interaction.OnStartInteraction += StartInteractionHandler;
        }

        /// <summary>
        /// Only one interaction can exist at a time. While one does, a second instigator gets false
        /// and a null interaction until EndDialogue clears it.
        /// </summary>
        public bool TryCreateInteraction(IInteractionObjectManager p_instigator, RaycastHit p_hitData, out Interaction.Logic.Interaction p_interaction) {
            p_interaction = null;
	            
            if (_interaction != null) {
                return false; // Already occupied
            }
	            
            _interaction = new InterlocutorIntraction(p_instigator, this);
            p_interaction = _interaction;
            return true;
        }
        
        private void StartInteractionHandler() {
            OnDialogueRequest?.Invoke(this);
        }

        private void EnableCursor() {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        
        private void DisableCursor() {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        public void StartDialogue() {
            EnableCursor();
            // Layer 0 takes the object off the Interaction layer during the conversation, and
            // EndDialogue puts it back.
            Container.GameObject.layer = 0;
            HeldDialogue = true;
            IsInDialogue = true;
            OnDialogueStart?.Invoke();
        }

        public void EndDialogue() {
            DisableCursor();
            // Clearing the interaction lets TryCreateInteraction succeed again for the next
            // conversation.
            _interaction.FinishInteraction();
            _interaction = null;
            Container.GameObject.layer = LayerMask.NameToLayer("Interaction");
            IsInDialogue = false;
            OnDialogueEnd?.Invoke();
        }

        private bool GetCanBeSelected() {
            // An empty or missing conversation name keeps the object from being selected even when
            // Enabled is true.
            return Enabled && !string.IsNullOrEmpty(DialogueReference.Conversation);
        }

        private string GetInteractableName() {
            // The actor name is shown before InitializeElement runs, or when the object has no
            // settler manager.
            if (_settlerAiManager != null) {
                return _settlerAiManager.BaseInfo.Name;
            }
            return DialogueReference.Actor;
        }

        /// <summary>
        /// Slot layout: 0 holds the forced flag, 1 the actor, 2 the conversation and 3 the held
        /// flag; Load reads the same indices.
        /// </summary>
        public void Save(Core.Save.Logic.ISaveRegisterController p_register) {
            p_register.SetValue(0, DialogueReference.IsForced);
            p_register.SetValue(1, DialogueReference.Actor);
            p_register.SetValue(2, DialogueReference.Conversation);
            p_register.SetValue(3, HeldDialogue);
        }

        public void Load(ILoadRegisterController p_register) {
            // A reference is created only when none exists. Otherwise the fields are written into
            // the existing object, so any other holder of that instance sees the loaded values.
            DialogueReference ??= new DialogueReference();
            DialogueReference.IsForced = p_register.GetValue<bool>(0, true);
            DialogueReference.Actor = p_register.GetValue<string>(1, true);
            DialogueReference.Conversation = p_register.GetValue<string>(2, true);
            HeldDialogue = p_register.GetValue<bool>(3, true);
        }
    }
}
