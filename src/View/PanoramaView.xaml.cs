using Hundsun.Framework.Api;
using Hundsun.Framework.PluginBase;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.Configuration.Management;
using ZALRIREN.Framework.DataCenter;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class PanoramaView
    {
        private readonly ILoggerContext _logger;

        public PanoramaView(ILoggerContext loggerContext, IDataCenterContext dataCenterContext, IConfigurationProvider configurationProvider, Plugin plugin)
        {
            // InitializeComponent must come first. devPanel, datePicker and RightPanel are named
            // XAML elements and are null before it runs.
            InitializeComponent();

            var vm = new PanoramaViewModel(loggerContext, dataCenterContext, configurationProvider, devPanel.control, datePicker, plugin);
            DataContext = vm;
            _logger = loggerContext;

            var view = new TrendencyChartView(loggerContext);
            // This places the chart in row index 5 of RightPanel. Which row it ends up in depends
            // on RightPanel's row definitions.
            view.SetValue(Grid.RowProperty, 5);
            RightPanel.Children.Add(view);
        }
    }
}
