/*
 * Hosts the portfolio panorama screen in the plugin framework. The constructor keeps the injected
 * context, theme manager, logger, data-center context and configuration provider. ProvideView
 * builds one PanoramaView on its first call and returns it afterwards. OnCreated aborts creation
 * with an exception when the context reports no authorized session.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Controls;

using Alnonex.Framework.Api;
using Alnonex.Framework.PluginBase;

using ZALRIREN.Framework.ThemeManagement;
using ZALRIREN.Framework.DataCenter;
using ZALRIREN.Plugins.PortfolioPanorama.View;
using ZALRIREN.Framework.Configuration.Management;

namespace ZALRIREN.Plugins.PortfolioPanorama
{
    public class PortfolioPanoramaPlugin : Plugin
    {
        private PanoramaView _currentView;
        private readonly IContext _context;
        private readonly IThemeManager _themeMgr;
        private readonly ILoggerContext _logger;
        private readonly IDataCenterContext _datacenterCtx;
        private readonly IConfigurationProvider _configurationProvider;

        public PortfolioPanoramaPlugin(IContext context, IThemeManager themeManager, ILoggerContext loggerContext, IDataCenterContext dataCenterContext, IConfigurationProvider configurationProvider)
        {
            _context = context;
            _themeMgr = themeManager;
            _logger = loggerContext;
            _datacenterCtx = dataCenterContext;
            _configurationProvider = configurationProvider;
        }

        protected override Control ProvideView()
        {
            // The view receives the logger, the data-center context, the configuration provider
            // and this plugin itself, and the cached instance is reused on every later call.
            return _currentView ?? (_currentView = new PanoramaView(_logger, _datacenterCtx, _configurationProvider, this));
        }

        protected override void OnCreated(object sender, EventArgs args)
        {
            base.OnCreated(sender, args);
            // This runs after base.OnCreated, so the base creation logic has already run when the
            // check fails.
            if (!_context.VerifyAuthorization())
            {
                throw new InvalidOperationException("Please login the system before any operation");
            }
        }
    }
}
