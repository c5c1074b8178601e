/*
 * Declares settler data: a flags enum, plain holder classes for name, happiness, needs, workplace
 * and house blueprint, and the managers that keep them. SettlerAiManager gets its data through
 * init-only properties, so its data is fixed once its object initializer ends. Its warrior status
 * comes from the constructor instead. WorkplaceAiManager holds an optional workplace, and
 * SettlersSceneManager holds the scene-wide settlers config.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Construction.Logic;
using ElleLia.VF.Settlement.Data;

namespace ElleLia.VF.Settlement.Data
{
    /// <summary>
    /// None is the zero value, so a default SettlerFlags means no flag is set. Test IsVisitor with
    /// HasFlag or a bit mask rather than with equality.
    /// </summary>
    [Flags]
    public enum SettlerFlags
    {
        None = 0,
        IsVisitor = 1
    }
}

namespace ElleLia.VF.Settlement.Logic
{
    public class SettlerBaseInfo { public string Name; }
    public class HappinessLevel { public string Name; }
    public class SettlerHappiness { public HappinessLevel HappinessLevel; }
    /// <summary>
    /// Each amount is 0 unless set.
    /// </summary>
    public class NeedsConsumption { public float FuelConsumed, NutritionConsumed, HydrationConsumed, MedsConsumed, ClothingConsumed; }
    public class SettlerNeeds { public NeedsConsumption Consumption; }
    public class Workplace { public SettlerProfessionDefinitionSO SettlersProfession; }

    public interface ISettlerAiManager
    {
        IObjectContainer Container { get; }
        SettlerBaseInfo BaseInfo { get; }
        SettlerFlags Flags { get; }
        SettlerHappiness Happiness { get; }
        /// <summary>
        /// May be null; the installer leaves it null when no house blueprint is given.
        /// </summary>
        House House { get; }
        SettlerNeeds Needs { get; }
        /// <summary>
        /// Returns the value fixed at construction; no init property can change it.
        /// </summary>
        bool IsWarrior();
    }

    /// <summary>A settler's state, as its installer sets it.</summary>
    public class SettlerAiManager : LogicManager<IObjectContainer>, ISettlerAiManager
    {
        private readonly bool _isWarrior;

        /// <summary>
        /// An init accessor can be set only in a constructor or an object initializer. Any property
        /// left unset stays null.
        /// </summary>
        public SettlerBaseInfo BaseInfo { get; init; }
        public SettlerFlags Flags { get; init; }
        public SettlerHappiness Happiness { get; init; }
        public House House { get; init; }
        public SettlerNeeds Needs { get; init; }

        public SettlerAiManager(IObjectContainer p_container, bool p_isWarrior) : base(p_container) => _isWarrior = p_isWarrior;

        public bool IsWarrior() => _isWarrior;
    }

    /// <summary>Where a settler works; Workplace is null for one without a workplace.</summary>
    public class WorkplaceAiManager : LogicManager<IObjectContainer>
    {
        public Workplace Workplace { get; }

        public WorkplaceAiManager(IObjectContainer p_container, Workplace p_workplace) : base(p_container) => Workplace = p_workplace;
    }

    public interface ISettlersSceneManager
    {
        SettlersConfigSO Config { get; }
    }

    public class SettlersSceneManager : LogicManager<ISceneContainer>, ISettlersSceneManager
    {
        public SettlersConfigSO Config { get; }

        public SettlersSceneManager(ISceneContainer p_container, SettlersConfigSO p_config) : base(p_container) => Config = p_config;
    }
}

namespace ElleLia.VF.Construction.Logic
{
    public class ConstructionBlueprint { public string Name; }
    public class HouseConstruction { public ConstructionBlueprint Blueprint; }
    public class House { public HouseConstruction Construction; }
}
