/*
 * Saves a scene to a JSON file and loads it back, as a dictionary of SaveRegister entries with
 * string keys. Two sources fill the dictionary. Subscribed registers use their own callbacks and
 * are keyed by their reference Id. Each scene object with an ISavableObjectManager is keyed by the
 * object Guid and the manager's SaveRegisterID. Saving hands every callback a fresh register and
 * then serializes; loading deserializes and calls only the callbacks whose key is present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.VF.Save.Logic
{
    public interface ISavableObjectManager
    {
        string SaveRegisterID { get; }
        bool CanSaveObject { get; }
        void Save(ISaveRegisterController p_register);
        void Load(ILoadRegisterController p_register);
    }

    public interface ISaveSceneManager
    {
        void SubscribeRegister(SaveContainerElementRef p_ref, Action<ISaveRegisterController> p_save, Action<ILoadRegisterController> p_load);
        void UnsubscribeRegister(SaveContainerElementRef p_ref, Action<ISaveRegisterController> p_save, Action<ILoadRegisterController> p_load);
    }

    /// <summary>
    /// Writes to a file the subscribed registers (by their id) and the savable managers of the
    /// scene's objects (by object Guid and SaveRegisterID), and reads them back.
    /// </summary>
    public class SaveSceneManager : LogicManager<ISceneContainer>, ISaveSceneManager
    {
        /// <summary>
        /// Entries are value tuples, so UnsubscribeRegister removes the first entry whose id and
        /// both delegates are equal to the given ones. The same trio subscribed twice needs two
        /// unsubscribes.
        /// </summary>
        private readonly List<(string Id, Action<ISaveRegisterController> Save, Action<ILoadRegisterController> Load)> _registers =
            new List<(string, Action<ISaveRegisterController>, Action<ILoadRegisterController>)>();

        public SaveSceneManager(ISceneContainer p_container) : base(p_container) { }

        public void SubscribeRegister(SaveContainerElementRef p_ref, Action<ISaveRegisterController> p_save, Action<ILoadRegisterController> p_load) =>
            _registers.Add((p_ref.Id, p_save, p_load));

        public void UnsubscribeRegister(SaveContainerElementRef p_ref, Action<ISaveRegisterController> p_save, Action<ILoadRegisterController> p_load) =>
            _registers.Remove((p_ref.Id, p_save, p_load));

        public void SaveGame(string p_path)
        {
            var data = new Dictionary<string, SaveRegister>();
            foreach (var register in _registers)
            {
                // The indexer assigns rather than adds. Two registers with the same id both run,
                // but only the later one's data is kept.
                register.Save(data[register.Id] = new SaveRegister());
            }
            // Objects whose CanSaveObject is false are left out of the file. An object key equal
            // to a register id would overwrite that register's entry.
            foreach (var (key, manager) in SavableManagers().Where(s => s.Manager.CanSaveObject))
            {
                manager.Save(data[key] = new SaveRegister());
            }
            // The file is rewritten whole. System.Text.Json writes only public properties by
            // default.
            File.WriteAllText(p_path, JsonSerializer.Serialize(data));
        }

        public void LoadGame(string p_path)
        {
            // A missing file makes ReadAllText throw before anything is loaded.
            var data = JsonSerializer.Deserialize<Dictionary<string, SaveRegister>>(File.ReadAllText(p_path));
            // Registers and objects with no key in the file are skipped and keep their current
            // state.
            foreach (var register in _registers.Where(r => data.ContainsKey(r.Id)))
            {
                register.Load(data[register.Id]);
            }
            foreach (var (key, manager) in SavableManagers().Where(s => data.ContainsKey(s.Key)))
            {
                manager.Load(data[key]);
            }
        }

        /// <summary>
        /// Objects without the manager are dropped, and each object adds at most one manager.
        /// Example: Guid "a1" with SaveRegisterID "door" gives the key "a1/door". The objects are
        /// read again on every save and load.
        /// </summary>
        private IEnumerable<(string Key, ISavableObjectManager Manager)> SavableManagers() =>
            Container.Objects.Select(o => (o.Guid, Manager: o.GetElement<ISavableObjectManager>(false)))
                .Where(s => s.Manager != null)
                .Select(s => ($"{s.Guid}/{s.Manager.SaveRegisterID}", s.Manager));
    }
}
