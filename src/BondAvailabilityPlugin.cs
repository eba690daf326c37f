/*
 * Hosts the bond availability screen in the plugin framework. The constructor keeps the injected
 * services, ProvideView builds one BondAvailabilityView on its first call and hands back that same
 * control afterwards, and OnCreated stops creation when the context reports no authorized session.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Controls;

using Alnonex.Framework.Api;
using Alnonex.Framework.PluginBase;

using ZALRIREN.Framework.ThemeManagement;
using ZALRIREN.Framework.DataCenter;
using ZALRIREN.Plugins.PortfolioPanorama.View;

namespace ZALRIREN.Plugins.PortfolioPanorama
{
    public class BondAvailabilityPlugin : Plugin
    {
        private BondAvailabilityView _currentView;
        private readonly IContext _context;
        private readonly IThemeManager _themeMgr;
        private readonly ILoggerContext _logger;
        private readonly IDataCenterContext _datacenterCtx;

        public BondAvailabilityPlugin(IContext context, IThemeManager themeManager, ILoggerContext loggerContext, IDataCenterContext dataCenterContext)
        {
            _context = context;
            _themeMgr = themeManager;
            _logger = loggerContext;
            _datacenterCtx = dataCenterContext;
        }

        protected override Control ProvideView()
        {
            // Only the logger reaches the view, and the ?? assignment means later calls never
            // build a second view.
            return _currentView ?? (_currentView = new BondAvailabilityView(_logger));
        }

        protected override void OnCreated(object sender, EventArgs args)
        {
            base.OnCreated(sender, args);
            // The check runs after the base handler, so a failed check shows up as an exception
            // thrown out of creation.
            if (!_context.VerifyAuthorization())
            {
                throw new InvalidOperationException("Please login the system before any operation");
            }
        }
    }
}
