// Stand-in for LiveCharts.Wpf 0.9 (not served here): series, values, mappers, axes with sections
// and the point lookups this project calls, worked out from the values. It draws nothing; the
// tooltip is a plain WPF tooltip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LiveCharts.Configurations;

namespace LiveCharts
{
    public enum AxisOrientation { X, Y }

    public class ChartPoint
    {
        public double X { get; set; }

        public double Y { get; set; }

        public object Instance { get; set; }

        public ISeriesView SeriesView { get; set; }
    }

    public interface IChartValues : IList
    {
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public ChartValues(IEnumerable<T> values) : base(values)
        {
        }
    }

    public interface ISeriesView
    {
        string Title { get; }

        IChartValues Values { get; }

        /// <summary>The points of the values, mapped by the series' configuration.</summary>
        IEnumerable<ChartPoint> Points { get; }

        ChartPoint ClosestPointTo(double value, AxisOrientation orientation);
    }

    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }
}

namespace LiveCharts.Configurations
{
    public interface IPointMapper
    {
        ChartPoint Map(object instance, int index);
    }

    public class CartesianMapper<T> : IPointMapper
    {
        private Func<T, int, double> _x = (value, index) => index;
        private Func<T, double> _y = value => Convert.ToDouble(value);

        public CartesianMapper<T> X(Func<T, int, double> x)
        {
            _x = x;
            return this;
        }

        public CartesianMapper<T> Y(Func<T, double> y)
        {
            _y = y;
            return this;
        }

        public ChartPoint Map(object instance, int index) => new ChartPoint { X = _x((T)instance, index), Y = _y((T)instance), Instance = instance };
    }

    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>() => new CartesianMapper<T>();
    }
}

namespace LiveCharts.Wpf
{
    public abstract class Series : FrameworkElement, ISeriesView
    {
        public string Title { get; set; }

        public IChartValues Values { get; set; }

        /// <summary>The mapper of the values (Mappers.Xy); plain numbers without one.</summary>
        public object Configuration { get; set; }

        public bool DataLabels { get; set; }

        public Brush Fill { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        public double PointGeometrySize { get; set; }

        public IEnumerable<ChartPoint> Points
        {
            get
            {
                var mapper = Configuration as IPointMapper ?? new CartesianMapper<object>();
                return (Values ?? new ChartValues<object>(new object[0])).Cast<object>().Select((value, index) =>
                {
                    var point = mapper.Map(value, index);
                    point.SeriesView = this;
                    return point;
                }).ToList();
            }
        }

        public ChartPoint ClosestPointTo(double value, AxisOrientation orientation)
        {
            return Points.OrderBy(p => Math.Abs((orientation == AxisOrientation.X ? p.X : p.Y) - value)).FirstOrDefault();
        }
    }

    public class LineSeries : Series
    {
        public double LineSmoothness { get; set; }
    }

    public class AxisSection : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double), typeof(AxisSection));

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelsProperty =
            DependencyProperty.Register(nameof(Labels), typeof(IList<string>), typeof(Axis));

        public static readonly DependencyProperty LabelFormatterProperty =
            DependencyProperty.Register(nameof(LabelFormatter), typeof(Func<double, string>), typeof(Axis));

        public Axis()
        {
            Sections.CollectionChanged += (sender, args) =>
            {
                // Sections become logical children, so they take the data context.
                foreach (var item in args.NewItems ?? new object[0])
                {
                    AddLogicalChild(item);
                }
            };
        }

        public IList<string> Labels { get => (IList<string>)GetValue(LabelsProperty); set => SetValue(LabelsProperty, value); }

        public Func<double, string> LabelFormatter { get => (Func<double, string>)GetValue(LabelFormatterProperty); set => SetValue(LabelFormatterProperty, value); }

        public ObservableCollection<AxisSection> Sections { get; } = new ObservableCollection<AxisSection>();
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
    }

    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart));

        public CartesianChart()
        {
            AxisX.CollectionChanged += Adopt;
            AxisY.CollectionChanged += Adopt;
        }

        private readonly ToolTip _toolTip = new ToolTip();

        /// <summary>Axes become logical children, so they take the data context.</summary>
        private void Adopt(object sender, NotifyCollectionChangedEventArgs args)
        {
            foreach (var item in args.NewItems ?? new object[0])
            {
                AddLogicalChild(item);
            }
        }

        public SeriesCollection Series { get => (SeriesCollection)GetValue(SeriesProperty); set => SetValue(SeriesProperty, value); }

        public AxesCollection AxisX { get; } = new AxesCollection();

        public AxesCollection AxisY { get; } = new AxesCollection();

        /// <summary>Turns a position on the chart into axis units over the span of the values.</summary>
        public Point ConvertToChartValues(Point point)
        {
            var points = (Series ?? new SeriesCollection()).SelectMany(s => s.Points).ToList();
            if (points.Count == 0 || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return point;
            }
            // This stub stretches the span of all series' points over the whole control, with Y
            // growing upward; LiveCharts uses the axes' ranges and the draw margin. E.g. with
            // width 400 and X values from 0 to 10, position 200 becomes 5.
            double minX = points.Min(p => p.X), maxX = points.Max(p => p.X), minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
            return new Point(minX + point.X / ActualWidth * (maxX - minX), maxY - point.Y / ActualHeight * (maxY - minY));
        }

        /// <summary>Redraws the chart; this stand-in draws nothing, so only bindings are refreshed.</summary>
        public void Update(bool restartView, bool force)
        {
            InvalidateVisual();
        }

        /// <summary>Shows the point's series and value as the chart's tooltip.</summary>
        public void ShowDataToopTip(FrameworkElement sender, ChartPoint point, bool open)
        {
            _toolTip.PlacementTarget = sender;
            _toolTip.Content = $"{point.SeriesView?.Title}: {point.Y:N2}";
            _toolTip.IsOpen = open;
        }

        public void HideTooltip(bool close)
        {
            _toolTip.IsOpen = !close;
        }
    }
}
