/*
 * Asset that builds the interaction panel controller. It hands over the subcontrollers that Unity
 * serializes by reference, so every controller it makes gets the same array.
 */
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Interaction.Presentation
{
    public class InteractionPanelSchemeSO : PanelControllerSchemeSO
    {
        [SerializeReference] private IInteractionSubcontroller[] _subcontrollers;

        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData) =>
            new InteractionPanelController(ref p_baseData, _subcontrollers);
    }
}
