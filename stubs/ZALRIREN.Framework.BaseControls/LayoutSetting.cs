// Stand-in for the host framework's layout-template dialog: a window that lists the templates,
// shows the layout content and saves to the chosen template or under a new name.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Alnonex.Framework.Api;
using Alnonex.Framework.Utility;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.FCClientInfrastructure.Wpf;

namespace ZALRIREN.Framework.Components
{
    public abstract class LayoutSettingViewModel : FCViewModelBase
    {
        protected bool _contentLoaded;
        private readonly IPortfolioService _service;
        private ConcurrentDictionary<string, TemplateInfo> _collection;
        private TemplateInfo _selectedTemplate;

        protected LayoutSettingViewModel(ILoggerContext loggerContext, IPortfolioService service) : base(loggerContext)
        {
            _service = service;
        }

        public ObservableCollection<TemplateInfo> Templates { get; } = new ObservableCollection<TemplateInfo>();

        /// <summary>Choosing another template runs ProcessTemplateChanged.</summary>
        public TemplateInfo SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                if (SetProperty(ref _selectedTemplate, value) && value != null)
                {
                    ProcessTemplateChanged();
                }
            }
        }

        /// <summary>When set, saving stores the layout under this name.</summary>
        public string NewTemplateName { get; set; }

        /// <summary>Lists the templates and selects the named one, without ProcessTemplateChanged.</summary>
        protected void CreateCollections(string templateName, ConcurrentDictionary<string, TemplateInfo> collection)
        {
            _collection = collection;
            Templates.UpdateEx(collection.Values.OrderBy(x => x.VisibleIndex));
            collection.TryGetValue(templateName ?? string.Empty, out _selectedTemplate);
            OnPropertyChanged(nameof(SelectedTemplate));
        }

        /// <summary>The template of this name, added as a copy of the selected one when missing.</summary>
        protected TemplateInfo GetOrAdd(string templateName, ConcurrentDictionary<string, TemplateInfo> collection)
        {
            return collection.GetOrAdd(templateName, key => new TemplateInfo
            {
                TemplateName = key,
                VisibleIndex = collection.Count,
                TextCollection = BuildColection(SelectedTemplate.TextCollection)
            });
        }

        protected ObservableCollection<ITextInfo> BuildColection<T>(IEnumerable<T> source) where T : ITextInfo
        {
            return new ObservableCollection<ITextInfo>(source.Select(x => x.Clone()));
        }

        /// <summary>
        /// Saves into the selected template or, under a new name, into a new one that is then
        /// selected; the saved name is written to the layout data that owns the templates.
        /// </summary>
        public bool SaveTemplate()
        {
            var name = NewTemplateName?.Trim();
            if (SelectedTemplate == null)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(name) && name != SelectedTemplate.TemplateName)
            {
                AddToCollection(name);
                // The new template takes the edits as they are, so no ProcessTemplateChanged.
                _selectedTemplate = _collection[name];
            }
            if (!Save())
            {
                return false;
            }
            var owner = new[] { _service.LayoutData, _service.CatalogueLayoutData }.FirstOrDefault(x => x?.Collection == _collection);
            if (owner != null)
            {
                owner.TemplateName = SelectedTemplate.TemplateName;
            }
            return true;
        }

        protected abstract void AddToCollection(string newTemplateName);

        protected abstract bool Save();

        protected abstract void ProcessTemplateChanged();
    }

    /// <summary>The framework's own detail layout: the fields of the chosen template.</summary>
    internal class FieldLayoutViewModel : LayoutSettingViewModel
    {
        private readonly IPortfolioService _service;

        public FieldLayoutViewModel(ILoggerContext loggerContext, IPortfolioService service) : base(loggerContext, service)
        {
            _service = service;
        }

        public ObservableCollection<ITextInfo> Fields { get; } = new ObservableCollection<ITextInfo>();

        protected override void OnLoaded()
        {
            if (_contentLoaded)
            {
                return;
            }
            CreateCollections(_service.LayoutData.TemplateName, _service.LayoutData.Collection);
            ProcessTemplateChanged();
            _contentLoaded = true;
        }

        protected override void AddToCollection(string newTemplateName) => GetOrAdd(newTemplateName, _service.LayoutData.Collection);

        protected override bool Save()
        {
            SelectedTemplate.TextCollection = BuildColection(Fields);
            return true;
        }

        protected override void ProcessTemplateChanged() => Fields.UpdateEx(SelectedTemplate?.TextCollection);
    }

    public class LSWndBuilder
    {
        /// <summary>A layout dialog showing the content over the view model.</summary>
        public LSWnd BuildWith(FrameworkElement content, LayoutSettingViewModel viewModel)
        {
            content.DataContext = viewModel;
            return new LSWnd(content, viewModel);
        }

        /// <summary>The framework's own dialog for the service's detail layout.</summary>
        public LSWnd BuildWith(ILoggerContext loggerContext, IPortfolioService service)
        {
            var viewModel = new FieldLayoutViewModel(loggerContext, service);
            var fields = new ListBox { DisplayMemberPath = nameof(ITextInfo.Header) };
            fields.SetBinding(ItemsControl.ItemsSourceProperty, nameof(FieldLayoutViewModel.Fields));
            var dialog = BuildWith(fields, viewModel);
            viewModel.RaiseLoaded();
            return dialog;
        }
    }

    public class LSWnd : ZalrirenWindow
    {
        internal LSWnd(FrameworkElement content, LayoutSettingViewModel viewModel)
        {
            Title = "布局设置";
            DataContext = viewModel;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var templates = new ComboBox { DisplayMemberPath = nameof(TemplateInfo.TemplateName), Margin = new Thickness(0, 0, 0, 8) };
            templates.SetBinding(ItemsControl.ItemsSourceProperty, nameof(LayoutSettingViewModel.Templates));
            templates.SetBinding(Selector.SelectedItemProperty, nameof(LayoutSettingViewModel.SelectedTemplate));
            var newName = new TextBox { MinWidth = 160, Margin = new Thickness(8, 0, 8, 0) };
            newName.SetBinding(TextBox.TextProperty, new Binding(nameof(LayoutSettingViewModel.NewTemplateName)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var save = new Button { Content = "保存", MinWidth = 80, IsDefault = true };
            save.Click += (sender, args) =>
            {
                if (viewModel.SaveTemplate())
                {
                    DialogResult = true;
                }
            };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(new TextBlock { Text = "另存为", VerticalAlignment = VerticalAlignment.Center });
            buttons.Children.Add(newName);
            buttons.Children.Add(save);
            buttons.Children.Add(new Button { Content = "取消", MinWidth = 80, IsCancel = true, Margin = new Thickness(8, 0, 0, 0) });
            var root = new DockPanel { Margin = new Thickness(10) };
            DockPanel.SetDock(templates, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(templates);
            root.Children.Add(buttons);
            root.Children.Add(content);
            Content = root;
        }

        /// <summary>Shows the dialog; true when a layout was saved.</summary>
        public bool Exce() => ShowDialog() == true;
    }
}
