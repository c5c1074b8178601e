using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Interaction.Data
{
    /// <summary>One kind of interaction: its id, the input action that starts it and its action text.</summary>
    public class InteractionDefinitionSO : ScriptableObject
    {
        [SerializeField] private uint _id;
        [SerializeField] private string _input;
        [SerializeField] private LocalizedString _interactionText;

        public uint ID => _id;
        public string Input => _input;

        public string GetInteractionText() => _interactionText.GetLocalizedString();
    }
}
