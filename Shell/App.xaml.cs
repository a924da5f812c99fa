using System.Configuration;
using System.Windows;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production;
using Prism.Ioc;
using Prism.Unity;

namespace BELTATRO.Shell
{
    /// <summary>
    /// The start: creates the container, registers the program's parts and the login user, loads the
    /// production module and shows the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DataAccess.ConnectionString = ConfigurationManager.ConnectionStrings["BELTATRO"].ConnectionString;

            var container = new UnityContainerExtension();
            container.RegisterDialogWindow<CustomDialogWindow>("CustomDialogWindow");
            container.RegisterDialogWindow<InformDialogWindow>("InformDialogWindow");

            var module = new ProductionModule();
            module.RegisterTypes(container);
            module.OnInitialized(container);

            MainWindow = container.Resolve<MainWindow>();
            MainWindow.Show();
        }
    }
}
