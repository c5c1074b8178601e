using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>The gameplay HUD: a plain panel that other panels hide and show.</summary>
    public class HUDPanelController : PanelController
    {
        public HUDPanelController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData) { }
    }
}
