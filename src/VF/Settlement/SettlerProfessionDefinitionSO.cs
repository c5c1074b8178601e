/*
 * Asset that names one settler profession in the inspector.
 */
using UnityEngine;

namespace ElleLia.VF.Settlement.Data
{
    public class SettlerProfessionDefinitionSO : ScriptableObject
    {
        [SerializeField] private string _name;

        public string Name => _name;
    }
}
