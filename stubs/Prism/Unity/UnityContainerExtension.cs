// Stand-in for Prism (not served here): the container, handing on to the Unity package.
// Creating it registers itself as IContainerProvider, the single IEventAggregator, IRegionManager and IDialogService,
// and sets ContainerLocator.Container.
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
            Instance.RegisterSingleton<IEventAggregator, EventAggregator>();
            Instance.RegisterSingleton<IRegionManager, RegionManager>();
            Instance.RegisterSingleton<IDialogService, DialogService>();
            ContainerLocator.Container = this;
        }

        public IUnityContainer Instance { get; private set; }

        public object Resolve(System.Type type) => Instance.Resolve(type);

        public object Resolve(System.Type type, string name) => Instance.Resolve(type, name);

        public void Register<TFrom, TTo>() where TTo : TFrom
        {
            Instance.RegisterType<TFrom, TTo>();
        }

        public void RegisterForNavigation<TView>()
        {
            Instance.RegisterType<object, TView>(typeof(TView).Name);
        }

        public void RegisterDialog<TView>()
        {
            Instance.RegisterType<object, TView>(typeof(TView).Name);
        }
    }
}
