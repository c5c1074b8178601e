using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    public readonly record struct SaveContainerElementRef(string Id);
}

namespace ElleLia.Core.Save.Logic
{
    public interface ISaveRegisterController
    {
        void SetValue(int p_slot, object p_value);
    }

    public interface ILoadRegisterController
    {
        T GetValue<T>(int p_slot, bool p_required);
        object GetValue(int p_slot, bool p_required);
    }

    /// <summary>
    /// The values of one register by slot, each kept as its type's name and its invariant text, so
    /// that it comes back with the type it was saved with.
    /// </summary>
    public class SaveRegister : ISaveRegisterController, ILoadRegisterController
    {
        public Dictionary<int, string[]> Values { get; set; } = new Dictionary<int, string[]>();

        public void SetValue(int p_slot, object p_value) =>
            Values[p_slot] = new[] { p_value?.GetType().FullName, Convert.ToString(p_value, CultureInfo.InvariantCulture) };

        public object GetValue(int p_slot, bool p_required)
        {
            if (!Values.TryGetValue(p_slot, out string[] value))
            {
                if (p_required)
                {
                    Debug.LogError($"Slot {p_slot} was not saved.");
                }
                return null;
            }
            return value[0] == null ? null : Convert.ChangeType(value[1], Type.GetType(value[0]), CultureInfo.InvariantCulture);
        }

        public T GetValue<T>(int p_slot, bool p_required) => (T)(GetValue(p_slot, p_required) ?? default(T));
    }
}
