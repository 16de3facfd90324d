/*
 * Reads a public property value by name through reflection. The second overload also hands back
 * the PropertyInfo, so the caller can reuse it, for example to set the value.
 */
using System.Reflection;

namespace Configurator.AndroidMobile.Helpers
{
    internal class MainHelper
    {
        public static object GetPropValue(object src, string propName)
        {
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }
        public static object GetPropValue(object src, string propName, out PropertyInfo propertyInfo)
        {
            propertyInfo = src.GetType().GetProperty(propName);

            return propertyInfo.GetValue(src, null);
        }
    }
}
