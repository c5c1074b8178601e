/*
 * Shows a settler info tooltip in response to hover over an info icon. SetupTooltip stores the
 * settler and, for non-visitors, shows the icon and subscribes Activate and Deactivate to its
 * enter and exit events; ResetTooltip removes those subscriptions. Activate makes the canvas group
 * visible and fills in the happiness, house, profession and consumption texts from the stored
 * settler, while Deactivate only hides it. Each setup for a non-visitor adds another subscription,
 * so setup and reset need to be called in pairs.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Construction.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Dialogues.Presentation
{
    public class DialogueUIInfoTooltipController : MonoBehaviour
    {
        [SerializeField] private DialogueUIItemInfoController _infoIconController;
        [SerializeField] private CanvasGroup _mainCanvasGroup;
        [SerializeField] private TextMeshProUGUI _happinessValue;
        [SerializeField] private TextMeshProUGUI _houseValue;
        [SerializeField] private TextMeshProUGUI _professionValue;
        [SerializeField] private TextMeshProUGUI _healthValue;
        [SerializeField] private TextMeshProUGUI _fuelConsumption;
        [SerializeField] private TextMeshProUGUI _foodConsumption;
        [SerializeField] private TextMeshProUGUI _waterConsumption;
        [SerializeField] private TextMeshProUGUI _medsConsumption;
        [SerializeField] private TextMeshProUGUI _clothingConsumption;
        
        [SerializeField] private LocalizedString _homelessnessLabel;
        [SerializeField] private LocalizedString _noProfessionLabel;
            
        /// <summary>
        /// The settler from the last SetupTooltip call; it is read on every Activate, so the texts
        /// show its values at hover time.
        /// </summary>
        private ISettlerAiManager _currentSettler;

        public void SetupTooltip(ISettlerAiManager p_settler)
        {
            _currentSettler = p_settler;

            // For a null settler or a visitor, the icon is hidden and nothing is subscribed, so a
            // later ResetTooltip has nothing to remove.
            if (p_settler == null || p_settler.Flags.HasFlag(SettlerFlags.IsVisitor))
            {
                _infoIconController.gameObject.SetActive(false);
                return;
            }

            _infoIconController.gameObject.SetActive(true);
            _infoIconController.OnInfoPointerEnter += Activate;
            _infoIconController.OnInfoPointerExit += Deactivate;
        }

        public void ResetTooltip()
        {
            _infoIconController.OnInfoPointerEnter -= Activate;
            _infoIconController.OnInfoPointerExit -= Deactivate;
        }

        public void Activate()
        {
            // Only the alpha changes; the canvas group's raycast and interaction flags are left as
            // they are.
            _mainCanvasGroup.alpha = 1;
            
            _happinessValue.text = _currentSettler.Happiness.HappinessLevel.Name;
            // A settler with no House shows the localized homelessness label.
            _houseValue.text = _currentSettler.House != null ? _currentSettler.House.Construction.Blueprint.Name : _homelessnessLabel.GetLocalizedString();

            // Warriors take their profession from the settlers scene config rather than from a
            // workplace.
            if (_currentSettler.IsWarrior())
            {
                SettlerProfessionDefinitionSO warriorProfessionDefinition = _currentSettler.Container.Scene.GetElement<ISettlersSceneManager>(true).Config
                    .WarriorProfessionDefinition;
                _professionValue.text = warriorProfessionDefinition.Name;
            }
            else
            {
                // If the workplace manager, its workplace or the profession is missing, the chain
                // yields null and the no-profession label is shown.
                WorkplaceAiManager workplaceAiManager = _currentSettler.Container.GetElement<WorkplaceAiManager>(true);
                _professionValue.text = workplaceAiManager?.Workplace?.SettlersProfession.Name
                                        ?? _noProfessionLabel.GetLocalizedString();
            }

            // Health is always shown as "-".
            _healthValue.text = "-";

            // Each consumption fraction is scaled to a percentage and rounded: 0.456 becomes 45.6,
            // then "46%". An exact half such as 0.125 becomes 12.5, then "12%", because
            // Mathf.RoundToInt rounds halves to even.
            _fuelConsumption.text = Mathf.RoundToInt(_currentSettler.Needs.Consumption.FuelConsumed * 100).ToString() + "%";
            _foodConsumption.text = Mathf.RoundToInt(_currentSettler.Needs.Consumption.NutritionConsumed * 100).ToString() + "%";
            _waterConsumption.text = Mathf.RoundToInt(_currentSettler.Needs.Consumption.HydrationConsumed * 100).ToString() + "%";
            _medsConsumption.text = Mathf.RoundToInt(_currentSettler.Needs.Consumption.MedsConsumed * 100).ToString() + "%";
            _clothingConsumption.text = Mathf.RoundToInt(_currentSettler.Needs.Consumption.ClothingConsumed * 100).ToString() + "%";
        }

        public void Deactivate()
        {
            // The texts keep their last values; the next Activate overwrites them.
            _mainCanvasGroup.alpha = 0;
        }
    }
}
