// Stand-in for Prism 6 (Prism.Regions): a ContentControl named as a region by the RegionName attached
// property shows the view registered for that name, created by the container.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }

    public class RegionManager : IRegionManager
    {
        /// <summary>
        /// Static, so every instance shares regions and views; in Prism each region manager keeps
        /// its own.
        /// </summary>
        private static readonly Dictionary<string, ContentControl> regions = new Dictionary<string, ContentControl>();
        private static readonly Dictionary<string, Func<object>> views = new Dictionary<string, Func<object>>();

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static string GetRegionName(DependencyObject element) { return (string)element.GetValue(RegionNameProperty); }

        public static void SetRegionName(DependencyObject element, string value) { element.SetValue(RegionNameProperty, value); }

        private readonly IUnityContainer container;

        public RegionManager(IUnityContainer container)
        {
            this.container = container;
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            views[regionName] = () => container.Resolve(viewType);
            if (regions.TryGetValue(regionName, out ContentControl region))
                region.Content = views[regionName]();
            return this;
        }

        private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            // Only ContentControl regions work here; Prism also adapts ItemsControl and Selector
            // regions.
            if (element is ContentControl region && e.NewValue is string name)
            {
                regions[name] = region;
                if (views.TryGetValue(name, out Func<object> view))
                    region.Content = view();
            }
        }
    }
}
