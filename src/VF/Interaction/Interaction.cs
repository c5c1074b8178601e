/*
 * Runs the player's side of interaction. InteractionPlayerManager keeps the focused interactable
 * and announces each focus change. On Interact it asks that interactable to create an Interaction,
 * assigns the interactable and starts the interaction. Focus is taken only while CanBeSelected
 * holds, and Interact checks this again along with every CanInteract subscriber. Interaction only
 * relays its start to OnStartInteraction subscribers and logs its finish. InteractionSceneManager
 * turns an input action name into the string of its binding.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.AssemblyDefinitions.Extensions;
using ElleLia.Core.Detection.Data;
using ElleLia.Helpers;
using ElleLia.VF.Interaction.Data;
using UnityEngine;

namespace ElleLia.VF.Interaction.Logic
{
    public interface IInteractableObjectManager : IDetectableObject, ILogicManager<IObjectContainer>
    {
        InteractionDefinitionSO InteractionDefinition { get; }
        string InteractableName { get; }
        bool CanBeSelected { get; }
        event Action OnInteractableUpdate;
        void AssignToInteraction();
        /// <summary>
        /// Returns false when no interaction can be made. On true, p_interaction is the one
        /// Interact goes on to start.
        /// </summary>
        bool TryCreateInteraction(IInteractionObjectManager p_instigator, RaycastHit p_hitData, out Interaction p_interaction);
    }

    /// <summary>The side that starts interactions.</summary>
    public interface IInteractionObjectManager { }

    public class Interaction
    {
        private readonly IInteractableObjectManager _interactable;

        public event Action OnStartInteraction;

        public Interaction(IInteractionObjectManager p_instigator, IInteractableObjectManager p_interactable) => _interactable = p_interactable;

        /// <summary>
        /// Handlers must be attached before this call; with none attached, starting does nothing.
        /// </summary>
        public void StartInteraction() => OnStartInteraction?.Invoke();

        public void FinishInteraction() => Debug.Log($"Interaction with {_interactable.InteractableName} finished.");
    }

    public interface IInteractionPlayerManager
    {
        /// <summary>Every member must say true for the player to interact.</summary>
        event BoolDelegate CanInteract;
        event Action<IInteractableObjectManager> OnFocusChanged;
        IInteractableObjectManager Focused { get; }
        void Focus(IInteractableObjectManager p_interactable);
        bool Interact();
    }

    /// <summary>The player's side: what the player looks at, and the interact action on it.</summary>
    public class InteractionPlayerManager : LogicManager<IObjectContainer>, IInteractionPlayerManager, IInteractionObjectManager
    {
        public event BoolDelegate CanInteract;
        public event Action<IInteractableObjectManager> OnFocusChanged;
        public IInteractableObjectManager Focused { get; private set; }

        public InteractionPlayerManager(IObjectContainer p_container) : base(p_container) { }

        /// <summary>Only an interactable that can be selected takes the focus.</summary>
        public void Focus(IInteractableObjectManager p_interactable)
        {
            // A null or unselectable interactable clears the focus. OnFocusChanged fires on every
            // call, even when the focus is unchanged, so listeners also receive null.
            Focused = p_interactable != null && p_interactable.CanBeSelected ? p_interactable : null;
            OnFocusChanged?.Invoke(Focused);
        }

        public bool Interact()
        {
            // The checks short-circuit in order: a focus exists, it is still selectable (this can
            // change after Focus), every CanInteract member agrees, and then creation succeeds.
            // The hit passed is default, so no raycast data comes from here.
            if (Focused == null || !Focused.CanBeSelected || !CanInteract.InvokeAllMembers()
                || !Focused.TryCreateInteraction(this, default, out Interaction interaction))
            {
                return false;
            }
            // Assigning comes first, so it is done before any OnStartInteraction handler runs.
            Focused.AssignToInteraction();
            interaction.StartInteraction();
            return true;
        }
    }

    public interface IInteractionSceneManager
    {
        string GetInputBindingString(string p_input);
    }

    /// <summary>Shows each input action by the key bound to it.</summary>
    public class InteractionSceneManager : LogicManager<ISceneContainer>, IInteractionSceneManager
    {
        private readonly Dictionary<string, string> _bindings;

        public InteractionSceneManager(ISceneContainer p_container, Dictionary<string, string> p_bindings) : base(p_container) => _bindings = p_bindings;

        /// <summary>
        /// An action with no entry falls back to its own name. For example, an unmapped "Interact"
        /// returns "Interact".
        /// </summary>
        public string GetInputBindingString(string p_input) => _bindings.GetValueOrDefault(p_input, p_input);
    }
}
