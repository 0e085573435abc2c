// Stand-in for WebActivatorEx, which no registry here serves: runs the bin assemblies' PreApplicationStartMethod methods
// before the site starts, their ApplicationShutdownMethod methods when its AppDomain unloads (under Mono's fastcgi
// host, HostingEnvironment.RegisterObject does nothing).
using System;
using System.Reflection;
using System.Web.Compilation;

[assembly: System.Web.PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    public abstract class ActivationMethodAttribute : Attribute
    {
        private readonly MethodInfo method;

        protected ActivationMethodAttribute(Type type, string methodName)
        {
            method = type.GetMethod(methodName);
        }

        public void InvokeMethod()
        {
            method.Invoke(null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class PreApplicationStartMethodAttribute : ActivationMethodAttribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ApplicationShutdownMethodAttribute : ActivationMethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    public static class ActivationManager
    {
        public static void Run()
        {
            RunMethods<PreApplicationStartMethodAttribute>();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => RunMethods<ApplicationShutdownMethodAttribute>();
        }

        private static void RunMethods<T>() where T : ActivationMethodAttribute
        {
            foreach (Assembly assembly in BuildManager.GetReferencedAssemblies())
            {
                // This runs in assembly and attribute order, with no Order property for
                // WebActivatorEx to sort by.
                foreach (T attribute in assembly.GetCustomAttributes(typeof(T), false))
                {
                    attribute.InvokeMethod();
                }
            }
        }
    }
}
