/*
 * Asset that creates the dialogue panel controller, giving it two inspector-set typewriter speeds
 * in characters per second: 50 by default and 10 for Chinese text.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Dialogues.Logic;
using UnityEngine;

namespace ElleLia.VF.Dialogues.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Dialogues/Dialogue Controller Scheme")]
    public class DialogueUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private float _typewriterCharactersPerSecond = 50f;
        [SerializeField] private float _typewriterCharactersPerSecondForChinese = 10;
        
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            // The base data is passed by ref, so any change the controller's constructor makes to
            // it is visible to the caller.
            return new DialogueUIController(ref p_baseData, _typewriterCharactersPerSecond, _typewriterCharactersPerSecondForChinese);
        }
    }
}
