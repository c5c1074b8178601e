/*
 * Visual scripting instruction that enables or disables the interlocutor on the target object from
 * a bool property. The target defaults to the object running the instruction, and the instruction
 * finishes at once.
 */
using System.Threading.Tasks;
using ElleLia.Core.Extensions;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using Guid = System.Guid;

namespace ElleLia.VF.Dialogues.Logic {
    [System.Serializable]
    [Version(1, 0, 2)]
    [Title("Toggle Interlocutor")]
    [Category("EVVOVO/Toggle Interlocutor")]
    [Image(typeof(IconVector3), ColorTheme.Type.Yellow)]
    public class InstructionToggleInterlocutor : Instruction {
        [SerializeField] protected PropertyGetGameObject _character = GetGameObjectSelf.Create();
        [SerializeField] protected PropertyGetBool _toggle = new PropertyGetBool();

        public override string Title => $"Toggle {_character} Interlocutor";

        protected override Task Run(Args p_args) {
            _character
                .GetContainer(p_args)
                .GetElement<IInterlocutorInteractableManager>(true)
                .Enabled = _toggle.Get(p_args);
            return DefaultResult;
        }
    }
}
