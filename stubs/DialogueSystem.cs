// Stand-in for the Dialogue System for Unity (PixelCrushers.DialogueSystem): a database read from JSON,
// conversations that run entry by entry, Lua through MoonSharp, and the dialogue UI's menu panel.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using MoonSharp.Interpreter;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace PixelCrushers.DialogueSystem
{
    public class Field
    {
        public string title;
        public string value;

        internal static string Lookup(List<Field> p_fields, string p_title) => p_fields.FirstOrDefault(f => f.title == p_title)?.value;
    }

    public class Link
    {
        public int destinationDialogueID;
    }

    public class Actor
    {
        public int id;
        public string Name;
        public bool IsPlayer;
        public List<Field> fields = new List<Field>();
    }

    /// <summary>Title, "Dialogue Text", "Script" and "Type" are fields, as in the database asset.</summary>
    public class DialogueEntry
    {
        public int id;
        public int ActorID;
        public int ConversantID;
        public List<Field> fields = new List<Field>();
        public List<Link> outgoingLinks = new List<Link>();
        [JsonIgnore] public UnityEvent onExecute = new UnityEvent();
    }

    public class Conversation
    {
        public string Title;
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

        public DialogueEntry GetDialogueEntry(int p_id) => dialogueEntries.FirstOrDefault(e => e.id == p_id);
        public DialogueEntry GetDialogueEntry(string p_title) => dialogueEntries.FirstOrDefault(e => Field.Lookup(e.fields, "Title") == p_title);
    }

    /// <summary>The stand-in's form of the database asset is a JSON file.</summary>
    public class DialogueDatabase
    {
        public List<Actor> actors = new List<Actor>();
        public List<Field> variables = new List<Field>();
        public List<Conversation> conversations = new List<Conversation>();

        public Conversation GetConversation(string p_title) => conversations.FirstOrDefault(c => c.Title == p_title);
        public Actor GetActor(int p_id) => actors.FirstOrDefault(a => a.id == p_id);

        public static DialogueDatabase Load(string p_path) =>
            JsonSerializer.Deserialize<DialogueDatabase>(File.ReadAllText(p_path), new JsonSerializerOptions { IncludeFields = true });
    }

    public class Subtitle
    {
        public DialogueEntry dialogueEntry;
    }

    public class Response
    {
        public DialogueEntry destinationEntry;
        /// <summary>
        /// A plain string here. In the real Response, formattedText is a FormattedText object that
        /// holds the text.
        /// </summary>
        public string formattedText;
    }

    public static class SymbolExtensions
    {
        public static MethodInfo GetMethodInfo(Expression<Action> p_call) => ((MethodCallExpression)p_call.Body).Method;
    }

    public static class Lua
    {
        internal static readonly Script _script;

        /// <summary>MoonSharp takes the UnityEngine stand-in for Unity and prints that it found no Unity assets.</summary>
        static Lua()
        {
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Null);
            _script = new Script();
            Console.SetOut(console);
        }

        /// <summary>
        /// Only asBool and asString exist here; the real Lua.Result also offers asInt and asFloat.
        /// </summary>
        public struct Result
        {
            private readonly DynValue _value;
            internal Result(DynValue p_value) => _value = p_value;
            public bool asBool => _value.CastToBool();
            public string asString => _value.CastToString();
        }

        public static void RegisterFunction(string p_name, object p_target, MethodInfo p_method)
        {
            ParameterInfo[] parameters = p_method.GetParameters();
            _script.Globals[p_name] = DynValue.NewCallback((c, a) => DynValue.FromObject(_script, p_method.Invoke(p_target,
                parameters.Select((p, i) => Convert.ChangeType(a[i].ToObject(), p.ParameterType, CultureInfo.InvariantCulture)).ToArray())));
        }

        public static void UnregisterFunction(string p_name) => _script.Globals.Remove(p_name);

        public static void Run(string p_code) => _script.DoString(p_code);
    }

    /// <summary>Variables and actor fields live in the Lua tables Variable and Actor.</summary>
    public static class DialogueLua
    {
        public static Lua.Result GetVariable(string p_variable) => new Lua.Result(Table("Variable").Get(p_variable));
        public static void SetVariable(string p_variable, object p_value) => Table("Variable")[p_variable] = p_value;
        public static Lua.Result GetActorField(string p_actor, string p_field) => new Lua.Result(Table("Actor").Get(p_actor).Table?.Get(p_field) ?? DynValue.Nil);

        private static Table Table(string p_name) => Lua._script.Globals.Get(p_name).Table;

        internal static void Load(DialogueDatabase p_database)
        {
            Lua._script.Globals["Variable"] = Fields(p_database.variables);
            var actors = new Table(Lua._script);
            foreach (Actor actor in p_database.actors)
            {
                actors[actor.Name] = Fields(actor.fields);
            }
            Lua._script.Globals["Actor"] = actors;
        }

        private static Table Fields(List<Field> p_fields)
        {
            var table = new Table(Lua._script);
            foreach (Field field in p_fields)
            {
                table[field.title] = bool.TryParse(field.value, out bool flag) ? flag
                    : double.TryParse(field.value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : field.value;
            }
            return table;
        }
    }

    public static class DialogueManager
    {
        public static DialogueSystemController instance { get; internal set; }
        public static DialogueDatabase masterDatabase => instance.masterDatabase;
        public static bool isConversationActive => instance.isConversationActive;

        public static void StartConversation(string p_title) => instance.StartConversation(p_title, null, null, -1);
        public static void StartConversation(string p_title, Transform p_actor, Transform p_conversant, int p_entryID) =>
            instance.StartConversation(p_title, p_actor, p_conversant, p_entryID);
        public static void StopConversation() => instance.StopConversation();
    }

    /// <summary>
    /// Runs one conversation at a time: an entry that is reached runs its Script and onExecute; an NPC
    /// line is shown for one frame, then goes on; links to the player's entries become the reply menu;
    /// an entry with no links ends the conversation.
    /// </summary>
    public class DialogueSystemController : MonoBehaviour
    {
        public DialogueDatabase initialDatabase;
        public StandardDialogueUI dialogueUI;

        private Conversation _conversation;
        private Transform _actor;
        private Subtitle _subtitle;
        private DialogueEntry _shownLine;

        /// <summary>
        /// Returns the initial database itself. The real masterDatabase is a separate database into
        /// which the initial database and any added ones are merged.
        /// </summary>
        public DialogueDatabase masterDatabase => initialDatabase;
        public bool isConversationActive => _conversation != null;
        public event Action<Transform> conversationStarted;
        public event Action<Transform> conversationEnded;

        private void Awake()
        {
            DialogueManager.instance = this;
            DialogueLua.Load(initialDatabase);
            // The real Dialogue System keeps a subtitle up for its configured duration or until
            // continue is pressed, not for a single update.
            PlayerLoop.Update += () => GoOn(_shownLine);
        }

        public void StartConversation(string p_title, Transform p_actor, Transform p_conversant, int p_entryID)
        {
            // A title not in the database throws at the entry lookup after conversationStarted has
            // fired. The real DialogueManager logs a warning and starts nothing.
            _conversation = masterDatabase.GetConversation(p_title);
            _actor = p_actor;
            conversationStarted?.Invoke(p_actor);
            Enter(p_entryID < 0 ? _conversation.dialogueEntries[0] : _conversation.GetDialogueEntry(p_entryID));
        }

        public void StopConversation()
        {
            if (_conversation == null)
            {
                return;
            }
            _conversation = null;
            _shownLine = null;
            dialogueUI.menuPanel.gameObject.SetActive(false);
            conversationEnded?.Invoke(_actor);
        }

        internal void Choose(Response p_response)
        {
            dialogueUI.menuPanel.gameObject.SetActive(false);
            Enter(p_response.destinationEntry);
        }

        private bool IsPlayer(DialogueEntry p_entry) => masterDatabase.GetActor(p_entry.ActorID)?.IsPlayer == true;

        private void Enter(DialogueEntry p_entry)
        {
            string script = Field.Lookup(p_entry.fields, "Script");
            if (!string.IsNullOrEmpty(script))
            {
                Lua.Run(script);
            }
            p_entry.onExecute.Invoke();
            string text = Field.Lookup(p_entry.fields, "Dialogue Text");
            if (string.IsNullOrEmpty(text) || IsPlayer(p_entry))
            {
                GoOn(p_entry);
                return;
            }
            _subtitle = new Subtitle { dialogueEntry = p_entry };
            dialogueUI.subtitleText.text = text;
            _shownLine = p_entry;
        }

        private void GoOn(DialogueEntry p_entry)
        {
            if (p_entry == null || _conversation == null)
            {
                return;
            }
            _shownLine = null;
            List<DialogueEntry> next = p_entry.outgoingLinks.Select(l => _conversation.GetDialogueEntry(l.destinationDialogueID)).ToList();
            if (next.Count == 0)
            {
                StopConversation();
            }
            else if (next.All(IsPlayer))
            {
                dialogueUI.menuPanel.ShowResponses(_subtitle, next.Select(e => new Response
                {
                    destinationEntry = e, formattedText = Field.Lookup(e.fields, "Dialogue Text")
                }).ToArray(), _actor);
            }
            else
            {
                Enter(next.First(e => !IsPlayer(e)));
            }
        }
    }

    /// <summary>The dialogue UI: the subtitle text (with its typewriter) and the reply menu panel.</summary>
    public class StandardDialogueUI : MonoBehaviour
    {
        public TextMeshProUGUI subtitleText;
        public StandardUIMenuPanel menuPanel;
    }

    public class StandardUIMenuPanel : MonoBehaviour
    {
        public StandardUIResponseButton[] buttons;

        /// <summary>Shows one button a reply and hides the rest.</summary>
        public virtual void ShowResponses(Subtitle subtitle, Response[] responses, Transform target)
        {
            gameObject.SetActive(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].gameObject.SetActive(i < responses.Length);
                if (i < responses.Length)
                {
                    buttons[i].response = responses[i];
                    buttons[i].label.text = responses[i].formattedText;
                }
            }
        }
    }

    public class StandardUIResponseButton : MonoBehaviour
    {
        public TextMeshProUGUI label;
        public Response response;

        public virtual void Awake() { }

        /// <summary>The button's click: the conversation goes on with this reply.</summary>
        public void OnClick() => DialogueManager.instance.Choose(response);
    }

    public abstract class AbstractTypewriterEffect : MonoBehaviour
    {
        public float charactersPerSecond = 50f;
    }

    public class UnityUITypewriterEffect : AbstractTypewriterEffect { }

    /// <summary>
    /// These components have empty bodies here, unlike the real ones, which carry UI behaviour.
    /// </summary>
    public class StandardUIInputField : MonoBehaviour { }
    public class StandardUIColorText : MonoBehaviour { }
    public class StandardUIIgnorePauseCodes : MonoBehaviour { }
    public class StandardUIButtonTemplate : MonoBehaviour { }
    public class StandardUIFoldoutTemplate : MonoBehaviour { }
    public class StandardUITextTemplate : MonoBehaviour { }
    public class StandardUIToggleTemplate : MonoBehaviour { }
    public class StandardUIQuestLogWindow : MonoBehaviour { }
    public class StandardUIQuestTitleButtonTemplate : MonoBehaviour { }
    public class StandardUIQuestTracker : MonoBehaviour { }
    public class StandardUIQuestTrackTemplate : MonoBehaviour { }
    public class SelectorUseStandardUIElements : MonoBehaviour { }
    public class StandardUISelectorElements : MonoBehaviour { }
    public class StandardUsableUI : MonoBehaviour { }
}
