// Stand-in for the host framework's utilities: spreadsheet reading (through ExcelDataReader),
// collection updates, paths, resources and visual-tree lookup.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ExcelDataReader;

namespace Alnonex.Framework.Utility
{
    public static class ExcelUtil
    {
        /// <summary>
        /// Reads one sheet (the first when no name is given) of an Excel or CSV file. The first row
        /// is the header; untitled or repeated headers become "Column&lt;n&gt;". Every cell is read as
        /// the text of its value (numbers in invariant culture), blank cells as DBNull.
        /// </summary>
        public static bool ExcelOrCsvToDataTable(out DataTable dt, string path, string sheetName = null, bool throwOnError = false)
        {
            dt = null;
            try
            {
                using (var stream = File.OpenRead(path))
                using (var reader = ".csv".Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase)
                    ? ExcelReaderFactory.CreateCsvReader(stream) : ExcelReaderFactory.CreateReader(stream))
                {
                    while (sheetName != null && reader.Name != sheetName)
                    {
                        if (!reader.NextResult()) return false;
                    }
                    if (!reader.Read()) return false;
                    var table = new DataTable();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        var header = Text(reader.GetValue(i));
                        table.Columns.Add(string.IsNullOrWhiteSpace(header) || table.Columns.Contains(header) ? "Column" + (i + 1) : header);
                    }
                    while (reader.Read())
                    {
                        var row = table.NewRow();
                        for (var i = 0; i < table.Columns.Count; i++)
                        {
                            var text = Text(reader.GetValue(i));
                            if (!string.IsNullOrEmpty(text)) row[i] = text;
                        }
                        table.Rows.Add(row);
                    }
                    dt = table;
                    return true;
                }
            }
            catch (Exception) when (!throwOnError)
            {
                return false;
            }
        }

        private static string Text(object value) => value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>The cell as a date; DateTime.MinValue when blank or not a date.</summary>
        public static DateTime Date(DataRow row, string columnName)
        {
            DateTime.TryParse(Cell(row, columnName), out var value);
            return value;
        }

        /// <summary>The cell as a number; 0 when blank or not a number.</summary>
        public static double Field(DataRow row, string columnName)
        {
            double.TryParse(Cell(row, columnName), NumberStyles.Any, CultureInfo.InvariantCulture, out var value);
            return value;
        }

        private static string Cell(DataRow row, string columnName) => row.Table.Columns.Contains(columnName) ? row.Field<string>(columnName) : null;
    }

    public static class CollectionExtension
    {
        /// <summary>
        /// Makes the list equal to the items by replacing changed positions, adding at the end and
        /// removing from the end, so observers see Replace, Add and Remove but never Reset. Null
        /// items empty the list.
        /// </summary>
        public static void UpdateEx<T>(this IList<T> target, IEnumerable<T> items)
        {
            var source = items?.ToList() ?? new List<T>();
            for (var i = 0; i < source.Count; i++)
            {
                if (i >= target.Count)
                {
                    target.Add(source[i]);
                }
                else if (!Equals(target[i], source[i]))
                {
                    target[i] = source[i];
                }
            }
            while (target.Count > source.Count)
            {
                target.RemoveAt(target.Count - 1);
            }
        }
    }
}

namespace Alnonex.Framework.Utility.Wpf
{
    public static class ResourceHelper
    {
        /// <summary>The application resource under this key, or null.</summary>
        public static T GetResource<T>(object key) where T : class
        {
            return Application.Current?.TryFindResource(key) as T;
        }
    }

    public static class VisualUtil
    {
        /// <summary>The first descendant of this type (and name, when one is given), depth first.</summary>
        public static T FindVisualChild<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (name == null || found.Name == name))
                {
                    return found;
                }
                var result = FindVisualChild<T>(child, name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}

namespace ZALRIREN.Framework.Utility
{
    public static class PathConstants
    {
        /// <summary>The application's base folder.</summary>
        public static string RootPath => AppDomain.CurrentDomain.BaseDirectory;
    }
}
