/*
 * Scheme asset that makes the panel manager build a plain HUDPanelController for its panel.
 */
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;

namespace ElleLia.VF.UI.Presentation
{
    public class HUDPanelControllerSchemeSO : PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData) => new HUDPanelController(ref p_baseData);
    }
}
