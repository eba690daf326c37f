/*
 * Code-behind for a user control whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class PieChartView : UserControl
    {

        public PieChartView()
        {
            InitializeComponent();
        }
    }
}
