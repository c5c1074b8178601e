// The console host: builds the scene from the module's classes as Unity would load it, then plays the
// player's part, one action a line from standard input, printing what the screen shows after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Settings;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Dialogues.Data;
using ElleLia.VF.Dialogues.Logic;
using ElleLia.VF.Dialogues.Presentation;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Interaction.Presentation;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using GameCreator.Runtime.Common;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using Wrappers = PixelCrushers.DialogueSystem.Wrappers;

public class Host
{
    /// <summary>
    /// Default database path beside the executable, used by Main when no command-line argument is
    /// given.
    /// </summary>
    public static readonly string SamplePath = Path.Combine(AppContext.BaseDirectory, "Sample.json");

    /// <summary>
    /// Activated at the end of the constructor, which runs its Awake; Main calls Unload on it when
    /// input ends.
    /// </summary>
    public readonly SceneContainer Scene;
    public readonly IDialoguesSceneManager Dialogues;
    public readonly IInteractionPlayerManager Player;
    public readonly Quest Quest;
    /// <summary>
    /// Keyed by NPC name, which is also the GameObject name; Do looks NPCs up by the second word of
    /// a command.
    /// </summary>
    public readonly Dictionary<string, GameObject> Npcs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Four reply buttons; commands number them from 1, so "hover 2" means the element at index 1.
    /// </summary>
    public readonly Wrappers.StandardUIResponseButton[] Buttons = new Wrappers.StandardUIResponseButton[4];
    /// <summary>
    /// Every text created through Text, keyed by its name; Screen reads the prompt, name and
    /// interlocutor entries, and lists as tooltip fields every key that starts with an underscore.
    /// </summary>
    public readonly Dictionary<string, TextMeshProUGUI> Texts = new Dictionary<string, TextMeshProUGUI>();

    private readonly StandardDialogueUI _dialogueUI;
    private readonly GameObject _hud, _dialoguePanel, _interactionPanel, _infoIcon;
    private readonly CanvasGroup _tooltip;
    private readonly DialogueUIItemInfoController _info;
    /// <summary>
    /// Wait instructions still running, each paired with the NPC name it was given; Do polls them
    /// after every frame and prints and drops the finished ones.
    /// </summary>
    private readonly List<(string Name, Task Task)> _waits = new List<(string, Task)>();
    /// <summary>
    /// The NPC the player looks at; it stays set across actions, and Do focuses it again after
    /// every frame until another "look" changes or clears it.
    /// </summary>
    private GameObject _lookedAt;
    /// <summary>
    /// Last subtitle text printed, so that a subtitle changed after the conversation ends is
    /// printed once and then left out.
    /// </summary>
    private string _subtitleShown = "";

    /// <summary>
    /// The first argument replaces the sample database path; the screen is printed once before any
    /// input and again after each action, and the loop ends on end of input or on a line that is
    /// "quit" once trimmed.
    /// </summary>
    public static void Main(string[] p_args)
    {
        var host = new Host(p_args.Length > 0 ? p_args[0] : SamplePath);
        Console.WriteLine(host.Screen());
        for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
        {
            host.Do(line);
            Console.WriteLine(host.Screen());
        }
        // Runs Disable and then Dispose on the scene's managers and objects before the process
        // exits.
        host.Scene.Unload();
    }

    /// <summary>
    /// A null parent puts the object at the root; the active flag is set before the component is
    /// added, so panels created with false start hidden.
    /// </summary>
    private static T Add<T>(string p_name, Transform p_parent, bool p_active = true) where T : Component, new()
    {
        var gameObject = new GameObject(p_name, p_parent);
        gameObject.SetActive(p_active);
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Registers the text in Texts under its name; a second text with the same name replaces the
    /// first entry.
    /// </summary>
    private TextMeshProUGUI Text(string p_name, Transform p_parent) => Texts[p_name] = Add<TextMeshProUGUI>(p_name, p_parent);

    public Host(string p_databasePath)
    {
        // The Dialogue System: database, dialogue UI, menu panel and reply buttons.
        var manager = new GameObject("Dialogue Manager");
        // Kept inactive until the database and the dialogue UI are assigned below.
        manager.SetActive(false);
        _dialogueUI = Add<StandardDialogueUI>("Dialogue UI", manager.transform);
        _dialogueUI.subtitleText = Text("Subtitle", _dialogueUI.transform);
        // Screen reads the speed of the first typewriter effect under the dialogue UI, so this
        // must stay that first one.
        _dialogueUI.subtitleText.gameObject.AddComponent<UnityUITypewriterEffect>();
        // Starts inactive; Screen lists replies only while this panel is active.
        var menu = Add<Wrappers.StandardUIMenuPanel>("Menu Panel", _dialogueUI.transform, false);
        menu.interlocutorNameText = Text("Interlocutor", menu.transform);
        // Two entry schemes by type id: "Quest" with an icon and a gold text colour, "Trade" with
        // a green colour and no icon; Screen prints each button's colour and icon, so their effect
        // shows there.
        menu._entriesSchemes = new[]
        {
            new DialogueUIEntrySchemeSO().Set("_typeId", "Quest").Set("_icon", new Sprite { name = "quest-icon" }).Set("_textColor", new Color(1f, 0.8f, 0.2f)),
            new DialogueUIEntrySchemeSO().Set("_typeId", "Trade").Set("_textColor", new Color(0.4f, 1f, 0.4f))
        };
        var responses = new GameObject("Responses", menu.transform);
        for (int i = 0; i < Buttons.Length; i++)
        {
            // Named "Response 1" to "Response 4", matching the numbers that commands use.
            var button = Buttons[i] = Add<Wrappers.StandardUIResponseButton>("Response " + (i + 1), responses.transform);
            button.label = Add<TextMeshProUGUI>("Label", button.transform);
            button.Background = (RectTransform)new GameObject("Background", button.transform).transform;
            // Screen prints the background's x position, so any move of it shows on the screen.
            button.Background.localPosition = new Vector3(500f, 0f, 0f);
            button.Icon = Add<UnityEngine.UI.Image>("Icon", new GameObject("Icon Frame", button.transform).transform);
            button.SelectionArrow = Add<UnityEngine.UI.Image>("Arrow", new GameObject("Arrow Frame", button.transform).transform);
            // The arrow's frame starts hidden.
            button.SelectionArrow.transform.parent.gameObject.SetActive(false);
            button.Lines = new GameObject("Lines", button.transform);
            button._selectSFX = new AK.Wwise.Event { Name = "Play_UI_Select" };
        }
        menu.buttons = Buttons;
        _dialogueUI.menuPanel = menu;
        // The database comes from the path given to the constructor.
        manager.AddComponent<DialogueSystemController>().initialDatabase = DialogueDatabase.Load(p_databasePath);
        manager.GetComponent<DialogueSystemController>().dialogueUI = _dialogueUI;
        manager.SetActive(true);

        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        // The player and the project.
        var player = Add<ObjectContainer>("Player", null).Set("_guid", "d0000000-0000-0000-0000-000000000004");
        player.gameObject.tag = "Player";
        player.transform.position = new Vector3(0f, 2f, 0f);
        Player = new InteractionPlayerManager(player);
        var project = new ProjectContainer { Player = player };
        // One interaction definition whose input is "Interact", the same key that the input map
        // given to the interaction scene manager below binds to "E".
        project.Databases.AddElement(new InteractionsDatabaseSO().Set("_elements", new[]
        {
            new InteractionDefinitionSO().Set("_id", 458764u).Set("_input", "Interact").Set("_interactionText", new LocalizedString("Interactions", "talk"))
        }));

        // The NPCs: a settler with a workplace, a warrior, a visitor.
        var farmer = new SettlerProfessionDefinitionSO().Set("_name", "Farmer");
        var warrior = new SettlerProfessionDefinitionSO().Set("_name", "Warrior");
        var objects = new List<ObjectContainer> { player };
        // Creates an NPC container on the Interaction layer, which Do requires before focusing it,
        // with a dialogue reference to the conversation "<name>_Talk" and settler data; it goes
        // into the scene's object list and into Npcs under its name.
        void Npc(string p_name, string p_guid, Vector3 p_position, SettlerFlags p_flags, string p_house, bool p_warrior, SettlerProfessionDefinitionSO p_profession)
        {
            var npc = Add<ObjectContainer>(p_name, null).Set("_guid", p_guid);
            npc.gameObject.layer = LayerMask.NameToLayer("Interaction");
            npc.transform.position = p_position;
            npc.gameObject.AddComponent<InterlocutorInteractableInstaller>()
                .Set("_dialogueReference", new DialogueReference { Actor = p_name, Conversation = p_name + "_Talk" });
            npc.gameObject.AddComponent<SettlerInstaller>().Set("_name", p_name).Set("_flags", p_flags).Set("_happinessLevel", "Content")
                .Set("_houseBlueprint", p_house).Set("_isWarrior", p_warrior).Set("_workplaceProfession", p_profession)
                .Set("_consumption", new[] { 0.756f, 0.5f, 0.25f, 0f, 1f });
            objects.Add(npc);
            Npcs[p_name] = npc.gameObject;
        }
        // Anna has a house and the farmer profession, so the tooltip has values for both.
        Npc("Anna", "a0000000-0000-0000-0000-000000000001", new Vector3(3f, 0f, 4f), SettlerFlags.None, "Cabin", false, farmer);
        // Bjorn's Guid is the one the quest's switch node names, so his dialogue reference is the
        // one replaced when the quest reaches that node.
        Npc("Bjorn", "b0000000-0000-0000-0000-000000000002", new Vector3(-2f, 0f, 0f), SettlerFlags.None, "", true, null);
        // Mara is flagged as a visitor and has neither house nor profession.
        Npc("Mara", "c0000000-0000-0000-0000-000000000003", new Vector3(0f, 0f, -5f), SettlerFlags.IsVisitor, "", false, null);

        // The panels: HUD, dialogue panel with the settler info tooltip, interaction prompt.
        var hud = Add<PanelReferences>("HUD", null);
        // The HUD starts shown; the dialogue and interaction panels are created hidden.
        hud.Scheme = new HUDPanelControllerSchemeSO();
        _hud = hud.gameObject;
        var dialoguePanel = Add<PanelReferences>("Dialogue Panel", null, false);
        dialoguePanel.Scheme = new DialogueUIControllerSchemeSO();
        var settlerInfo = Add<UiElement>("Settler Info", dialoguePanel.transform);
        dialoguePanel.PanelElements = new[] { Add<UiElement>("Replies", dialoguePanel.transform), settlerInfo };
        Text("Settler_Name", settlerInfo.transform);
        // Screen marks the settler name with "(i)" while this icon's GameObject is active.
        _info = Add<DialogueUIItemInfoController>("Info Icon", settlerInfo.transform);
        _infoIcon = _info.gameObject;
        // The tooltip is linked to the info icon and to its own canvas group; Screen lists the
        // tooltip only while that group's alpha is above zero.
        var tooltip = Add<DialogueUIInfoTooltipController>("Controller", settlerInfo.transform)
            .Set("_infoIconController", _info)
            .Set("_mainCanvasGroup", _tooltip = Add<CanvasGroup>("Tooltip", settlerInfo.transform))
            .Set("_homelessnessLabel", new LocalizedString("Dialogues", "homeless"))
            .Set("_noProfessionLabel", new LocalizedString("Dialogues", "no_profession"));
        // Each field name is both the controller's field and the Texts key; the leading underscore
        // is what makes Screen list it as a tooltip value.
        foreach (string field in new[] { "_happinessValue", "_houseValue", "_professionValue", "_healthValue", "_fuelConsumption", "_foodConsumption", "_waterConsumption", "_medsConsumption", "_clothingConsumption" })
        {
            tooltip.Set(field, Text(field, _tooltip.transform));
        }
        _dialoguePanel = dialoguePanel.gameObject;
        var interactionPanel = Add<PanelReferences>("Interaction Panel", null, false);
        interactionPanel.Scheme = new InteractionPanelSchemeSO().Set("_subcontrollers", new IInteractionSubcontroller[] { new InterlocutorInteractionUISubcontroller() });
        var prompt = Add<UiElement>("Prompt", interactionPanel.transform);
        interactionPanel.PanelElements = new[] { prompt };
        Text("Object Name", prompt.transform);
        Text("Input Text", prompt.transform);
        Text("Action Text", prompt.transform);
        _interactionPanel = interactionPanel.gameObject;

        // The scene container with its installer and scene managers.
        var scene = Add<SceneContainer>("Scene", null, false).Set("_project", project).Set("_objects", objects.ToArray())
            .Set("_installers", new[] { new DialoguesSceneInstaller().Set("_saveRef", new SaveContainerElementRefSO().Set("_id", "dialogues")) });
        // Each of these managers adds itself to the scene in its constructor, so creating it is
        // enough.
        new ElleLia.Core.Identification.Logic.GuidSceneManager(scene);
        new SaveSceneManager(scene);
        new ElleLia.Core.Input.Logic.InputSceneManager(scene);
        new InteractionSceneManager(scene, new Dictionary<string, string> { ["Interact"] = "E" });
        new SettlersSceneManager(scene, new SettlersConfigSO().Set("_warriorProfessionDefinition", warrior));
        new UiSceneManager(scene, hud, dialoguePanel, interactionPanel);
        // This runs Awake: installers, object installs, then Initialize and Enable of everything.
        scene.gameObject.SetActive(true);
        Scene = scene;
        // Looked up only after activation, once the installers have run.
        Dialogues = scene.GetElement<IDialoguesSceneManager>();

        // A quest: talk to Anna until she tells the news, then Bjorn gets his quest conversation.
        Quest = new Quest(
            new DialogueQuestNode().Set("_conversation", "Anna_Talk").Set("_conversationEntryId", 6).Set("_actorName", "Anna"),
            new SwitchDialogueLogicNode().Set("_guid", "b0000000-0000-0000-0000-000000000002")
                .Set("_dialogueReference", new DialogueReference { Actor = "Bjorn", Conversation = "Bjorn_Quest" }));
        // Initializes both nodes and enables the first.
        Quest.Start(player);
    }

    /// <summary>
    /// Throws for a name that is not in Npcs; Do calls it only with an NPC taken from there.
    /// </summary>
    public IInterlocutorInteractableManager Interlocutor(string p_npc) =>
        Npcs[p_npc].GetComponent<ObjectContainer>().GetElement<IInterlocutorInteractableManager>();

    /// <summary>Does one player action, then runs one frame.</summary>
    public void Do(string p_line)
    {
        // Empty entries are removed, so extra spaces between words do not shift the name or number
        // in the second word.
        string[] words = p_line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string name = words.ElementAtOrDefault(1);
        // A missing second word becomes "" because a null key cannot be looked up; npc is null for
        // any unknown name.
        GameObject npc = Npcs.GetValueOrDefault(name ?? "");
        var args = new Args(npc);
        // A button only for a number from 1 to 4 whose button is active, e.g. "choose 3" gives
        // Buttons[2]; otherwise null, and the button cases fall through to the default.
        var button = int.TryParse(name, out int number) && number > 0 && number <= Buttons.Length && Buttons[number - 1].gameObject.activeInHierarchy ? Buttons[number - 1] : null;
        var pointer = new UnityEngine.EventSystems.PointerEventData();
        switch (words.FirstOrDefault())
        {
            // "look" alone clears the target; "look" with an unknown name falls through to the
            // default.
            case "look" when name == null || npc != null: _lookedAt = npc; break;
            case "talk": Console.WriteLine(Player.Interact() ? "You start talking." : "There is no one you can talk to."); break;
            case "hover" when button != null: button.OnPointerEnter(pointer); break;
            case "leave" when button != null: button.OnPointerExit(pointer); break;
            case "choose" when button != null:
                button.OnPointerClick(pointer);
                // The click is sent as a pointer click and then as the button's own click.
                button.OnClick();
                break;
            case "info": _info.OnPointerEnter(pointer); break;
            case "noinfo": _info.OnPointerExit(pointer); break;
            case "locale" when name != null: LocalizationManager.SetLocale(name); break;
            // The third word is optional and becomes "" when absent.
            case "start" when name != null: Dialogues.StartDialogue(name, words.ElementAtOrDefault(2) ?? ""); break;
            case "stop": Dialogues.StopDialogue(); break;
            // Any third word other than "on", or none, gives false.
            case "toggle" when npc != null: new InstructionToggleInterlocutor().Set("_toggle", new PropertyGetBool(words.ElementAtOrDefault(2) == "on")).Schedule(args); break;
            case "indialogue" when npc != null:
                var condition = new ConditionIsCharacterInDialogue();
                Console.WriteLine($"{condition} ({name}): {condition.Check(args)}");
                break;
            // The scheduled task is kept so that later frames can report when it finishes.
            case "wait" when npc != null: _waits.Add((name, new InstructionWaitUntilDialogueEnd().Set("_character", GetGameObjectSelf.Create()).Schedule(args))); break;
            case "face" when npc != null: Console.WriteLine($"Rotation of {name} to the player: {new PropertyGetRotationToPlayer().Set("_character", GetGameObjectSelf.Create()).Get(args)}"); break;
            case "quest": Console.WriteLine("Objective: " + (Quest.ObjectiveText ?? "(quest done)")); break;
            case "save" when name != null: Scene.GetElement<SaveSceneManager>().SaveGame(name); break;
            case "load" when name != null: Scene.GetElement<SaveSceneManager>().LoadGame(name); break;
            // An empty line does nothing and runs no frame, as does an unknown action below.
            case null: return;
            default:
                Console.WriteLine($"Unknown action or name: {p_line}");
                return;
        }
        // The frame runs after the action, so its effects are on the next screen; focus and waits
        // are checked after it in the same call.
        PlayerLoop.RunFrame();
        // The player's sight detects only what is on the Interaction layer.
        Player.Focus(_lookedAt?.layer == LayerMask.NameToLayer("Interaction") ? Interlocutor(_lookedAt.name) : null);
        // Copied to a list first, because removing from _waits while enumerating it would throw.
        foreach (var wait in _waits.Where(w => w.Task.IsCompleted).ToList())
        {
            Console.WriteLine($"Wait Until Dialogue End ({wait.Name}) finished.");
            _waits.Remove(wait);
        }
    }

    /// <summary>What the screen shows.</summary>
    public string Screen()
    {
        var lines = new List<string>();
        // The prompt line appears only while the interaction panel is active.
        if (_interactionPanel.activeSelf)
        {
            lines.Add($"Prompt: {Texts["Object Name"].text} [{Texts["Input Text"].text}] {Texts["Action Text"].text}");
        }
        lines.Add($"HUD {(_hud.activeSelf ? "shown" : "hidden")}; cursor {(Cursor.visible ? "free" : "locked")}; UI input {(Scene.GetElement<ElleLia.Core.Input.Logic.IInputSceneManager>().IsUiInputEnabled ? "on" : "off")}; locale {LocalizationManager.Locale.Identifier.Code}, typewriter {_dialogueUI.gameObject.GetComponentsInChildren<AbstractTypewriterEffect>(true)[0].charactersPerSecond}/s");
        lines.Add(_dialoguePanel.activeSelf ? $"Dialogue panel: shown, {Texts["Settler_Name"].text}{(_infoIcon.activeSelf ? " (i)" : "")}" : "Dialogue panel: hidden");
        // Printed on every screen during a conversation; afterwards only once, and only when the
        // text has changed since it was last printed.
        if (DialogueManager.isConversationActive || _subtitleShown != _dialogueUI.subtitleText.text)
        {
            lines.Add("Subtitle: " + (_subtitleShown = _dialogueUI.subtitleText.text));
        }
        if (_dialogueUI.menuPanel.gameObject.activeSelf)
        {
            lines.Add("Replies to " + Texts["Interlocutor"].text + ":");
            // Only active buttons are listed; a button counts as hovered while its Lines object is
            // active.
            foreach (var button in Buttons.Where(b => b.gameObject.activeSelf))
            {
                bool hovered = button.Lines.activeSelf;
                lines.Add($"  {button.gameObject.name}: {button.label.text} {button.label.color}, icon {(button.Icon.transform.parent.gameObject.activeSelf ? button.Icon.sprite?.name ?? "none" : "hidden")}{(hovered ? ", hovered" : "")}, background x {button.Background.position.x}");
            }
        }
        // Shown only while the dialogue panel is active and the tooltip's canvas group is visible;
        // each field is printed with its underscores trimmed.
        if (_dialoguePanel.activeSelf && _tooltip.alpha > 0f)
        {
            lines.Add("Tooltip: " + string.Join(", ", Texts.Where(t => t.Key.StartsWith("_")).Select(t => $"{t.Key.Trim('_')} {t.Value.text}")));
        }
        return string.Join(Environment.NewLine, lines);
    }
}
