/*
 * Coordinates Dialogue System conversations for one scene. Interlocutor managers register through
 * AddInterlocutor, and their dialogue requests flow through RequestDialogueHandler into
 * StartDialogue, which starts the conversation in the Dialogue System. The conversationEnded
 * callback then ends the active interlocutor and raises OnEndDialogue, and the player's
 * CanInteract check fails while a conversation runs. InitializeElement hooks the Dialogue System
 * events, the save register and the Lua function switchDialogue, and DisposeElement undoes each of
 * these, so the two must be called as a pair.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.AssemblyDefinitions.Extensions;
using ElleLia.Core.Identification.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Helpers;
using ElleLia.VF.Dialogues.Data;
using ElleLia.VF.Save.Logic;
using PixelCrushers.DialogueSystem;
using ElleLia.VF.Interaction.Logic;


namespace ElleLia.VF.Dialogues.Logic {
    public class DialoguesSceneManager : LogicManager<ISceneContainer>, IDialoguesSceneManager {
        /// <summary>
        /// Optional veto: when it is set and InvokeAllMembers returns false, an interlocutor's
        /// request is dropped; when it is null, every request proceeds.
        /// </summary>
        public BoolDelegate CanPlayerStartDialogue { get; set; }
        public IInterlocutorInteractableManager ActiveInterlocutor => _activeInterlocutor;

        public event Action OnStartDialogue;
        public event Action OnEndDialogue;

        /// <summary>
        /// Interlocutors whose OnDialogueRequest is hooked; the list holds no duplicates, so the
        /// handler is attached at most once per manager.
        /// </summary>
        private readonly List<IInterlocutorInteractableManager> _interlocutors = new List<IInterlocutorInteractableManager>();
        private readonly SaveContainerElementRef _saveRef;
        private IGuidSceneManager _guidSceneManager;
        private ISaveSceneManager _saveSceneManager;
        private IInteractionPlayerManager _playerInteractionManager;
        /// <summary>
        /// Set when an interlocutor's request is accepted and cleared by EndConversationHandler.
        /// </summary>
        private IInterlocutorInteractableManager _activeInterlocutor;

        public DialoguesSceneManager(ISceneContainer p_container, SaveContainerElementRefSO p_saveRef) : base(p_container) {
            _saveRef = (SaveContainerElementRef)p_saveRef;
        }

        public void InitializeElement() {
            _guidSceneManager = Container.GetElement<IGuidSceneManager>();
            _saveSceneManager = Container.GetElement<ISaveSceneManager>();
            _playerInteractionManager = Container.Project.Player.GetElement<IInteractionPlayerManager>();

            DialogueManager.instance.conversationStarted += StartConversationHandler;
            DialogueManager.instance.conversationEnded += EndConversationHandler;
            _playerInteractionManager.CanInteract += CanPlayerInteract;

            _saveSceneManager.SubscribeRegister(_saveRef, Save, Load);
            // The expression only identifies Lua_switchDialogue for GetMethodInfo and is not run,
            // so its string arguments do not matter.
            Lua.RegisterFunction("switchDialogue", this, SymbolExtensions.GetMethodInfo(() => Lua_switchDialogue(string.Empty, string.Empty)));
        }

        public void DisposeElement() {
            if (DialogueManager.instance != null) {
                DialogueManager.instance.conversationStarted -= StartConversationHandler;
                DialogueManager.instance.conversationEnded -= EndConversationHandler;
            }
            _playerInteractionManager.CanInteract -= CanPlayerInteract;

            _saveSceneManager.UnsubscribeRegister(_saveRef, Save, Load);
            Lua.UnregisterFunction("switchDialogue");
        }

        public void AddInterlocutor(IInterlocutorInteractableManager p_interlocutorManager) {
            if (!_interlocutors.Contains(p_interlocutorManager)) {
                _interlocutors.Add(p_interlocutorManager);
                p_interlocutorManager.OnDialogueRequest += RequestDialogueHandler;
            }
        }

        public void RemoveInterlocutor(IInterlocutorInteractableManager p_interlocutorManager) {
            if (_interlocutors.Remove(p_interlocutorManager)) {
                p_interlocutorManager.OnDialogueRequest -= RequestDialogueHandler;
            }
        }

        /// <summary>
        /// Starts a conversation by title from the master database. An unknown title or entry logs
        /// an error and an already active conversation logs a message; in all three cases nothing
        /// starts. With an empty entry the Dialogue System picks the starting point; otherwise the
        /// named entry's id is passed as the start, e.g. StartDialogue("Intro", "Greeting") begins
        /// at that entry.
        /// </summary>
        public void StartDialogue(string p_dialogueName, string p_dialogueEntry = "") {
            Conversation dialogue = DialogueManager.masterDatabase.GetConversation(p_dialogueName);
            if (dialogue != null) {
                if (IsAnyDialogueActive()) {
                    UnityEngine.Debug.Log("Another conversation is active.");
                    return;
                }
                if (string.IsNullOrEmpty(p_dialogueEntry)) {
                    DialogueManager.StartConversation(dialogue.Title);
                } else {
                    DialogueEntry entry = dialogue.GetDialogueEntry(p_dialogueEntry);
                    if (entry == null) {
                        UnityEngine.Debug.LogError("Cannot find " + p_dialogueEntry + " entry in " + p_dialogueName + " dialogue!");
                        return;
                    }
                    DialogueManager.StartConversation(dialogue.Title, null, null, entry.id);
                }
            } else {
                UnityEngine.Debug.LogError("Cannot find " + p_dialogueName + " conversation in database!");
            }
        }

        public void StopDialogue() {
            DialogueManager.StopConversation();
        }

        public bool IsAnyDialogueActive() {
            return DialogueManager.isConversationActive;
        }

        /// <summary>
        /// The active interlocutor is ended and cleared before OnEndDialogue fires, so listeners
        /// already see ActiveInterlocutor as null. Conversations started without an interlocutor
        /// still raise the event.
        /// </summary>
        private void EndConversationHandler(UnityEngine.Transform p_actor) {
            if (_activeInterlocutor != null) {
                _activeInterlocutor.EndDialogue();
                _activeInterlocutor = null;
            }
            OnEndDialogue?.Invoke();
        }

        private void StartConversationHandler(UnityEngine.Transform p_actor) {
            OnStartDialogue?.Invoke();
        }

        private void RequestDialogueHandler(IInterlocutorInteractableManager p_interlocutorManager) {
            if (CanPlayerStartDialogue != null && !CanPlayerStartDialogue.InvokeAllMembers()) {
                return;
            }
            
            // Recorded before the conversation starts so that EndConversationHandler can find it
            // and call its EndDialogue.
            _activeInterlocutor = p_interlocutorManager;
            StartDialogue(p_interlocutorManager.DialogueReference.Conversation);
            p_interlocutorManager.StartDialogue();
        }

        /// <summary>
        /// Attached to the player's CanInteract, so no interaction can begin while any conversation
        /// is active, including a new interlocutor request.
        /// </summary>
        private bool CanPlayerInteract() {
            return !IsAnyDialogueActive();
        }

        /// <summary>
        /// Unknown, non-interlocutor, missing, malformed or empty-Guid targets are ignored. The new
        /// reference is never forced.
        /// </summary>
        private void Lua_switchDialogue(string p_actor, string p_conversation) {
            // The target is found through the Guid field of the actor in the Dialogue System Lua
            // actor table. For example, switchDialogue("Trader", "Trader_Second") resolves
            // Trader's Guid to its scene object and replaces that interlocutor's reference.
            string guidString = DialogueLua.GetActorField(p_actor, "Guid").asString;
            if (!Guid.TryParse(guidString, out Guid guid) || guid == Guid.Empty) {
                return;
            }
            var container = _guidSceneManager.ResolveGuid(guid);
            if (container == null) {
                return;
            }
            
            var interlocutorManager = container.GetElement<IInterlocutorInteractableManager>(false);
            if (interlocutorManager == null) {
                return;
            }
            
            interlocutorManager.SetDialogueReference(new DialogueReference {
                IsForced = false,
                Actor = p_actor,
                Conversation = p_conversation
            });
        }
        
        /// <summary>
        /// Slots 0 and 1 hold two Lua booleans; Load reads the same indices, so the slot order must
        /// stay in step.
        /// </summary>
        private void Save(Core.Save.Logic.ISaveRegisterController p_register) {
            p_register.SetValue(0, DialogueLua.GetVariable("secretDialogue").asBool);
            p_register.SetValue(1, DialogueLua.GetVariable("know_SeaTrader").asBool);
        }
        
        private void Load(Core.Save.Logic.ILoadRegisterController p_register) {
            DialogueLua.SetVariable("secretDialogue", p_register.GetValue(0, true));
            DialogueLua.SetVariable("know_SeaTrader", p_register.GetValue(1, true));
        }
    }
}
