/*
 * Builds a settler's AI manager and workplace manager for this object's container from inspector
 * values when Install runs. The strings become the names of new info, happiness and blueprint
 * objects, and the five consumption values fill the needs. An empty house blueprint gives no
 * house, and an unset profession gives no workplace.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Construction.Logic;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Logic
{
    /// <summary>Creates the settler and workplace managers of this object from the values set in the inspector.</summary>
    public class SettlerInstaller : ObjectContainerInstaller
    {
        [SerializeField] private string _name;
        [SerializeField] private SettlerFlags _flags;
        [SerializeField] private string _happinessLevel;
        [SerializeField] private string _houseBlueprint;
        [SerializeField] private bool _isWarrior;
        [SerializeField] private SettlerProfessionDefinitionSO _workplaceProfession;
        /// <summary>
        /// Indexes 0 to 4 are fuel, nutrition, hydration, meds and clothing. The array must keep at
        /// least five values or Install throws.
        /// </summary>
        [SerializeField] private float[] _consumption = new float[5];

        public override void Install()
        {
            // The init-only properties can only be set here, in the object initializer; after it
            // ends they are fixed.
            new SettlerAiManager(Container, _isWarrior)
            {
                BaseInfo = new SettlerBaseInfo { Name = _name },
                Flags = _flags,
                Happiness = new SettlerHappiness { HappinessLevel = new HappinessLevel { Name = _happinessLevel } },
                House = string.IsNullOrEmpty(_houseBlueprint) ? null : new House { Construction = new HouseConstruction { Blueprint = new ConstructionBlueprint { Name = _houseBlueprint } } },
                Needs = new SettlerNeeds
                {
                    Consumption = new NeedsConsumption
                    {
                        FuelConsumed = _consumption[0], NutritionConsumed = _consumption[1], HydrationConsumed = _consumption[2],
                        MedsConsumed = _consumption[3], ClothingConsumed = _consumption[4]
                    }
                }
            };
            // This uses Unity's overloaded == on UnityEngine.Object, so a destroyed or missing
            // asset reference also counts as none and gives a null Workplace.
            new WorkplaceAiManager(Container, _workplaceProfession == null ? null : new Workplace { SettlersProfession = _workplaceProfession });
        }
    }
}
