/*
 * Shows and hides scene panels through controllers, one per panel, each built by that panel's
 * scheme asset. UiSceneManager.InitializeElement creates every controller before calling any
 * OnStart, so a controller's OnStart can already find the other panels through GetPanel. It then
 * subscribes to locale changes, and DisposeElement removes that subscription before disposing the
 * controllers. _controllers is filled in the order of _panels, so index i in one list is index i
 * in the other, and GetPanel depends on that.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>
    /// Everything a controller's constructor needs, passed by ref from the manager through the
    /// scheme to the controller.
    /// </summary>
    public struct PanelControllerBaseData
    {
        public ISceneContainer SceneContainer;
        public PanelReferences PanelReferences;
    }

    /// <summary>Shows and hides one panel; the panel is active while its root GameObject is.</summary>
    public abstract class PanelController
    {
        protected ISceneContainer SceneContainer { get; }
        protected PanelReferences PanelReferences { get; }
        /// <summary>
        /// Uses activeSelf, not activeInHierarchy, so a panel counts as active even while a parent
        /// object is inactive.
        /// </summary>
        public bool IsActive => PanelReferences.gameObject.activeSelf;

        protected PanelController(ref PanelControllerBaseData p_baseData)
        {
            SceneContainer = p_baseData.SceneContainer;
            PanelReferences = p_baseData.PanelReferences;
        }

        public virtual void OnStart() { }
        public virtual void OnDispose() { }
        public virtual void OnLocaleChanged() { }
        public virtual void PreActivationLogic() { }
        public virtual void PreDeactivationLogic() { }

        /// <summary>There are no frames to fade over, so every change is instant.</summary>
        public void ShowHidePanel(bool p_show, bool p_instant) => ShowHidePanel(p_show, 0f, p_instant);

        /// <summary>
        /// The hook runs before SetActive, so PreActivationLogic sees the panel still inactive and
        /// PreDeactivationLogic sees it still active. The hooks run even when the panel is already
        /// in the requested state.
        /// </summary>
        public void ShowHidePanel(bool p_show, float p_duration, bool p_instant)
        {
            if (p_show)
            {
                PreActivationLogic();
            }
            else
            {
                PreDeactivationLogic();
            }
            PanelReferences.gameObject.SetActive(p_show);
        }

        /// <summary>
        /// A visible cursor moves freely. A hidden one is locked, which Unity's
        /// CursorLockMode.Locked keeps at the centre of the view.
        /// </summary>
        protected void SetCursorAvailability(bool p_available)
        {
            Cursor.visible = p_available;
            Cursor.lockState = p_available ? CursorLockMode.None : CursorLockMode.Locked;
        }
    }

    public interface IUiSceneManager
    {
        /// <summary>An empty name gives the first panel of that type.</summary>
        T GetPanel<T>(string p_name) where T : PanelController;
    }

    /// <summary>
    /// Makes the scene's panels from their schemes, starts them once all exist, tells them of a
    /// locale change and disposes them at the end.
    /// </summary>
    public class UiSceneManager : LogicManager<ISceneContainer>, IUiSceneManager, ILogicManager
    {
        private readonly PanelReferences[] _panels;
        private readonly List<PanelController> _controllers = new List<PanelController>();

        public UiSceneManager(ISceneContainer p_container, params PanelReferences[] p_panels) : base(p_container) => _panels = p_panels;

        public void InitializeElement()
        {
            foreach (PanelReferences panel in _panels)
            {
                var baseData = new PanelControllerBaseData { SceneContainer = Container, PanelReferences = panel };
                // The scheme picks the concrete controller type. Whatever it returns, including
                // null, is added at this panel's index.
                _controllers.Add(panel.Scheme.CreatePanelController(ref baseData));
            }
            _controllers.ForEach(c => c.OnStart());
            LocalizationSettings.SelectedLocaleChanged += LocaleChangedHandler;
        }

        public void DisposeElement()
        {
            LocalizationSettings.SelectedLocaleChanged -= LocaleChangedHandler;
            _controllers.ForEach(c => c.OnDispose());
        }

        /// <summary>
        /// The indexed Where pairs controller i with panel i's GameObject name before OfType
        /// filters by type. Example: with panels "HUD" and "Prompt",
        /// GetPanel&lt;HUDPanelController&gt;("") returns the first controller of that type, while
        /// GetPanel&lt;T&gt;("Prompt") gives null unless Prompt's controller is a T.
        /// </summary>
        public T GetPanel<T>(string p_name) where T : PanelController =>
            _controllers.Where((c, i) => p_name == "" || _panels[i].gameObject.name == p_name).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Every controller is told, in list order; the chosen Locale itself is not handed on.
        /// </summary>
        private void LocaleChangedHandler(Locale p_locale) => _controllers.ForEach(c => c.OnLocaleChanged());
    }
}
