// Stand-in for the host framework's layout components: field definitions, layout templates,
// custom (unbound) columns and the layout data a portfolio service keeps.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZALRIREN.Framework.Components
{
    public interface ITextInfo
    {
        string Header { get; set; }

        string FieldName { get; set; }

        ITextInfo Clone();
    }

    /// <summary>
    /// A detail field with its summary flags, display setting ("N2Setting") and cell style; an
    /// unbound field has an expression instead of a table column.
    /// </summary>
    public class FieldDefinition : ITextInfo
    {
        public string Header { get; set; }

        public string FieldName { get; set; }

        public bool IsTotalSum { get; set; }

        public bool IsGroupSum { get; set; }

        public string TextSetting { get; set; }

        public string CellStyle { get; set; }

        public string UnBoundExpression { get; set; }

        public FieldDefinition Clone() => (FieldDefinition)MemberwiseClone();

        ITextInfo ITextInfo.Clone() => Clone();
    }

    public class TemplateInfo
    {
        public string TemplateName { get; set; }

        public bool IsSystemDefault { get; set; }

        public ObservableCollection<ITextInfo> TextCollection { get; set; }

        /// <summary>Position in template lists.</summary>
        public int VisibleIndex { get; set; }
    }

    public interface IDetailData
    {
        ConcurrentDictionary<string, TemplateInfo> Collection { get; }

        /// <summary>The template a layout dialog works on, and after it the one saved.</summary>
        string TemplateName { get; set; }

        Dictionary<string, List<string>> Indicators { get; }

        ICollection<UnBoundTemplate> UnBoundExpressionCollection { get; }

        void GeneratorDefault(IEnumerable<ITextInfo> source, string defaultName);
    }

    public interface IPortfolioService
    {
        IDetailData LayoutData { get; }

        IDetailData CatalogueLayoutData { get; }
    }

    /// <summary>A custom column: its name, expression and whether its name is being edited.</summary>
    public class UnBoundTemplate : INotifyPropertyChanged
    {
        private string _unBoundName;
        private string _unBoundExpression;
        private bool _showEditor;

        public event PropertyChangedEventHandler PropertyChanged;

        public string UnBoundName { get => _unBoundName; set => Set(ref _unBoundName, value); }

        public string UnBoundExpression { get => _unBoundExpression; set => Set(ref _unBoundExpression, value); }

        public bool ShowEditor { get => _showEditor; set => Set(ref _showEditor, value); }

        public UnBoundTemplate Clone() => new UnBoundTemplate { UnBoundName = UnBoundName, UnBoundExpression = UnBoundExpression };

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
