// Stand-in for Ninject, Ninject.Web.Common and Ninject.MVC3, which no registry here serves:
// the members that App_Start/NinjectWebCommon.cs calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        BindingToSyntax<T> Bind<T>();

        object TryGet(Type service);
    }

    public class BindingToSyntax<T>
    {
        private readonly Action<Func<IKernel, object>> bind;

        internal BindingToSyntax(Action<Func<IKernel, object>> bind)
        {
            this.bind = bind;
        }

        public void To<TImplementation>() where TImplementation : T
        {
            bind(kernel => kernel.TryGet(typeof(TImplementation)));
        }

        public void ToMethod(Func<IKernel, T> method)
        {
            bind(kernel => method(kernel));
        }
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, Func<IKernel, object>> bindings = new Dictionary<Type, Func<IKernel, object>>();

        public BindingToSyntax<T> Bind<T>()
        {
            // A later Bind of a type replaces the earlier one here; Ninject keeps both, and
            // resolving that type then fails.
            return new BindingToSyntax<T>(method => bindings[typeof(T)] = method);
        }

        // Builds an unbound class through its longest constructor that resolves; else null, as MVC expects.
        public object TryGet(Type service)
        {
            if (bindings.ContainsKey(service))
            {
                return bindings[service](this);
            }
            if (service.IsAbstract)
            {
                return null;
            }
            foreach (var constructor in service.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var arguments = constructor.GetParameters().Select(p => TryGet(p.ParameterType)).ToArray();
                if (!arguments.Contains(null))
                {
                    return constructor.Invoke(arguments);
                }
            }
            return null;
        }

        public void Dispose()
        {
            bindings.Clear();
        }
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernel = createKernelCallback();
            // GetServices yields at most one object here, unlike Ninject's resolver.
            DependencyResolver.SetResolver(kernel.TryGet, service => new[] { kernel.TryGet(service) }.Where(o => o != null));
        }

        public void ShutDown()
        {
            kernel.Dispose();
        }
    }

    // Nothing here needs what Ninject's modules do.
    public class NinjectHttpModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
        }

        public void Dispose()
        {
        }
    }

    public class OnePerRequestHttpModule : NinjectHttpModule
    {
    }

    public class HttpApplicationInitializationHttpModule : NinjectHttpModule
    {
    }
}
