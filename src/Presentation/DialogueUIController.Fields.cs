/*
 * Holds the state of the partial dialogue UI controller: typewriter speeds, with a separate one
 * for Chinese text, and the dialogue, input, tooltip and settler-name references. These are
 * readonly, so they are fixed once constructed; the HUD controller and typewriter effects can be
 * assigned later.
 */
using ElleLia.Core.Input.Logic;
using ElleLia.VF.Dialogues.Logic;
using ElleLia.VF.UI.Presentation;
using PixelCrushers.DialogueSystem;
using TMPro;

namespace ElleLia.VF.Dialogues.Presentation
{
    public partial class DialogueUIController
    {
        #region Private: --------------- FIELDS ---------------

        private readonly float _typewriterCharactersPerSecond;
        private readonly float _typewriterCharactersPerSecondForChinese;

        private readonly IDialoguesSceneManager _dialoguesManager;
        private readonly IInputSceneManager _inputSceneManager;
        private readonly DialogueUIInfoTooltipController _tooltipController;
        private readonly TextMeshProUGUI _settlerName;

        private HUDPanelController _hudController;
        private AbstractTypewriterEffect[] _typewritersEffects;

        #endregion
    }
}
