/*
 * Drives the interaction prompt panel through interchangeable subcontrollers. At start, each one
 * is bound to the panel element at its InteractionUIPanelIndex. Between OnStart and OnDispose the
 * panel listens to the player's focus changes. On each change it disables the previous
 * subcontroller, picks the first one whose definition ID matches the focused interactable, sets it
 * up, and shows the panel only if one matched.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Interaction.Logic;
using UnityEngine;

namespace ElleLia.VF.Interaction.Presentation
{
    public interface IInteractionSubcontroller
    {
        uint InteractionUIPanelIndex { get; }
        uint InteractionDefinitionID { get; }
        void Initialize(UiElement p_uiElement, ISceneContainer p_container);
        void Setup(IInteractableObjectManager p_interactable, RaycastHit p_raycastHit);
        void Disable();
    }

    /// <summary>
    /// The interaction prompt: while the player focuses an interactable, the subcontroller of its
    /// interaction definition is set up and the panel shows.
    /// </summary>
    public class InteractionPanelController : PanelController
    {
        private readonly IInteractionSubcontroller[] _subcontrollers;
        private IInteractionSubcontroller _active;

        public InteractionPanelController(ref PanelControllerBaseData p_baseData, IInteractionSubcontroller[] p_subcontrollers) : base(ref p_baseData) =>
            _subcontrollers = p_subcontrollers;

        public override void OnStart()
        {
            foreach (IInteractionSubcontroller subcontroller in _subcontrollers)
            {
                // The unsigned index is used directly in PanelElements, so it must lie within the
                // panel's element array or OnStart throws.
                subcontroller.Initialize(PanelReferences.PanelElements[subcontroller.InteractionUIPanelIndex], SceneContainer);
            }
            SceneContainer.Project.Player.GetElement<IInteractionPlayerManager>().OnFocusChanged += FocusChangedHandler;
        }

        public override void OnDispose() => SceneContainer.Project.Player.GetElement<IInteractionPlayerManager>().OnFocusChanged -= FocusChangedHandler;

        private void FocusChangedHandler(IInteractableObjectManager p_interactable)
        {
            _active?.Disable();
            // With no focus, the compared ID is a null uint? that never equals a subcontroller's
            // ID, so nothing is picked and the panel hides. Example: a focused definition with ID
            // 3 selects the first subcontroller whose InteractionDefinitionID is 3.
            _active = _subcontrollers.FirstOrDefault(s => s.InteractionDefinitionID == p_interactable?.InteractionDefinition.ID);
            _active?.Setup(p_interactable, default);
            ShowHidePanel(_active != null, true);
        }
    }
}
