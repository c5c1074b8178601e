/*
 * Asset listing interaction definitions. A lookup by ID returns the first match, or null when
 * there is none.
 */
using System.Linq;
using UnityEngine;

namespace ElleLia.VF.Interaction.Data
{
    public class InteractionsDatabaseSO : ScriptableObject
    {
        [SerializeField] private InteractionDefinitionSO[] _elements;

        public InteractionDefinitionSO GetElementByID(uint p_id) => _elements.FirstOrDefault(e => e.ID == p_id);
    }
}
