// Stand-in for Prism (not served here): the container interfaces and the static accessor used by the region, dialog and locator code.
using System;
using System.Windows;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);

        T Resolve<T>();
    }

    public interface IContainerRegistry
    {
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        IContainerRegistry RegisterInstance<T>(T instance);

        // Navigation target named after the view class.
        IContainerRegistry RegisterForNavigation<TView>();

        // Dialog named after the view class; its view model by the naming convention.
        IContainerRegistry RegisterDialog<TView>();

        IContainerRegistry RegisterDialogWindow<TWindow>(string name) where TWindow : Window;
    }

    public static class ContainerLocator
    {
        public static IContainerProvider Container { get; set; }
    }
}
