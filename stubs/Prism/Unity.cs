// Stand-in for Microsoft.Practices.Unity and Prism.Unity (Prism 6): the container hands its work on to
// the Unity 5 container; the bootstrapper builds it, registers the Prism services and creates the shell.
using System;
using System.Windows;
using Prism.Events;
using Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer
    {
        T Resolve<T>();
        object Resolve(Type type);
        void RegisterType(Type from, Type to, bool singleton);
        bool IsRegistered(Type type);
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly global::Unity.IUnityContainer container = new global::Unity.UnityContainer();

        public UnityContainer()
        {
            container.RegisterInstance<IUnityContainer>(this);
        }

        public T Resolve<T>() { return container.Resolve<T>(); }

        public object Resolve(Type type) { return container.Resolve(type); }

        public void RegisterType(Type from, Type to, bool singleton)
        {
            if (singleton) container.RegisterType(from, to, new ContainerControlledLifetimeManager());
            else container.RegisterType(from, to);
        }

        public bool IsRegistered(Type type) { return container.IsRegistered(type); }
    }
}

namespace Prism.Unity
{
    using Microsoft.Practices.Unity;

    public abstract class UnityBootstrapper
    {
        public IUnityContainer Container { get; private set; }
        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            Container = new UnityContainer();
            ConfigureContainer();
            ConfigureModuleCatalog();
            Shell = CreateShell();
            // Unlike Prism's Run, this loads no modules from the catalog after the shell and sets
            // up no logger, region adapters or module manager.
            if (Shell != null)
                InitializeShell();
        }

        protected virtual void ConfigureContainer()
        {
            RegisterTypeIfMissing(typeof(IEventAggregator), typeof(EventAggregator), true);
            // Only these two services are registered; Prism's bootstrapper registers many more.
            RegisterTypeIfMissing(typeof(IRegionManager), typeof(RegionManager), true);
        }

        protected virtual void ConfigureModuleCatalog() { }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell() { }

        protected void RegisterTypeIfMissing(Type fromType, Type toType, bool registerAsSingleton)
        {
            if (!Container.IsRegistered(fromType))
                Container.RegisterType(fromType, toType, registerAsSingleton);
        }
    }
}
