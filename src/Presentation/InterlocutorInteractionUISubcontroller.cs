/*
 * Fills the interaction prompt for an interlocutor. Initialize must run before Setup: it resolves
 * a fixed interaction definition from the project database, the scene's interaction manager, and
 * three named text references on the UI element. Setup then writes the target's name, the text for
 * the definition's input binding and the action text. Disable does nothing.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Interaction.Presentation;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.Dialogues.Presentation
{
    public class InterlocutorInteractionUISubcontroller : IInteractionSubcontroller
    {
        private IInteractionSceneManager _interactionSceneManager;
        private InteractionDefinitionSO _interactionDefinition;

        private TextMeshProUGUI _interactableName;
        private TextMeshProUGUI _inputText;
        private TextMeshProUGUI _actionText;
        
        public uint InteractionUIPanelIndex => 0;
        /// <summary>
        /// Fixed database ID, so every interlocutor uses the same definition, input and action
        /// text.
        /// </summary>
        public uint InteractionDefinitionID => 458764;
        
        public void Initialize(UiElement p_uiElement, ISceneContainer p_container)
        {
            InteractionsDatabaseSO interactionsDatabase = p_container.Project.Databases.GetElement<InteractionsDatabaseSO>();
            _interactionDefinition = interactionsDatabase.GetElementByID(InteractionDefinitionID);
            
            _interactionSceneManager = p_container.GetElement<IInteractionSceneManager>(true);
            
            // These names must match the references registered on the UI element.
            _interactableName = p_uiElement.GetReference<TextMeshProUGUI>("Object Name");
            _inputText = p_uiElement.GetReference<TextMeshProUGUI>("Input Text");
            _actionText = p_uiElement.GetReference<TextMeshProUGUI>("Action Text");
        }

        public void Setup(IInteractableObjectManager p_interactable, RaycastHit p_raycastHit)
        {
            _interactableName.text = p_interactable.InteractableName;
            // The input text comes from the definition's input, not from the interactable, so it
            // is the same for every target.
            _inputText.text = _interactionSceneManager.GetInputBindingString(_interactionDefinition.Input);
            _actionText.text = _interactionDefinition.GetInteractionText();
        }

        public void Disable()
        {
        }
    }
}
