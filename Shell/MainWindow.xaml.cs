using System.Windows;
using System.Windows.Controls;
using Prism.Regions;

namespace BELTATRO.Shell
{
    /// <summary>
    /// The main window: a menu entry per top-level screen of the module, each navigating the main region.
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly string[] Screens =
        {
        };

        public MainWindow(IRegionManager regionManager)
        {
            InitializeComponent();
            foreach (string screen in Screens)
            {
                var item = new MenuItem { Header = screen };
                item.Click += (s, e) => regionManager.RequestNavigate("MainRegion", screen, new NavigationParameters());
                menu.Items.Add(item);
            }
        }
    }
}
