using System;
using System.IO;
using System.Linq;
using ElleLia.Core.Settings;
using ElleLia.VF.Dialogues.Data;
using ElleLia.VF.Dialogues.Logic;
using ElleLia.VF.Dialogues.Presentation;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

/// <summary>Each test plays the player's part on the example's scene.</summary>
public class DialogueTests : IDisposable
{
    private readonly Host _host = new Host(Host.SamplePath);
    private readonly StringWriter _log = new StringWriter();
    private readonly TextWriter _console = Console.Out;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own Host and captures
    /// console output into its own log.
    /// </summary>
    public DialogueTests() => Console.SetOut(_log);

    public void Dispose()
    {
        _host.Scene.Unload();
        // Resets the locale a test may have switched, since the locale setting outlives the scene.
        LocalizationManager.SetLocale("en");
        Console.SetOut(_console);
    }

    private void Do(params string[] p_lines) => Array.ForEach(p_lines, _host.Do);
    private IInterlocutorInteractableManager Anna => _host.Interlocutor("Anna");
    private string Text(string p_name) => _host.Texts[p_name].text;
    /// <summary>
    /// The Settler_Name text's parent is searched including inactive children, so the tooltip is
    /// found before it is shown.
    /// </summary>
    private DialogueUIInfoTooltipController Tooltip => _host.Texts["Settler_Name"].transform.parent.gameObject.GetComponentsInChildren<DialogueUIInfoTooltipController>(true)[0];

    [Fact]
    public void TalkToSomeone()
    {
        Do("look Anna");
        Assert.Equal(("Anna", "E", "Talk"), (Text("Object Name"), Text("Input Text"), Text("Action Text")));
        Do("talk");
        // Anna is on layer 0 while talking and back on layer 8 once the conversation ends.
        Assert.Equal((true, true, true, 0), (Anna.IsInDialogue, Anna.HeldDialogue, Cursor.visible, _host.Npcs["Anna"].layer));
        Assert.Equal("Hello, traveller.", Text("Subtitle"));
    }

    [Fact]
    public void ConversationEnds()
    {
        int ended = 0;
        _host.Dialogues.OnEndDialogue += () => ended++;
        Do("look Anna", "talk", "look Bjorn");
        // While Anna's conversation runs, interacting fails even when Bjorn is in focus.
        Assert.False(_host.Player.Interact());
        Do("choose 4");
        // OnEndDialogue fires exactly once for the conversation.
        Assert.Equal((false, false, 8, 1), (Anna.IsInDialogue, Cursor.visible, _host.Npcs["Anna"].layer, ended));
        Assert.Null(_host.Dialogues.ActiveInterlocutor);
        Assert.Contains("Interaction with Anna finished.", _log.ToString());
    }

    [Fact]
    public void StartConversationByName()
    {
        _host.Dialogues.StartDialogue("Mara_Talk");
        Assert.Equal((true, "Just passing through."), (_host.Dialogues.IsAnyDialogueActive(), Text("Subtitle")));
        _host.Dialogues.StopDialogue();
        Assert.False(_host.Dialogues.IsAnyDialogueActive());
    }

    [Fact]
    public void DialoguePanel()
    {
        Do("look Anna", "talk");
        Assert.Contains("HUD hidden; cursor free; UI input on", _host.Screen());
        Assert.Contains("Dialogue panel: shown, Anna (i)", _host.Screen());
        Do("stop");
        Assert.Contains("HUD shown; cursor locked; UI input off", _host.Screen());
        Assert.Contains("Dialogue panel: hidden", _host.Screen());
    }

    [Fact]
    public void TypewriterSpeedByLanguage()
    {
        Do("locale zh");
        Assert.Contains("locale zh, typewriter 10/s", _host.Screen());
        Do("locale en");
        Assert.Contains("locale en, typewriter 50/s", _host.Screen());
    }

    [Fact]
    public void SettlerInfoTooltip()
    {
        Do("look Anna", "talk", "info");
        Assert.Contains("Content, houseValue Cabin, professionValue Farmer, healthValue -, fuelConsumption 76%, foodConsumption 50%", _host.Screen());
        Do("noinfo");
        Assert.DoesNotContain("Tooltip", _host.Screen());
    }

    [Fact]
    public void ReplyMenu()
    {
        Do("look Anna", "talk");
        // Types: with an icon, without an icon, unknown, none.
        Assert.Contains(@"Replies to Anna:
  Response 1: Any news? RGBA(1, 0.8, 0.2, 1), icon quest-icon, background x 500
  Response 2: Anything to trade? RGBA(0.4, 1, 0.4, 1), icon none, background x 500
  Response 3: Tell me a rumour. RGBA(1, 1, 1, 1), icon none, background x 500
  Response 4: Goodbye. RGBA(1, 1, 1, 1), icon hidden", _host.Screen().Replace("\r", ""));
    }

    [Fact]
    public void ReplyButton()
    {
        Do("look Anna", "talk", "hover 1");
        Assert.Contains("Any news? RGBA(1, 0.8, 0.2, 1), icon quest-icon, hovered, background x 480", _host.Screen());
        Do("leave 1");
        Assert.Contains("icon quest-icon, background x 500", _host.Screen());
        // After a choice the button returns to x 500 with its lines and arrow hidden, even though
        // it was hovered.
        Do("hover 1", "choose 1");
        Assert.Contains("Wwise: Play_UI_Select posted on Main Camera", _log.ToString());
        Assert.Equal("A sea trader came ashore.", Text("Subtitle"));
        var button = _host.Buttons[0];
        Assert.Equal((500f, false, false), (button.Background.localPosition.x, button.Lines.activeSelf, button.SelectionArrow.transform.parent.gameObject.activeSelf));
    }

    [Fact]
    public void SwitchDialogueFromLua()
    {
        Do("look Anna", "talk", "choose 3");
        var reference = _host.Interlocutor("Mara").DialogueReference;
        Assert.Equal(("Mara_Secret", false), (reference.Conversation, reference.IsForced));
    }

    [Fact]
    public void SaveAndLoadLuaFlags()
    {
        Do("look Anna", "talk", "choose 3", "save " + SavePath);
        // Both flags are changed after saving, so load has to restore them: secretDialogue was
        // true when saved and know_SeaTrader false.
        DialogueLua.SetVariable("secretDialogue", false);
        DialogueLua.SetVariable("know_SeaTrader", true);
        Do("load " + SavePath);
        Assert.True(DialogueLua.GetVariable("secretDialogue").asBool);
        // A bool comes back a bool: the text "False" would read as true in Lua.
        Assert.False(DialogueLua.GetVariable("know_SeaTrader").asBool);
    }

    /// <summary>
    /// Both save tests write this one file.
    /// </summary>
    private static string SavePath => Path.Combine(Path.GetTempPath(), "dialogues-test-save.json");

    [Fact]
    public void SaveAndLoadInterlocutor()
    {
        Do("look Anna", "talk", "choose 4", "save " + SavePath);
        // Reset clears HeldDialogue and the reference is replaced by a forced Bjorn_Talk, so the
        // load alone has to bring back the saved state.
        Anna.Reset();
        bool reset = Anna.HeldDialogue;
        Anna.SetDialogueReference(new DialogueReference { Actor = "Anna", Conversation = "Bjorn_Talk", IsForced = true });
        Do("load " + SavePath);
        Assert.Equal((false, true, "Anna_Talk", false), (reset, Anna.HeldDialogue, Anna.DialogueReference.Conversation, Anna.DialogueReference.IsForced));
    }

    [Fact]
    public void QuestStepOnDialogueEntry()
    {
        Assert.Equal("Talk to Anna", _host.Quest.ObjectiveText);
        Do("look Anna", "talk", "choose 2");
        // Reply 2 leaves the objective as it is; only reply 1 on the next talk clears the quest
        // node.
        Assert.Equal("Talk to Anna", _host.Quest.ObjectiveText);
        // Anna is still focused from the earlier look, so no new look is needed.
        Do("talk", "choose 1");
        Assert.Null(_host.Quest.CurrentNode);
    }

    [Fact]
    public void QuestSwitchesConversation()
    {
        // Starting directly at the News entry is enough to switch Bjorn's conversation.
        _host.Dialogues.StartDialogue("Anna_Talk", "News");
        Assert.Equal("Bjorn_Quest", _host.Interlocutor("Bjorn").DialogueReference.Conversation);
    }

    [Fact]
    public void ConditionIsCharacterInDialogue()
    {
        Do("indialogue Anna", "look Anna", "talk", "indialogue Anna", "choose 4", "indialogue Anna");
        // Takes the last word of each matching log line, in the order the checks ran.
        Assert.Equal(new[] { "False", "True", "False" }, _log.ToString().Split('\n').Where(l => l.StartsWith("Is Self In Dialogue (Anna)")).Select(l => l.Trim().Split(' ').Last()));
    }

    [Fact]
    public void InstructionToggleInterlocutor()
    {
        Do("toggle Anna off");
        bool off = Anna.Enabled;
        Do("toggle Anna on");
        Assert.Equal((false, true), (off, Anna.Enabled));
    }

    [Fact]
    public void InstructionWaitUntilDialogueEnd()
    {
        Do("look Anna", "talk", "wait Anna", "hover 1");
        Assert.DoesNotContain("Wait Until Dialogue End (Anna) finished.", _log.ToString());
        Do("choose 4");
        Assert.Contains("Wait Until Dialogue End (Anna) finished.", _log.ToString());
    }

    [Fact]
    public void PropertyGetRotationToInterlocutor()
    {
        Do("face Anna");
        Assert.Contains("Rotation of Anna to the player: Euler(0, 216.87, 0)", _log.ToString());
    }

    [Fact]
    public void Installing()
    {
        // Bjorn is deactivated and reactivated to show he can still hold a dialogue afterwards,
        // while an inactive Anna cannot.
        _host.Npcs["Bjorn"].SetActive(false);
        _host.Npcs["Bjorn"].SetActive(true);
        _host.Npcs["Anna"].SetActive(false);
        Do("look Anna", "talk");
        Assert.False(_host.Dialogues.IsAnyDialogueActive());
        Do("look Bjorn", "talk");
        Assert.Equal((false, true), (Anna.HeldDialogue, _host.Interlocutor("Bjorn").HeldDialogue));
    }

    [Fact]
    public void CanPlayerStartDialogueVetoes()
    {
        _host.Dialogues.CanPlayerStartDialogue += () => true;
        // One handler returning false vetoes the start, even when another returns true.
        _host.Dialogues.CanPlayerStartDialogue += () => false;
        Do("look Anna", "talk");
        Assert.False(_host.Dialogues.IsAnyDialogueActive());
    }

    [Fact]
    public void StartDialogueRefusals()
    {
        _host.Dialogues.StartDialogue("Nobody_Talk");
        _host.Dialogues.StartDialogue("Anna_Talk", "Nothing");
        Assert.False(_host.Dialogues.IsAnyDialogueActive());
        // A second StartDialogue is refused while this one runs, so the subtitle stays on Anna's
        // greeting.
        _host.Dialogues.StartDialogue("Anna_Talk", "Greeting");
        _host.Dialogues.StartDialogue("Mara_Talk");
        Assert.Equal("Hello, traveller.", Text("Subtitle"));
        Assert.Equal(@"ERROR: Cannot find Nobody_Talk conversation in database!
ERROR: Cannot find Nothing entry in Anna_Talk dialogue!
Another conversation is active.", _log.ToString().Trim().Replace("\r", ""));
    }

    [Fact]
    public void InterlocutorSelection()
    {
        Assert.True(Anna.TryCreateInteraction(null, default, out _));
        // A second interaction is refused while the first still holds Anna.
        Assert.False(Anna.TryCreateInteraction(null, default, out _));
        Anna.Enabled = false;
        Assert.False(Anna.CanBeSelected);
        var bjorn = _host.Interlocutor("Bjorn");
        // A reference with an actor but no conversation makes Bjorn unfocusable.
        bjorn.SetDialogueReference(new DialogueReference { Actor = "Bjorn" });
        Do("look Bjorn");
        Assert.Null(_host.Player.Focused);
    }

    [Fact]
    public void TooltipBranches()
    {
        // Bjorn and Mara show no info button, but the tooltip still fills in when it is set up
        // directly.
        Do("look Bjorn", "talk", "stop", "look Mara", "talk");
        Assert.False(_host.Screen().Contains("(i)"));
        Tooltip.SetupTooltip(_host.Interlocutor("Bjorn").SettlerManager);
        Tooltip.Activate();
        Assert.Equal(("Warrior", "Homeless"), (Text("_professionValue"), Text("_houseValue")));
        Tooltip.SetupTooltip(_host.Interlocutor("Mara").SettlerManager);
        Tooltip.Activate();
        Assert.Equal("No profession", Text("_professionValue"));
    }

    [Fact]
    public void SwitchDialogueIgnoresActorsWithoutInterlocutorOrGuid()
    {
        // None of these three calls changes any NPC, so each keeps its own _Talk conversation.
        Lua.Run("switchDialogue('Player', 'Mara_Secret') switchDialogue('Stranger', 'Mara_Secret') switchDialogue('Nobody', 'Mara_Secret')");
        Assert.All(_host.Npcs.Keys, n => Assert.Equal(n + "_Talk", _host.Interlocutor(n).DialogueReference.Conversation));
    }
}
