/*
 * Builds the trend chart control. It loads its layout, then sets a TrendencyViewModel as the data
 * context, handing it the chart element found inside the markup.
 */
using Alnonex.Framework.Api;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class TrendencyChartView : UserControl
    {
        /// <summary>
        /// 趋势图表
        /// </summary>
        /// <param name="loggerContext"></param>
        public TrendencyChartView(ILoggerContext loggerContext)
        {
            InitializeComponent();
            // view.chartView.chart is reached through named XAML elements, which are only assigned
            // by InitializeComponent. Creating the view model before that call would hit a null
            // reference.
            DataContext = new TrendencyViewModel(loggerContext, view.chartView.chart);
        }
    }
}
