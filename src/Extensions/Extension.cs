using ZALRIREN.Framework.Components;

namespace ZALRIREN.Plugins.PortfolioPanorama.Extensions
{
    public static class Extension
    {
        public static bool IsNull(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// A field with decimal places in the format file has a text setting such as "N2Setting".
        /// </summary>
        public static bool IsDecimal(this FieldDefinition field)
        {
            return !string.IsNullOrEmpty(field.TextSetting);
        }

        /// <summary>
        /// An unbound field is computed by the grid from its expression and has no table column.
        /// </summary>
        public static bool IsUnbound(this FieldDefinition field)
        {
            return !string.IsNullOrEmpty(field.UnBoundExpression);
        }
    }
}
