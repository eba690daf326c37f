using System.Windows;
using System.Windows.Controls;
using ZALRIREN.Framework.FCClientInfrastructure.Wpf;

namespace ZALRIREN.Plugins.PortfolioPanorama.Controls
{
    /// <summary>
    /// Runs the view model's OnLoaded and OnUnLoaded when the control is loaded and unloaded.
    /// </summary>
    public class MUserControl : UserControl
    {
        public MUserControl()
        {
            Loaded += (sender, args) => (DataContext as FCViewModelBase)?.RaiseLoaded();
            Unloaded += (sender, args) => (DataContext as FCViewModelBase)?.RaiseUnLoaded();
        }
    }
}
