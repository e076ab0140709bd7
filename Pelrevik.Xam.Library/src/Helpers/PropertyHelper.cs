/*
 * Copies values between two objects by matching the names of their public properties through
 * reflection, so their types need not be related.
 */
using System.Linq;
using System.Reflection;

namespace Pelrevik.Xam.Library.Helpers
{
    public static class PropertyHelper
    {
        /// <summary>
        /// Copies every public readable property of source that target can write.
        /// </summary>
        public static void CopyAllProperties(object target, object source)
        {
            // Both the getter and the setter must be public. A matching name whose setter is
            // private or missing is skipped. The value is assigned as it is, so a property whose
            // type does not match makes SetValue throw.
            foreach (var property in source.GetType().GetRuntimeProperties().Where(p => p.CanRead && p.GetMethod.IsPublic))
            {
                var targetProperty = target.GetType().GetRuntimeProperty(property.Name);
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.SetMethod.IsPublic)
                {
                    targetProperty.SetValue(target, property.GetValue(source));
                }
            }
        }
    }
}
