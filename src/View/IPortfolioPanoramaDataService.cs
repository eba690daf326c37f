using System.Collections.Generic;

using LiveCharts.Wpf;


using ZALRIREN.Framework.Components;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    /// <summary>
    /// Custom column store used by the expression editor dialog.
    /// </summary>
    internal interface IPortfolioPanoramaDataService
    {
        bool CheckCustonColumnName(string name);

        bool SaveCustonColumns();

        bool AddCustonColumns(UnBoundTemplate template);

        List<UnBoundTemplate> SelectCustonColumns();
    }
}
