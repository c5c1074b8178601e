/*
 * Quest node that reports progress each time one specific dialogue entry executes. OnInitialize
 * looks the entry up once and caches it, and OnEnabled and OnDisabled attach and detach the
 * progress handler on that entry's onExecute event, so initialization must come before enabling.
 */
using System.Collections;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Settings;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace ElleLia.VF.Dialogues.Logic {
    public class DialogueQuestNode : QuestNode {
        [SerializeField] private string _conversation;
        [SerializeField] private int _conversationEntryId;
        [SerializeField] private string _actorName;

        /// <summary>
        /// Cached by OnInitialize and null until then; OnEnabled and OnDisabled use it without a
        /// check.
        /// </summary>
        private DialogueEntry _dialogueEntry;
        private static readonly string _key = "dialogue";
        
        protected override void OnInitialize(IObjectContainer p_playerContainer) {
            _dialogueEntry = GetDialogueEntry();
        }

        protected override void OnEnabled(IObjectContainer p_playerContainer) {
            _dialogueEntry.onExecute.AddListener(DialogueEntryExecutedHandler);
        }

        protected override void OnDisabled(IObjectContainer p_playerContainer) {
            _dialogueEntry.onExecute.RemoveListener(DialogueEntryExecutedHandler);
        }

        /// <summary>
        /// The localized text under the Quests table and the dialogue key is a format string whose
        /// {0} placeholder receives the actor name.
        /// </summary>
        public override string GetObjectiveText() {
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key), _actorName);
        }
        
        
        private void DialogueEntryExecutedHandler() {
            PublishOnProcess();
        }
        
        private DialogueEntry GetDialogueEntry() {
            // Looks up the conversation by title in the initial database, then the entry within it
            // by its numeric id.
            return DialogueManager.instance.initialDatabase.GetConversation(_conversation).GetDialogueEntry(_conversationEntryId);
        }


        protected override string SaveRegisterGuid() {
            return null;
        }
        
        private IEnumerable GetConversations() {
            return null;
        }
        
        private IEnumerable GetConversationEntries() {
            return null;
        }

        private IEnumerable GetActors() {
            return null;
        }
    }
}
