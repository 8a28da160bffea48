/*
 * Copies same-named property values from a source object into a new instance of the target type by
 * reflection, adding or stripping a name prefix.
 */
using System;
using System.Reflection;

namespace EvtaNo.Core.Common
{
    public class EntityMapping
    {
        /// <summary>
        /// 按照属性名称和类型，从原类型相对应内容复制到新类型内容
        /// </summary>
        /// <typeparam name="TargetObject">目标类型</typeparam>
        /// <typeparam name="SourceObject">源类型</typeparam>
        /// <param name="prefix">前缀</param>
        /// <param name="s">源类型对象</param>
        /// <returns></returns>
        public static TargetObject Mapper<TargetObject, SourceObject>(string prefix, SourceObject s)
        {
            // A null source returns default; otherwise the target needs a public parameterless
            // constructor.
            if (s == null) return default(TargetObject);
            TargetObject t = Activator.CreateInstance<TargetObject>();
            try
            {
                Type sType = s.GetType();
                Type tType = typeof(TargetObject);

                foreach (PropertyInfo sPro in sType.GetProperties())
                {
                    // With prefix "Dto", "DtoName" maps to "Name" and "Age" to "DtoAge"; an empty
                    // prefix keeps names.
                    string tname = (prefix != "" && sPro.Name.IndexOf(prefix) != -1) ? sPro.Name.Replace(prefix, "") : prefix + sPro.Name;

                    foreach (PropertyInfo tPro in tType.GetProperties())
                    {
                        if (tPro.Name == tname)
                        {
                            // Types are not checked, so an incompatible or read-only target
                            // property makes SetValue throw.
                            tPro.SetValue(t, sPro.GetValue(s, null), null);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return t;
        }
    }


}
