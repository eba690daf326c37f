using ZALRIREN.Plugins.PortfolioPanorama.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class TrendencyView : MUserControl
    {
        public TrendencyView()
        {
            // This loads the XAML-defined content of the control.
            InitializeComponent();
        }
    }
}
