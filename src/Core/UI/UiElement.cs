using System.Linq;
using UnityEngine;

namespace ElleLia.Core.UI.Data
{
    /// <summary>A part of a panel; its references are the components below it, named by their GameObjects.</summary>
    public class UiElement : MonoBehaviour
    {
        public T GetReference<T>(string p_name) where T : Component =>
            gameObject.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.gameObject.name == p_name);
    }
}
