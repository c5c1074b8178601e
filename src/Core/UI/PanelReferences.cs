using ElleLia.Core.UI.Data;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>The root of a panel in the scene: its scheme and its elements.</summary>
    public class PanelReferences : MonoBehaviour
    {
        public PanelControllerSchemeSO Scheme;
        public UiElement[] PanelElements;
    }
}
