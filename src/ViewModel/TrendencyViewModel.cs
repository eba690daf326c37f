/*
 * Drives a LiveCharts line chart of five fixed series. The constructor builds TrendencyLineSeries
 * data from seeded random values, takes shared X-axis labels from the first series, and wraps each
 * series in a LineSeries that maps point index to X and Value to Y. Mouse commands turn the cursor
 * into chart coordinates, move an X-axis section to the nearest point, and show or hide the
 * tooltip. The field-change command rewrites every point's Value in place and redraws, and the
 * export command renders the chart control to a PNG file and offers to open it.
 */
using DevExpress.Mvvm;
using Alnonex.Framework.Api;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.FCClientInfrastructure.Wpf;
using ZALRIREN.Framework.Utility;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings;
using ZALRIREN.Plugins.PortfolioPanorama.ViewModel;
using ZALRIREN.Framework.Configuration;

namespace ZALRIREN.Plugins.PortfolioPanorama.ViewModel
{
    public class TrendencyViewModel : FCViewModelBase
    {
        const ushort LeftMargin = 6;
        /// <summary>
        /// The constructor creates one series per brush, so the length of this array sets both the
        /// number of series and their colours.
        /// </summary>
        readonly Brush[] _brushes = new Brush[] { new SolidColorBrush(Color.FromRgb(0x29, 0x6B, 0xFF)),
            new SolidColorBrush(Color.FromRgb(0xDB, 0x38, 0x3D)), new SolidColorBrush(Color.FromRgb(0x2C, 0xAA, 0x69)),
            new SolidColorBrush(Color.FromRgb(0xF0, 0xB4, 0x3B)), new SolidColorBrush(Color.FromRgb(0x59, 0x31, 0xFC))};
        ICollection<TrendencyLineSeries> _trendencyLineSeries;

        readonly ICommand _mouseMoveCommand;
        readonly ICommand _mouseLeaveCommand;
        readonly ICommand _changeChartFieldCommand;
        readonly ICommand _exportCommand;



        Dictionary<string, string> _checkField;
        double _yPointer;
        List<string> _xLabels;
        object _mapper;
        readonly LiveCharts.Wpf.CartesianChart _chart;
        bool _contentLoaded;

        public TrendencyViewModel(ILoggerContext loggerContext, LiveCharts.Wpf.CartesianChart chart) : base(loggerContext)
        {
            _chart = chart;
            _mouseMoveCommand = new DelegateCommand<MouseEventArgs>(HandleMouseMove);
            _mouseLeaveCommand = new DelegateCommand(HandleMouseLeave);
            _changeChartFieldCommand = new DelegateCommand(HandleChangeField);
            _exportCommand = new DelegateCommand(HandleExport);

            // Key and value are the same text in every entry. SelectedTitle starts as the value of
            // the dictionary's First() entry.
            _checkField = new Dictionary<string, string>();
            _checkField.Add("名义本金", "名义本金");
            _checkField.Add("市值", "市值");
            _checkField.Add("累计损益", "累计损益");
            _checkField.Add("已实现损益", "已实现损益");
            _checkField.Add("未实现损益", "未实现损益");
            _checkField.Add("到期收益率", "到期收益率");
            _checkField.Add("资金收益率", "资金收益率");
            SelectedTitle = CheckField.First().Value;

            _trendencyLineSeries = new Collection<TrendencyLineSeries>();
            SeriesCollection = new SeriesCollection();
            XLabels = new List<string>();
            YFormatter = value => value.ToString("N2");
            // Points are placed by their index in the series, not by Day. The labels in XLabels
            // line up with the points only because every series uses the same days in the same
            // order.
            Mapper = Mappers.Xy<TrendencyLine>().X((v, i) => i).Y(v => v.Value);

            // The counter is pre-incremented inside the loop, so the series names end in 1 through
            // 5 in brush order.
            int bondNumber = 0;
            foreach (var brush in _brushes)
            {
                TrendencyLineSeries.Add(new TrendencyLineSeries
                {
                    Values = new Collection<TrendencyLine>()
                    {
                        new TrendencyLine()
                        {
                            // _random is a field initializer, so it already exists when this body
                            // runs. Its fixed seed gives the same values on every run, and Next(n)
                            // returns 0 to n - 1.
                            Day = new DateTime(2022, 6, 1),
                            Value = _random.Next(200),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 3),
                            Value = _random.Next(100),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 5),
                            Value = _random.Next(300),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 10),
                            Value = _random.Next(600),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 12),
                            Value = _random.Next(400),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 18),
                            Value = _random.Next(900),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 20),
                            Value = _random.Next(300),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 22),
                            Value = _random.Next(600),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 24),
                            Value = _random.Next(400),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        new TrendencyLine()
                        {
                            Day = new DateTime(2022, 6, 28),
                            Value = _random.Next(900),
                            RiseFall = 3.18f,
                            MarketValue=1000,
                        },
                        },
                    Brush = brush,
                    Name = $"债券{++bondNumber}",
                });
            }

            // X轴的文字Label
            foreach (var item in TrendencyLineSeries.First().Values)
            {
                // Labels come only from the first series and are formatted as month/day.
                XLabels.Add(item.Day.ToString("MM/dd"));
            }

            foreach (var item in TrendencyLineSeries)
            {
                // ChartValues copies the references, so each LineSeries holds the same
                // TrendencyLine objects as TrendencyLineSeries. Configuration = Mapper applies the
                // index-to-X mapping.
                SeriesCollection.Add(
                    new LineSeries
                    {
                        Title = item.Name,
                        DataLabels = false,
                        Fill = System.Windows.Media.Brushes.Transparent,
                        LineSmoothness = 0,
                        StrokeThickness = 2,
                        Stroke = item.Brush,
                        Configuration = Mapper,
                        PointGeometrySize = 0,
                        Values = new ChartValues<TrendencyLine>(item.Values)
                    }
                );
            }

        }

        public ICollection<TrendencyLineSeries> TrendencyLineSeries { get => _trendencyLineSeries; }
        public Dictionary<string, string> CheckField { get => _checkField; }
        public ICommand MouseMoveCommand { get => _mouseMoveCommand; }
        public ICommand MouseLeaveCommand { get => _mouseLeaveCommand; }
        public ICommand ChangeChartFieldCommand { get => _changeChartFieldCommand; }
        public ICommand ExportCommand { get => _exportCommand; }

        bool _isEmpty;
        public bool IsEmpty { get { return _isEmpty; } set { SetProperty(ref _isEmpty, value); } }


        ChartPoint _selectedChartPoint;
        public LiveCharts.ChartPoint SelectedChartPoint { get { return _selectedChartPoint; } set { SetProperty(ref _selectedChartPoint, value); } }

        Visibility _tipVisible;
        public Visibility TipVisible { get { return _tipVisible; } set { SetProperty(ref _tipVisible, value); } }
        private string _selectedTitle;
        public string SelectedTitle
        {
            get => _selectedTitle;
            set => SetProperty(ref _selectedTitle, value);
        }

        public SeriesCollection SeriesCollection { get; set; }
        public Func<double, string> YFormatter { get; set; }
        /// <summary>
        /// Starts at -100, the same value HandleMouseLeave writes to YPointer.
        /// </summary>
        double _xPointerRate = -100;
        public double XPointerRate
        {
            get => _xPointerRate;
            set => SetProperty(ref _xPointerRate, value);
        }
        public List<string> XLabels
        {
            get => _xLabels;
            set => SetProperty(ref _xLabels, value);
        }

        public object Mapper { get => _mapper; set => SetProperty(ref _mapper, value); }

        public double YPointer
        {
            get => _yPointer;
            set => SetProperty(ref _yPointer, value);
        }

        protected override void OnLoaded()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
        }

        void HandleMouseMove(MouseEventArgs args)
        {
            // The mouse position is taken in pixels relative to the chart and converted to data
            // coordinates, so YPointer holds a value on the Y-axis scale.
            Point pointToChartArea = args.GetPosition(_chart);
            Point normalizedPoint = _chart.ConvertToChartValues(pointToChartArea);

            YPointer = normalizedPoint.Y;

            //and then we use the model class to determine the closest point
            //to the pixel in current chart
            ChartPoint thePoint =
                _chart.Series[0].ClosestPointTo(normalizedPoint.X, AxisOrientation.X);


            // The cast assumes each point's instance is a TrendencyLine. A point whose Value is
            // NaN leaves the section and tooltip where they were.
            if (!double.IsNaN((thePoint.Instance as TrendencyLine).Value))
            {
                // Moving the first section of the first X axis draws the vertical marker. This
                // needs that axis to have at least one section defined.
                _chart.AxisX[0].Sections[0].Value = thePoint.X;
                _chart.ShowDataToopTip(_chart, thePoint, true);
            }
        }
        void HandleMouseLeave()
        {
            YPointer = -100;
            _chart.HideTooltip(true);
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type TChild
        /// in pre-order. A Popup is replaced by its Child, because popup content is not a visual
        /// child of the popup; this lets the search reach tooltip content.
        /// </summary>
        private bool TryFindVisualChildElement<TChild>(DependencyObject parent, out TChild resultElement)
            where TChild : DependencyObject
        {
            resultElement = null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is Popup chartToolTip)
                    child = chartToolTip.Child;

                if (child is TChild)
                {
                    resultElement = child as TChild;
                    return true;
                }

                // A match anywhere under an earlier child wins over later siblings. resultElement
                // stays null when nothing matches.
                if (TryFindVisualChildElement(child, out resultElement))
                    return true;
            }

            return false;
        }
        readonly Random _random = new Random(1000);
        /// <summary>
        /// Values change inside the existing TrendencyLine objects, which the LineSeries share,
        /// rather than through the collection. Update is then called so the chart redraws with
        /// them.
        /// </summary>
        private void HandleChangeField()
        {
            foreach (LineSeries item in SeriesCollection)
            {
                foreach (TrendencyLine subItem in item.Values)
                {
                    subItem.Value = _random.Next(800);
                }
            }
            _chart.Update(false, false);
        }
        private void HandleExport()
        {

            var chartFileName = @"chart.png";
            // The file has a fixed name under PathConstants.RootPath, so each export overwrites
            // the previous one.
            var chartFileFullFileName = System.IO.Path.Combine(ZALRIREN.Framework.Utility.PathConstants.RootPath, chartFileName);
            SaveToPng(_chart, chartFileFullFileName);
            // ExportText is formatted with a newline as its first argument.
            var result = ZalrirenMessageBox.Show(Window.GetWindow(_chart), string.Format(Resources.Strings.zh_Hans.Resources.ExportText, Environment.NewLine));
            if (result == Results.OK)
            {
                // Only an OK answer passes the image path to Process.Start.
                Process.Start(chartFileFullFileName);
            }
        }
        /// <summary>
        /// Chooses PNG and leaves rendering and saving to EncodeVisual, which works with any
        /// BitmapEncoder.
        /// </summary>
        private void SaveToPng(FrameworkElement visual, string fileName)
        {

            var encoder = new PngBitmapEncoder();
            EncodeVisual(visual, fileName, encoder);
        }
        private static void EncodeVisual(FrameworkElement visual, string fileName, BitmapEncoder encoder)
        {
            // The bitmap size is the element's laid-out size, truncated to whole pixels. At 96 DPI
            // one pixel equals one device-independent unit, so the chart must already be laid out
            // with a nonzero size before export.
            var bitmap = new RenderTargetBitmap((int)visual.ActualWidth, (int)visual.ActualHeight, 96, 96, PixelFormats.Pbgra32);

            bitmap.Render(visual);
            var frame = BitmapFrame.Create(bitmap);
            encoder.Frames.Add(frame);

            // File.Create replaces an existing file, and the using block closes the stream after
            // the single frame is written.
            using (var stream = File.Create(fileName))
            {
                encoder.Save(stream);
            }
        }
    }
}
