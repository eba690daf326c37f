/*
 * Code-behind for a chart control whose constructor loads its XAML layout and sets nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class StackedLineChartView
    {

        public StackedLineChartView()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
