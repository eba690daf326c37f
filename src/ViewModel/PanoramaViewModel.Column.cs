/*
 * Builds one grid column of the detail grid from a field definition and registers its total and
 * group summaries on the view model's grid.
 */
using DevExpress.Data;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using ZALRIREN.Framework.Components;
using ZALRIREN.Plugins.PortfolioPanorama.Extensions;

namespace ZALRIREN.Plugins.PortfolioPanorama.ViewModel
{
    public partial class PanoramaViewModel
    {
        /// <summary>
        /// 创建明细表格列：字段、标题、自定义表达式、小数格式与汇总
        /// </summary>
        private GridColumn CreateColumn(FieldDefinition field)
        {
            var column = new GridColumn
            {
                FieldName = field.FieldName,
                Header = field.Header,
            };
            if (field.IsUnbound())
            {
                // An unbound field with a text setting computes decimals; one without computes
                // strings.
                column.UnboundType = field.IsDecimal() ? UnboundColumnType.Decimal : UnboundColumnType.String;
                column.UnboundExpression = field.UnBoundExpression;
            }
            if (field.IsDecimal())
            {
                // "N2Setting" shows two decimal places as "N2".
                column.EditSettings = new TextEditSettings { DisplayFormat = field.TextSetting.Replace("Setting", string.Empty) };
            }
            // Summaries go to _gridControl, so it must be set before columns are created; a field
            // may get both a total and a group summary.
            if (field.IsTotalSum)
            {
                AddSummaryColumn(field, _gridControl.TotalSummary);
            }
            if (field.IsGroupSum)
            {
                AddSummaryColumn(field, _gridControl.GroupSummary);
            }
            return column;
        }
    }
}
