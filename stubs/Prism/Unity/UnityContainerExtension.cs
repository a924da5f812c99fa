// Stand-in for Prism (not served here): the container, handing on to the Unity package.
// Creating it registers itself (IContainerProvider, IContainerRegistry), the single IEventAggregator, IRegionManager
// and IDialogService, and sets ContainerLocator.Container.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

namespace Prism.Unity
{
    public class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        public UnityContainerExtension()
        {
            Instance = new UnityContainer();
            Instance.RegisterInstance<IContainerProvider>(this);
            Instance.RegisterInstance<IContainerRegistry>(this);
            Instance.RegisterSingleton<IEventAggregator, EventAggregator>();
            Instance.RegisterSingleton<IRegionManager, RegionManager>();
            Instance.RegisterSingleton<IDialogService, DialogService>();
            ContainerLocator.Container = this;
        }

        public IUnityContainer Instance { get; private set; }

        public object Resolve(System.Type type) => Instance.Resolve(type);

        public object Resolve(System.Type type, string name) => Instance.Resolve(type, name);

        public T Resolve<T>() => Instance.Resolve<T>();

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            Instance.RegisterType<TFrom, TTo>();
            return this;
        }

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            Instance.RegisterInstance<T>(instance);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView>()
        {
            Instance.RegisterType<object, TView>(typeof(TView).Name);
            return this;
        }

        public IContainerRegistry RegisterDialog<TView>()
        {
            Instance.RegisterType<object, TView>(typeof(TView).Name);
            return this;
        }

        public IContainerRegistry RegisterDialogWindow<TWindow>(string name) where TWindow : Window
        {
            Instance.RegisterType<Window, TWindow>(name);
            return this;
        }
    }
}
