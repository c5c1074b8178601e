/*
 * Shows the dialogue panel when the dialogues scene manager reports a dialogue start and hides it
 * on the end event, filling the settler name and info tooltip from the active interlocutor. The
 * constructor resolves the scene managers and panel elements, OnStart subscribes to the two events
 * and looks up the HUD, and OnDispose unsubscribes. While the panel is up the HUD is hidden, and
 * it is shown again on deactivation. On locale change the typewriter effects get a speed chosen by
 * language.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Settings;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Dialogues.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace ElleLia.VF.Dialogues.Presentation
{
    /// <summary>
    /// Panel controller for dialogues.
    /// </summary>
    public partial class DialogueUIController : PanelController
    {
        public DialogueUIController(ref PanelControllerBaseData p_baseData, float p_typewriterCharactersPerSecond, float p_typewriterCharactersPerSecondForChinese)
        : base(ref p_baseData)
        {
            _typewriterCharactersPerSecond = p_typewriterCharactersPerSecond;
            _typewriterCharactersPerSecondForChinese = p_typewriterCharactersPerSecondForChinese;

            _dialoguesManager = SceneContainer.GetElement<IDialoguesSceneManager>(true);
            _inputSceneManager =  SceneContainer.GetElement<IInputSceneManager>(true);
            
            // The input manager can ask this callback, which returns IsActive, so UI input depends
            // on whether this panel is active.
            _inputSceneManager.EnableUiInput += () => IsActive;

            // The tooltip controller and the name label both come from panel element index 1,
            // looked up by these keys.
            _tooltipController = PanelReferences.PanelElements[1].GetReference<DialogueUIInfoTooltipController>("Controller");
            _settlerName = PanelReferences.PanelElements[1].GetReference<TextMeshProUGUI>("Settler_Name");

            // The tooltip starts hidden until a dialogue sets it up.
            _tooltipController.Deactivate();
        }
        
        public override void OnStart()
        {
            _dialoguesManager.OnStartDialogue += DialogueStartHandler;
            _dialoguesManager.OnEndDialogue += DialogueEndHandler;

            // The activation hooks call this panel through ?., so a null result is skipped there.
            _hudController = SceneContainer.GetElement<IUiSceneManager>(true).GetPanel<HUDPanelController>("");
        }

        public override void OnDispose()
        {
            _dialoguesManager.OnStartDialogue -= DialogueStartHandler;
            _dialoguesManager.OnEndDialogue -= DialogueEndHandler;
        }

        public override void OnLocaleChanged()
        {
            // The effects are looked up once, including inactive children, and cached; if none are
            // found, the lookup runs again on the next locale change.
            if (_typewritersEffects == null || _typewritersEffects.Length == 0)
            {
                _typewritersEffects =
                    DialogueManager.instance.dialogueUI.gameObject.GetComponentsInChildren<AbstractTypewriterEffect>(
                        true);
            }

            if (_typewritersEffects == null || _typewritersEffects.Length == 0)
            {
                return;
            }

            var charactersPerSecond = _typewriterCharactersPerSecond;
            
            // Only the exact code "zh" selects the Chinese rate; a code such as "zh-Hans" keeps
            // the default rate.
            if (LocalizationManager.Locale.Identifier.Code == "zh")
            {
                charactersPerSecond = _typewriterCharactersPerSecondForChinese;
            }

            foreach (var typewriter in _typewritersEffects)
            {
                typewriter.charactersPerSecond = charactersPerSecond;
            }
        }

        public override void PreActivationLogic()
        {
            base.PreActivationLogic();
            
            // Hides the HUD with zero duration while the dialogue panel comes up.
            _hudController?.ShowHidePanel(false, 0f, false);
        }
        
        public override void PreDeactivationLogic()
        {
            base.PreDeactivationLogic();
            
            // Cursor availability is turned off before the HUD is shown again.
            SetCursorAvailability(false);
            
            _hudController?.ShowHidePanel(true, 0f, false);
        }

        #region Private: --------------- METHODS ---------------

        private void DialogueStartHandler()
        {
            ShowHidePanel(true, true);

            // A conversation started without an interlocutor (by name, from a quest or a script), or
            // with one that is no settler, gets no info icon and no name.
            _tooltipController.SetupTooltip(_dialoguesManager.ActiveInterlocutor?.SettlerManager);
            _settlerName.text = _dialoguesManager.ActiveInterlocutor?.SettlerManager?.BaseInfo.Name;
            
            // Each dialogue starts with the tooltip hidden, even after it has been set up.
            _tooltipController.Deactivate();
        }
        
        private void DialogueEndHandler()
        {
            ShowHidePanel(false, true);
            
            // Clears the tooltip content before hiding it, so no settler data carries over into
            // the next dialogue.
            _tooltipController.ResetTooltip();
            _tooltipController.Deactivate();
        }

        #endregion
    }
}
