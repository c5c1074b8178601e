/*
 * Serializable data naming the actor and conversation an interlocutor should start.
 */
using System;

namespace ElleLia.VF.Dialogues.Data {
    [Serializable]
    public class DialogueReference {
        public bool IsForced;
        public string Actor;
        public string Conversation;
    }
}
