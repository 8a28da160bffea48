/*
 * Reports whether a property holds an empty value for its type: null or "" for string, zero for
 * long, int and decimal, and null for their nullable forms. Any other type counts as not empty,
 * and so does a nullable that holds zero.
 */
using System.Reflection;

namespace EvtaNo.Core.Common
{
    public static class PropertyInfoExtension
    {
        public static bool AttrValueIsNull(this PropertyInfo property, object model)
        {
            bool flag = false;
            // Types are matched exactly, so an enum or short property always returns false.
            if (property.PropertyType == typeof(string))
            {
                // Only null and the exact empty string count as empty here; text made only of
                // whitespace counts as present.
                flag = ((string)property.GetValue(model)) == null || ((string)property.GetValue(model)) == "";
            }
            else if (property.PropertyType == typeof(long))
            {
                flag = ((long)property.GetValue(model)) == 0L;
            }
            else if (property.PropertyType == typeof(int))
            {
                flag = ((int)property.GetValue(model)) == 0;
            }
            else if (property.PropertyType == typeof(decimal))
            {
                flag = ((decimal)property.GetValue(model)) == 0;
            }
            else if (property.PropertyType == typeof(decimal?))
            {
                flag = ((decimal?)property.GetValue(model)) == null;
            }
            else if (property.PropertyType == typeof(long?))
            {
                flag = ((long?)property.GetValue(model)) == null;
            }
            else if (property.PropertyType == typeof(int?))
            {
                flag = ((int?)property.GetValue(model)) == null;
            }

            return flag;
        }
    }
}
