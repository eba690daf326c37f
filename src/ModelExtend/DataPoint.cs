/*
 * Holds one structure-chart item built from a name and value; Rate stays zero until assigned.
 */
namespace ZALRIREN.Plugins.PortfolioPanorama.ModelExtend
{
    /// <summary>
    /// 结构图中的一项：名称、数值与占比（百分数）
    /// </summary>
    public class DataPoint
    {
        public DataPoint(string name, double value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public double Value { get; set; }

        public float Rate { get; set; }
    }
}
