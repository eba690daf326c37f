/*
 * Builds the structural analysis control. It loads its layout, then sets a StructuralViewModel as
 * the data context, passing the logger and this control.
 */
using Alnonex.Framework.Api;
using ZALRIREN.Plugins.PortfolioPanorama.Controls;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    public partial class StructuralView : MUserControl
    {
        /// <summary>
        /// 结构分析界面
        /// </summary>
        /// <param name="loggerContext"></param>
        public StructuralView(ILoggerContext loggerContext)
        {
            InitializeComponent();
            // The view model is created after InitializeComponent, so the control it receives
            // already has its layout built.
            DataContext = new StructuralViewModel(loggerContext,this);
        }
    }
}
