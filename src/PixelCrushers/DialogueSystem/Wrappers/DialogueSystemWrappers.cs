/*
 * Subclasses Pixel Crushers Dialogue System standard UI components so they appear under this
 * project's Add Component menu entries. Most add no members, and their behaviour is entirely their
 * base's. The menu panel extends response display: after the base builds the response buttons, it
 * shows the interlocutor's name and styles each button from scheme assets matched by the entry's
 * "Type" field. The response button adds a hover slide with selection visuals and a Wwise sound on
 * click, and it resets its position and visuals when disabled.
 */
using DialogueUIEntrySchemeSO = ElleLia.VF.Dialogues.Presentation.DialogueUIEntrySchemeSO;
using TMPro;
using DG.Tweening;
using AK.Wwise;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PixelCrushers.DialogueSystem.Wrappers
{
    /// <summary>
    /// Like the other empty classes below, this adds no members, so all of its behaviour comes from
    /// the base class.
    /// </summary>
    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Dialogue/Standard UI Input Field")]
    public class StandardUIInputField : PixelCrushers.DialogueSystem.StandardUIInputField
    {

    }

    [HelpURL("http://www.pixelcrushers.com/dialogue_system/manual2x/html/standard_u_i_menu_panel.html")]
    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Dialogue/Standard UI Menu Panel")]
    public class StandardUIMenuPanel : PixelCrushers.DialogueSystem.StandardUIMenuPanel
    {
        /// <summary>
        /// Filled with the name of the conversant actor of the first response's destination entry.
        /// </summary>
        public TextMeshProUGUI interlocutorNameText;

        /// <summary>
        /// Searched in order by TypeId, so if two schemes share an id, the earlier one wins.
        /// </summary>
        public DialogueUIEntrySchemeSO[] _entriesSchemes;

        /// <summary>
        /// The base builds and shows the buttons first; this override then restyles them, indexing
        /// buttons in step with responses.
        /// </summary>
        public override void ShowResponses(Subtitle subtitle, Response[] responses, Transform target)
        {
            base.ShowResponses(subtitle, responses, target);

            // With no responses, only the base display runs: the name, styling and layout rebuild
            // are all skipped.
            if (responses.Length == 0) return;

            // Only the first response is consulted for the speaker, so every button is treated as
            // addressed to that actor.
            int actorId = responses[0].destinationEntry.ConversantID;

            Actor interlocutor = DialogueManager.instance.masterDatabase.GetActor(actorId);
            interlocutorNameText.text = interlocutor.Name;

            for (int i = 0; i < responses.Length; i++)
            {
                Response response = responses[i];
                // Cast to this file's button subclass to reach its Icon image.
                StandardUIResponseButton dialogueButton = buttons[i] as StandardUIResponseButton;

                // An entry without a "Type" field gets its icon container hidden and keeps its
                // label color.
                Field typeField = GetDialogueEntryField(response.destinationEntry ,"Type");
                if (typeField == null)
                {
                    dialogueButton.Icon.transform.parent.gameObject.SetActive(false);
                    continue;
                }

                // With no matching scheme, the button is left untouched: the icon container keeps
                // whatever active state it last had, and the label color is unchanged.
                DialogueUIEntrySchemeSO dialogueEntryScheme = GetDialogueEntryScheme(typeField.value);

                if (dialogueEntryScheme == null)
                    continue;

                // A scheme without an icon still recolors the label but leaves the icon
                // container's visibility as it was.
                if (dialogueEntryScheme.Icon != null)
                {
                    dialogueButton.Icon.sprite = dialogueEntryScheme.Icon;
                    dialogueButton.Icon.transform.parent.gameObject.SetActive(true);
                }

                dialogueButton.label.color = dialogueEntryScheme.TextColor;
            }

            // Each child of the panel's last child is rebuilt immediately so that its size
            // reflects the icon toggles. The panel itself is only marked, so its own rebuild waits
            // for the next layout pass. This relies on the button container being the last child
            // in the hierarchy.
            foreach (Transform child in transform.GetChild(transform.childCount - 1))
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(child as RectTransform);
            }

            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }

        /// <summary>
        /// Linear search using ordinal, case-sensitive string equality; returns null when no scheme
        /// matches.
        /// </summary>
        private DialogueUIEntrySchemeSO GetDialogueEntryScheme(string p_typeName)
        {
            foreach (DialogueUIEntrySchemeSO scheme in _entriesSchemes)
            {
                if (scheme.TypeId == p_typeName)
                {
                    return scheme;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Returns the first field whose title matches exactly, or null, which ShowResponses treats
        /// as an untyped entry.
        /// </summary>
        private Field GetDialogueEntryField(DialogueEntry p_entry, string p_fieldName)
        {
            foreach (Field field in p_entry.fields)
            {
                if (field.title == p_fieldName)
                {
                    return field;
                }
            }
            return null;
        }
    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Dialogue/Standard UI Response Button")]
    public class StandardUIResponseButton : PixelCrushers.DialogueSystem.StandardUIResponseButton, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Optional click sound; it is posted on the camera object captured in OnEnable.
        /// </summary>
        public AK.Wwise.Event _selectSFX;

        public RectTransform Background;
        public Image Icon;
        public Image SelectionArrow;
        public GameObject Lines;

        /// <summary>
        /// Local x of the background at Awake, treated as its resting position and restored in
        /// OnDisable.
        /// </summary>
        private float _defaultX;
        /// <summary>
        /// World x captured on pointer enter before the slide; pointer exit tweens back to it.
        /// </summary>
        private float _cacheX;

        /// <summary>
        /// Re-read from Camera.main on every enable, so a camera change between enables is picked
        /// up.
        /// </summary>
        private Camera _currentCamera;

        public override void Awake()
        {
            base.Awake();

            // Captured once, after the base Awake, before any hover has moved the background.
            _defaultX = Background.localPosition.x;
        }

        private void OnEnable()
        {
            // Each enable starts with the hover lines hidden.
            Lines.SetActive(false);

            _currentCamera = Camera.main;
        }

        /// <summary>
        /// Snaps straight back to the local resting x and hides the hover visuals, so a button
        /// disabled mid-hover is clean when it next appears.
        /// </summary>
        private void OnDisable()
        {
            Vector3 newPos = Background.localPosition;
            newPos.x = _defaultX;

            SelectionArrow.transform.parent.gameObject.SetActive(false);
            Lines.SetActive(false);

            Background.localPosition = newPos;
        }

        /// <summary>
        /// World-space x is cached so exit can tween back; a running slide is completed first so
        /// the cached x is the resting one.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            Background.DOComplete();
            _cacheX = Background.position.x;
            // Slides 20 world units left: for example, a resting x of 300 tweens to 280 over 0.1
            // s, and exit tweens back to 300.
            float newX = Background.position.x - 20f;
            SelectionArrow.transform.parent.gameObject.SetActive(true);
            Lines.SetActive(true);
            // The arrow's container was just activated, so it is rebuilt now to get its size in
            // the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(SelectionArrow.transform.parent as RectTransform);


            Background.DOMoveX(newX, 0.1f);
        }

        /// <summary>
        /// Hides the hover visuals and tweens back to the world x cached on enter; unlike enter, it
        /// does not complete a running tween first.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            SelectionArrow.transform.parent.gameObject.SetActive(false);
            Lines.SetActive(false);

            Background.DOMoveX(_cacheX, 0.1f);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Posted on the camera captured at enable time rather than on the button.
            _selectSFX?.Post(_currentCamera.gameObject);
        }
    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/UI Effects/Standard UI Color Text")]
    public class StandardUIColorText : PixelCrushers.DialogueSystem.StandardUIColorText
    {

    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/UI Effects/Standard UI Ignore Pause Codes")]
    public class StandardUIIgnorePauseCodes : PixelCrushers.DialogueSystem.StandardUIIgnorePauseCodes
    {

    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Button Template")]
    public class StandardUIButtonTemplate : PixelCrushers.DialogueSystem.StandardUIButtonTemplate
    {

    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Foldout Template")]
    public class StandardUIFoldoutTemplate : PixelCrushers.DialogueSystem.StandardUIFoldoutTemplate
    {

    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Text Template")]
    public class StandardUITextTemplate : PixelCrushers.DialogueSystem.StandardUITextTemplate
    {

    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Toggle Template")]
    public class StandardUIToggleTemplate : PixelCrushers.DialogueSystem.StandardUIToggleTemplate
    {

    }

    /// <summary>
    /// HelpURL points the inspector's help button at the manual page for the base component.
    /// </summary>
    [HelpURL("http://www.pixelcrushers.com/dialogue_system/manual2x/html/standard_u_i_quest_log_window.html")]
    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Quest Log Window")]
    public class StandardUIQuestLogWindow : PixelCrushers.DialogueSystem.StandardUIQuestLogWindow
    {

    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Quest Title Button Template")]
    public class StandardUIQuestTitleButtonTemplate : PixelCrushers.DialogueSystem.StandardUIQuestTitleButtonTemplate
    {

    }

    [HelpURL("http://www.pixelcrushers.com/dialogue_system/manual2x/html/standard_u_i_quest_tracker.html")]
    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Quest Tracker")]
    public class StandardUIQuestTracker : PixelCrushers.DialogueSystem.StandardUIQuestTracker
    {

    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Quest Track Template")]
    public class StandardUIQuestTrackTemplate : PixelCrushers.DialogueSystem.StandardUIQuestTrackTemplate
    {

    }

    [HelpURL("https://pixelcrushers.com/dialogue_system/manual2x/html/selector_use_standard_u_i_elements.html")]
    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Selector Use Standard UI Elements")]
    public class SelectorUseStandardUIElements : PixelCrushers.DialogueSystem.SelectorUseStandardUIElements
    {
        
    }

    [HelpURL("https://pixelcrushers.com/dialogue_system/manual2x/html/selector_use_standard_u_i_elements.html#standardUISelectorElements")]
    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard UI Selector Elements")]
    public class StandardUISelectorElements : PixelCrushers.DialogueSystem.StandardUISelectorElements
    {

    }

    [AddComponentMenu("Pixel Crushers/Dialogue System/UI/Standard UI/Selection/Standard Usable UI")]
    public class StandardUsableUI : PixelCrushers.DialogueSystem.StandardUsableUI
    {

    }
}
