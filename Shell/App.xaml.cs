/*
 * Starts the program from App.config settings and a hand-built Unity container. The static
 * data-access settings are set first, then the container is filled: classes registered under their
 * interfaces by naming convention, code lists as singletons, the dialog windows and the shared
 * dialogs. The configured account is then looked up, and only a found user is registered as
 * ILoginUser; otherwise the program shuts down before any module is loaded. Only after that does
 * the production module register and initialize itself and the main window get resolved, so every
 * registration is in place before the first view is built.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using BELTATRO.Core.Services;
using BELTATRO.Core.Views;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production;
using Prism.Ioc;
using Prism.Unity;
using Unity;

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
            FileService.FilesFolder = ConfigurationManager.AppSettings["FilesFolder"];

            var container = new UnityContainerExtension();
            RegisterImplementations(container.Instance, typeof(DataAccess).Assembly);
            RegisterImplementations(container.Instance, typeof(Codes).Assembly);
            // Each type in the namespace of Codes that has a public constructor taking just one
            // ICodeService is registered as a singleton. A code list is therefore loaded once, and
            // every service gets the same Code objects; ProductionOrderService relies on this when
            // it hands out status Codes that view models compare by reference.
            foreach (Type type in typeof(Codes).Assembly.GetTypes().Where(t => t.Namespace == typeof(Codes).Namespace && t.GetConstructor(new[] { typeof(ICodeService) }) != null))
                container.Instance.RegisterSingleton(type);
            container.Instance.RegisterType<Window, CustomDialogWindow>("CustomDialogWindow");
            container.Instance.RegisterType<Window, InformDialogWindow>("InformDialogWindow");
            container.RegisterDialog<InformationDialog>();
            container.RegisterDialog<ConfirmationDialog>();
            container.RegisterDialog<UserListDialog>();
            container.RegisterDialog<ProductLookupDialog>();
            container.RegisterDialog<CustomerLookupDialog>();

            // Sign-in is not part of this module: the account named in App.config is the login user.
            AppUser loginUser = container.Instance.Resolve<IAppUserService>().GetAppUserByAccount(ConfigurationManager.AppSettings["LoginAccount"]);
            if (loginUser == null)
            {
                MessageBox.Show("The login account of App.config is not an app user.");
                Shutdown();
                return;
            }
            // Registered as an instance, so each resolve of ILoginUser returns this same object.
            container.Instance.RegisterInstance<ILoginUser>(loginUser);

            var module = new ProductionModule();
            // RegisterTypes must run before OnInitialized so the module's views, dialogs and
            // services are registered when it initializes.
            module.RegisterTypes(container);
            module.OnInitialized(container);

            MainWindow = container.Instance.Resolve<MainWindow>();
            MainWindow.Show();
        }

        /// <summary>Registers each public class X of the assembly under its interface IX.</summary>
        private static void RegisterImplementations(IUnityContainer container, Assembly assembly)
        {
            foreach (Type type in assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract))
            {
                Type contract = type.GetInterface("I" + type.Name);
                if (contract != null)
                    container.RegisterType(contract, type);
            }
        }
    }
}
