/*
 * Builds five fixed pie-chart points, gives each a Rate equal to its percentage of the total, and
 * then divides each amount by 10000. PieItems exposes the points for binding.
 */
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;
using Alnonex.Framework.Api;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings;
using LiveCharts;
using LiveCharts.Wpf;
using ZALRIREN.Framework.DataCenter;
using System.Collections.ObjectModel;
using ZALRIREN.Plugins.PortfolioPanorama.ModelExtend;
using System.Collections.Concurrent;
using Alnonex.Framework.Utility;
using ZALRIREN.Framework.Components;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.Configuration;
using ZALRIREN.Framework.ThemeManagement;
using System.Windows.Controls;

namespace ZALRIREN.Plugins.PortfolioPanorama.ViewModel
{
    internal class StructuralViewModel : CommandViewModel
    {
        readonly ObservableCollection<DataPoint> _pieItems;
        public StructuralViewModel(ILoggerContext loggerContext, DependencyObject root) : base(loggerContext, root)
        {
            _pieItems = new ObservableCollection<DataPoint>();

            PieItems.Add(new DataPoint("债券1", 142345));
            PieItems.Add(new DataPoint("债券2", 266344));
            PieItems.Add(new DataPoint("债券3", 631359));
            PieItems.Add(new DataPoint("债券4", 120007));
            PieItems.Add(new DataPoint("债券5", 120007));
            // The total is taken once, from the unscaled amounts, before the loop. With these
            // values it is 1,280,062, so the third point's Rate is 631359 / 1,280,062 times 100.
            var sum = PieItems.Sum(x=>x.Value);
            foreach (var item in PieItems)
            {
                item.Rate = (float)(item.Value  / sum) * 100;
                // Scaling comes after Rate is set, so each Rate still reflects the raw amount.
                item.Value = item.Value / 10000;
            }
        }

        public ObservableCollection<DataPoint> PieItems => _pieItems;
        protected override void OnLoaded()
        {
            // Later Loaded events return here, so anything placed after the flag runs only on the
            // first load.
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
        }
    }
}
