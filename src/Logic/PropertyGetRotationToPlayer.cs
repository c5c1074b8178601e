/*
 * Rotation property that turns a character to face the player on the horizontal plane only.
 */
using ElleLia.Core.Extensions;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace ElleLia.VF.Dialogues.Logic {
    [System.Serializable]
    [Title("Get Rotation To Interlocutor")]
    [Category("EVVOVO/Get Rotation To Interlocutor")]
    [Image(typeof(IconBust), ColorTheme.Type.Yellow, typeof(OverlayArrowRight))]
    internal class PropertyGetRotationToPlayer : PropertyTypeGetRotation {
        [SerializeField] protected PropertyGetGameObject _character = GetGameObjectPlayer.Create();

        public override string String => "Get Rotation To Interlocutor";

        public override Quaternion Get(Args p_args) {
            var container = _character.GetContainer(p_args);
            var playerContainer = container.Scene.Project.Player;
            var transform = container.GameObject.transform;
            // Direction from the character to the player; for example, a player at (5,0,0) and a
            // character at the origin give a yaw of 90 degrees.
            var rotation = Quaternion.LookRotation(playerContainer.GameObject.transform.position - transform.position);
            // Pitch and roll are dropped so the character stays upright when the player stands
            // higher or lower.
            return Quaternion.Euler(0f, rotation.eulerAngles.y, 0f);
        }
    }
}
