/*
 * Asset that holds a register id and converts explicitly to a save reference with that id.
 */
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    /// <summary>Asset naming one save register.</summary>
    public class SaveContainerElementRefSO : ScriptableObject
    {
        [SerializeField] private string _id;

        public static explicit operator SaveContainerElementRef(SaveContainerElementRefSO p_asset) => new SaveContainerElementRef(p_asset._id);
    }
}
