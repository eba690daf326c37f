/*
 * Declares the custom-column operations the editor window uses: checking a name, adding a
 * template, saving, and fetching the current list.
 */
using System.Collections.Generic;

using LiveCharts.Wpf;


using ZALRIREN.Framework.Components;

namespace ZALRIREN.Plugins.PortfolioPanorama.View
{
    internal interface IPortfolioPanoramaDataService
    {
        bool CheckCustomColumnName(string name);

        bool SaveCustomColumns();

        bool AddCustomColumns(UnBoundTemplate template);

        List<UnBoundTemplate> SelectCustomColumns();
    }
}
