/*
 * Asset of scene-wide settler settings; at present only the profession definition used for
 * warriors.
 */
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Logic
{
    public class SettlersConfigSO : ScriptableObject
    {
        [SerializeField] private SettlerProfessionDefinitionSO _warriorProfessionDefinition;

        public SettlerProfessionDefinitionSO WarriorProfessionDefinition => _warriorProfessionDefinition;
    }
}
