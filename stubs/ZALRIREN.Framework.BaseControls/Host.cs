// Stand-in for the host client framework's plug-in contracts (login, logging, theme, data
// center, configuration and plug-in base). The real framework cannot be had here; the host that
// loads the plug-ins implements these interfaces (see examples/Host).
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Controls;
using ZALRIREN.Framework.DataCenter;

namespace Alnonex.Framework.Api
{
    public interface IContext
    {
        /// <summary>True when a user has logged in.</summary>
        bool VerifyAuthorization();
    }

    public interface ILogger
    {
        void Error(Exception exception);
    }

    public interface ILoggerContext
    {
        ILogger Logger { get; }
    }

    /// <summary>
    /// Writes errors to the trace listeners.
    /// </summary>
    public class LoggerContext : ILoggerContext, ILogger
    {
        public ILogger Logger => this;

        public void Error(Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }
    }
}

namespace Alnonex.Framework.PluginBase
{
    /// <summary>
    /// The host's side of a plug-in: it opens the plug-in behind a menu.
    /// </summary>
    public interface IPluginHost
    {
        Task OpenPluginAsync(PluginItem item);
    }

    public abstract class Plugin
    {
        private IPluginHost _host;

        /// <summary>
        /// The host's creation path: builds the plug-in, hands it the host and runs OnCreated, whose
        /// exception refuses the creation.
        /// </summary>
        public static T Create<T>(Func<T> factory, IPluginHost host) where T : Plugin
        {
            var plugin = factory();
            plugin._host = host;
            plugin.OnCreated(plugin, EventArgs.Empty);
            return plugin;
        }

        /// <summary>The view the host shows for this plug-in.</summary>
        public Control View => ProvideView();

        protected abstract Control ProvideView();

        protected virtual void OnCreated(object sender, EventArgs args)
        {
        }

        /// <summary>Asks the host to open the plug-in of a menu.</summary>
        public Task OpenPluginAsync(PluginItem item)
        {
            return _host == null ? Task.CompletedTask : _host.OpenPluginAsync(item);
        }
    }

    public class PluginItem
    {
        public MenuInfo Menu { get; private set; }

        public string BaseUrl { get; private set; }

        public static PluginItem CreatePluginItem(MenuInfo menu, string baseUrl)
        {
            return new PluginItem { Menu = menu, BaseUrl = baseUrl };
        }
    }
}

namespace ZALRIREN.Framework.ThemeManagement
{
    public interface IThemeManager
    {
    }
}

namespace ZALRIREN.Framework.DataCenter
{
    public class MenuInfo
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }

    public interface IGlobalData
    {
        /// <summary>The menu with this code, or null.</summary>
        MenuInfo GetMenu(string code);
    }

    public interface IDataCenterContext
    {
        IGlobalData GlobalData { get; }
    }
}

namespace ZALRIREN.Framework.Configuration
{
    public class WebApplicationConfig
    {
        public string WebApplicationBaseUrl { get; set; }
    }
}

namespace ZALRIREN.Framework.Configuration.Management
{
    public interface IConfigurationProvider
    {
        T GetConfig<T>() where T : class;
    }
}
