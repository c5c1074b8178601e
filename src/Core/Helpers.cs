using System.Linq;
using ElleLia.Helpers;

namespace ElleLia.Helpers
{
    public delegate bool BoolDelegate();
}

namespace ElleLia.Core.AssemblyDefinitions.Extensions
{
    public static class BoolDelegateExtensions
    {
        /// <summary>True only when every member says true (and so when there is none).</summary>
        public static bool InvokeAllMembers(this BoolDelegate p_delegate) =>
            p_delegate == null || p_delegate.GetInvocationList().All(m => ((BoolDelegate)m)());
    }
}

namespace ElleLia.Core.Detection.Data
{
    public interface IDetectableObject
    {
        UnityEngine.Transform DetectableTransform { get; }
    }
}
