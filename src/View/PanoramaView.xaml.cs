/*
 * Hosts the portfolio panorama screen. The constructor builds a PanoramaViewModel from the
 * injected services, the plugin, and two controls named in the XAML, and makes it the data
 * context. It then adds a trend chart view and a structural view to the right-hand panel. It also
 * redraws the title list whenever the view model announces a new Titles value. Buttons route to
 * RunCommand, which executes whatever ICommand they carry in their Tag.
 */
using Alnonex.Framework.Api;
using Alnonex.Framework.PluginBase;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.Configuration.Management;
using ZALRIREN.Framework.DataCenter;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class PanoramaView
    {
        private readonly ILoggerContext _logger;

        public PanoramaView(ILoggerContext loggerContext, IDataCenterContext dataCenterContext, IConfigurationProvider configurationProvider, Plugin plugin)
        {
            // InitializeComponent must run first, because devPanel, datePicker, RightPanel and
            // titleList are fields set by the XAML and stay null until then.
            InitializeComponent();

            var vm = new PanoramaViewModel(loggerContext, dataCenterContext, configurationProvider, devPanel.control, datePicker, plugin);
            DataContext = vm;
            _logger = loggerContext;

            // Each child view is placed by its Grid.Row value: the trend chart goes in row 5 and
            // the structural view in row 4. The order in which they are added does not decide
            // their position.
            var view = new TrendencyChartView(loggerContext);
            view.SetValue(Grid.RowProperty, 5);
            RightPanel.Children.Add(view);

            var structuralView = new StructuralView(loggerContext);
            structuralView.SetValue(Grid.RowProperty, 4);
            RightPanel.Children.Add(structuralView);

            // Titles is one list announced again on each change, so the shown list is redrawn.
            vm.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(vm.Titles))
                {
                    titleList.Items.Refresh();
                }
            };
        }

        /// <summary>
        /// Runs the command held in the sender's Tag.
        /// </summary>
        private void RunCommand(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.Tag as ICommand)?.Execute(null);
        }
    }
}
