/*
 * Code-behind for the bond availability view: after building the XAML content, it sets a new
 * BondAvailabilityViewModel, created with the given logger, as the data context.
 */
using System.Windows.Controls;
using Alnonex.Framework.Api;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    /// <summary>
    /// BondAvailabilityView.xaml 的交互逻辑
    /// </summary>
    public partial class BondAvailabilityView : UserControl
    {
        private readonly ILoggerContext _logger;
        public BondAvailabilityView(ILoggerContext loggerContext)
        {
            InitializeComponent();
            DataContext = new BondAvailabilityViewModel(loggerContext);
        }
    }
}
