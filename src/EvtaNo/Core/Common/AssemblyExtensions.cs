/*
 * Two helpers for finding assemblies. One lists those already loaded in the current domain. The
 * other walks the reference graph from every loaded assembly and loads each referenced assembly it
 * meets.
 */
using System.Reflection;

namespace EvtaNo.Core.Common
{
    public static class AssemblyExtensions
    {
        public static Assembly[] GetAllLoadedAssembly(this Assembly @this)
        {
            // The extended assembly is ignored, so every instance gives the same result.
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        /// <summary>
        /// 获取当前程序的所有引用的程序集
        /// </summary>
        /// <param name="this"></param>
        /// <returns></returns>
        public static List<Assembly> GetReferanceAssemblies(this AppDomain @this)
        {
            List<Assembly> assemblies = new List<Assembly>();

            @this.GetAssemblies().ToList().ForEach(i =>
            {
                GetReferanceAssemblies(i, assemblies);
            });

            return assemblies;
        }

        private static void GetReferanceAssemblies(Assembly assembly, List<Assembly> list)
        {
            // A reference that cannot be loaded throws and ends the whole walk.
            assembly.GetReferencedAssemblies().ToList().ForEach(i =>
            {
                var referencedAssembly = Assembly.Load(i);

                // Skipping assemblies already listed stops cycles and repeat visits, so each
                // assembly is recursed into once. Loaded assemblies that nothing references never
                // enter the list.
                if (!list.Contains(referencedAssembly))
                {
                    list.Add(referencedAssembly);
                    GetReferanceAssemblies(referencedAssembly, list);
                }
            });
        }
    }
}
