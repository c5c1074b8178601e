/*
 * Styling for one dialogue response type: the menu panel matches TypeId against an entry's "Type"
 * field, then applies the icon, if present, and the text color.
 */
using UnityEngine;

namespace ElleLia.VF.Dialogues.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Dialogues/Dialogue Entry Scheme", fileName = "Dialogue_Entry_Scheme")]
    public class DialogueUIEntrySchemeSO : ScriptableObject
    {
        [SerializeField] private string _typeId;
        [SerializeField] private Sprite _icon;
        [SerializeField] private Color _textColor = Color.white;
        
        public string TypeId => _typeId;
        public Sprite Icon => _icon;
        public Color TextColor => _textColor;
    }
}
