// Stand-in for Prism (not served here): the container interfaces and the static accessor used by the region, dialog and locator code.
using System;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);
    }

    public interface IContainerRegistry
    {
        void Register<TFrom, TTo>() where TTo : TFrom;

        // Navigation target named after the view class.
        void RegisterForNavigation<TView>();

        // Dialog named after the view class; its view model by the naming convention.
        void RegisterDialog<TView>();
    }

    public static class ContainerLocator
    {
        public static IContainerProvider Container { get; set; }
    }
}
