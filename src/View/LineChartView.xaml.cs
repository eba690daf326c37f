/*
 * Code-behind for the line chart view; it only builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    /// <summary>
    /// LineChartView.xaml 的交互逻辑
    /// </summary>
    public partial class LineChartView : UserControl
    {
        public LineChartView()
        {
            InitializeComponent();
        }
    }
}
