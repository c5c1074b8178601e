using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.Core.UI.Data
{
    /// <summary>Asset that makes the controller of one panel.</summary>
    public abstract class PanelControllerSchemeSO : ScriptableObject
    {
        public abstract PanelController CreatePanelController(ref PanelControllerBaseData p_baseData);
    }
}
