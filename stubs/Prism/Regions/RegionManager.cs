// Stand-in for Prism (not served here): a region is the ContentControl carrying RegionManager.RegionName;
// it shows the active view of that name, set by RegisterViewWithRegion or RequestNavigate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        void RegisterViewWithRegion(string regionName, Type viewType);

        void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);

        void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters);
    }

    public class RegionManager : IRegionManager
    {
        private class Region
        {
            public ContentControl Host;
            public object Active;
            public readonly List<object> Views = new List<object>();

            // The latest loaded control of the name hosts the region (a reopened screen takes it over).
            public void Attach(ContentControl host)
            {
                if (Host != null && Host != host)
                {
                    Host.Content = null;
                }
                Host = host;
                host.Content = Active;
            }

            public void Activate(object view)
            {
                Active = view;
                if (Host != null)
                {
                    Host.Content = view;
                }
            }
        }

        /// <summary>
        /// The dictionary is static, so every RegionManager shares one set of regions, unlike
        /// Prism, which keeps a region collection per manager.
        /// </summary>
        private static readonly Dictionary<string, Region> _regions = new Dictionary<string, Region>();

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ContentControl host = (ContentControl)d;
            host.Loaded += (s, a) => GetRegion(GetRegionName(host)).Attach(host);
            if (host.IsLoaded)
            {
                GetRegion((string)e.NewValue).Attach(host);
            }
        }

        private static Region GetRegion(string name)
        {
            if (!_regions.TryGetValue(name, out Region region))
            {
                region = new Region();
                _regions[name] = region;
            }
            return region;
        }

        // A view and its DataContext (view model), each when it implements T.
        private static IEnumerable<T> ViewAndViewModel<T>(object view) where T : class
        {
            if (view is T v)
            {
                yield return v;
            }
            if (view is FrameworkElement fe && fe.DataContext is T vm && fe.DataContext != view)
            {
                yield return vm;
            }
        }

        private static void Confirm(List<IConfirmNavigationRequest> requests, int index, NavigationContext context, Action<bool> done)
        {
            if (index == requests.Count)
            {
                done(true);
                return;
            }
            requests[index].ConfirmNavigationRequest(context, ok =>
            {
                if (ok)
                {
                    Confirm(requests, index + 1, context, done);
                }
                else
                {
                    done(false);
                }
            });
        }

        // The view is created now; views of the same type left by an earlier screen are dropped.
        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            Region region = GetRegion(regionName);
            object view = ContainerLocator.Container.Resolve(viewType);
            region.Views.RemoveAll(v => v.GetType() == viewType);
            region.Views.Add(view);
            region.Activate(view);
        }

        public void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters)
        {
            RequestNavigate(regionName, target, null, navigationParameters);
        }

        public void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            Region region = GetRegion(regionName);
            NavigationContext context = new NavigationContext(navigationParameters ?? new NavigationParameters());
            List<IConfirmNavigationRequest> requests = ViewAndViewModel<IConfirmNavigationRequest>(region.Active).ToList();
            Confirm(requests, 0, context, ok =>
            {
                if (ok)
                {
                    foreach (INavigationAware aware in ViewAndViewModel<INavigationAware>(region.Active))
                    {
                        aware.OnNavigatedFrom(context);
                    }
                    // A target matches only by the view type's short Name, whereas Prism also
                    // accepts the full type name.
                    object view = region.Views.FirstOrDefault(v => v.GetType().Name == target && IsNavigationTarget(v, context));
                    if (view == null)
                    {
                        view = ContainerLocator.Container.Resolve(typeof(object), target);
                        region.Views.Add(view);
                    }
                    region.Activate(view);
                    foreach (INavigationAware aware in ViewAndViewModel<INavigationAware>(view))
                    {
                        aware.OnNavigatedTo(context);
                    }
                }
                navigationCallback?.Invoke(new NavigationResult(ok));
            });
        }

        // The view answers if it is INavigationAware, else its view model; neither means yes.
        private static bool IsNavigationTarget(object view, NavigationContext context)
        {
            INavigationAware aware = ViewAndViewModel<INavigationAware>(view).FirstOrDefault();
            return aware == null || aware.IsNavigationTarget(context);
        }
    }
}
