// Example host: does the host framework's part for the two plug-ins. It signs in with the user
// name given on the command line (a sign-in stand-in, nothing more), creates each plug-in through
// the plug-in base and shows its view in a window, and opens the plug-in of a menu on request.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Alnonex.Framework.Api;
using Alnonex.Framework.PluginBase;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.Configuration;
using ZALRIREN.Framework.Configuration.Management;
using ZALRIREN.Framework.DataCenter;
using ZALRIREN.Framework.ThemeManagement;
using ZALRIREN.Plugins.PortfolioPanorama;

namespace Host
{
    /// <summary>
    /// The plug-ins get this one object for every constructor argument except the logger, so each
    /// interface member below answers for all of those roles.
    /// </summary>
    internal class Program : IPluginHost, IContext, IThemeManager, IDataCenterContext, IGlobalData, IConfigurationProvider
    {
        private readonly string _user;
        private readonly ILoggerContext _logger = new LoggerContext();
        private readonly Dictionary<string, Func<Plugin>> _plugins;
        /// <summary>
        /// Menus are keyed by code, and each code is also a key of _plugins, which Open relies on.
        /// </summary>
        private readonly Dictionary<string, MenuInfo> _menus = new Dictionary<string, MenuInfo>
        {
            ["PortfolioPanorama"] = new MenuInfo { Code = "PortfolioPanorama", Name = "组合全景" },
            ["BondAvailability"] = new MenuInfo { Code = "BondAvailability", Name = "债券可用明细查询" },
        };

        private Program(string user)
        {
            _user = user;
            // These are factories, not instances: each lambda builds a new plug-in only when
            // invoked, handing it this host and the shared _logger.
            _plugins = new Dictionary<string, Func<Plugin>>
            {
                ["PortfolioPanorama"] = () => new PortfolioPanoramaPlugin(this, this, _logger, this, this),
                ["BondAvailability"] = () => new BondAvailabilityPlugin(this, this, _logger, this),
            };
        }

        /// <summary>Usage: Host.exe &lt;user&gt;</summary>
        [STAThread]
        private static int Main(string[] args)
        {
            var app = new Application();
            // The accent brush goes into application resources before any window exists, so
            // plug-in views that look up this key find it.
            app.Resources[ZalrirenColors.Accent] = new SolidColorBrush(Color.FromRgb(0x29, 0x6B, 0xFF));
            // Without an argument the user is null, and VerifyAuthorization then returns false.
            var host = new Program(args.Length > 0 ? args[0] : null);
            try
            {
                // Both plug-ins open at start. An InvalidOperationException from either one skips
                // the message loop, writes its message to standard error and exits with 1.
                host.Open(host._menus["PortfolioPanorama"], null);
                host.Open(host._menus["BondAvailability"], null);
            }
            catch (InvalidOperationException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            // Run blocks while windows are open and returns the application's exit code.
            return app.Run();
        }

        private void Open(MenuInfo menu, string baseUrl)
        {
            // menu.Code must be a key of _plugins; any other code throws KeyNotFoundException.
            var plugin = Plugin.Create(_plugins[menu.Code], this);
            // A null baseUrl gives the menu name alone as the title, e.g. 组合全景; otherwise the base
            // URL follows the name after a dash.
            new Window { Title = baseUrl == null ? menu.Name : $"{menu.Name} - {baseUrl}", Content = plugin.View, Width = 1280, Height = 860 }.Show();
        }

        public Task OpenPluginAsync(PluginItem item)
        {
            // Opening is synchronous, so the returned task is already complete.
            Open(item.Menu, item.BaseUrl);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Any non-blank user name counts as authorized; null, empty or all-space names do not.
        /// </summary>
        public bool VerifyAuthorization() => !string.IsNullOrWhiteSpace(_user);

        public IGlobalData GlobalData => this;

        /// <summary>
        /// A null or unknown code gives null instead of throwing.
        /// </summary>
        public MenuInfo GetMenu(string code) => code != null && _menus.TryGetValue(code, out var menu) ? menu : null;

        public T GetConfig<T>() where T : class
        {
            // Only WebApplicationConfig is served, read anew from appSettings on each call; a
            // missing key gives a null base URL, and any other type gives null.
            return typeof(T) == typeof(WebApplicationConfig)
                ? new WebApplicationConfig { WebApplicationBaseUrl = ConfigurationManager.AppSettings["WebApplicationBaseUrl"] } as T
                : null;
        }
    }
}
