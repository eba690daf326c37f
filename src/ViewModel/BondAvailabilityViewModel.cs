/*
 * Loads bond availability rows from an Excel workbook in the application's Resource\Config folder.
 * The constructor starts the read on a background task, and ReadExcel maps each sheet row to a
 * BondAvailabilityModel. The finished list is then handed to the UI dispatcher, which passes it to
 * UpdateEx on DataSource. IsOrder is a change-notifying flag that the shown code does not read.
 */
using Alnonex.Framework.Api;
using Alnonex.Framework.Utility;
using ZALRIREN.Framework.BaseControls;
using ZALRIREN.Framework.FCClientInfrastructure.Wpf;
using ZALRIREN.Plugins.PortfolioPanorama.Model;
using ZALRIREN.Plugins.PortfolioPanorama.Resources.Strings.zh_Hans;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace ZALRIREN.Plugins.PortfolioPanorama.ViewModel
{
    /// <summary>
    /// 债券可用明细查询VM
    /// </summary>
    public class BondAvailabilityViewModel : FCViewModelBase
    {
        /// <summary>
        /// 债券可用明细查询VM
        /// </summary>
        /// <param name="loggerContext"></param>
        public BondAvailabilityViewModel(ILoggerContext loggerContext) : base(loggerContext)
        {
            // The constructor returns before the file is read, so DataSource stays empty until the
            // dispatcher callback runs.
            InitData();
        }

        /// <summary>
        /// The collection is only updated from the UI thread via the dispatcher, since controls
        /// bound to an ObservableCollection expect change notifications on that thread.
        /// </summary>
        public ObservableCollection<BondAvailabilityModel> DataSource { get; set; } = new ObservableCollection<BondAvailabilityModel>();

        private bool _isOrder = false;

        public bool IsOrder
        {
            get => _isOrder;
            set => SetProperty(ref _isOrder, value);
        }

        private void InitData()
        {
            
            // Reading the workbook runs on the thread pool so the UI thread is not blocked by file
            // access.
            Task.Run(() =>
            {
                var datas = ReadExcel();
                // InvokeAsync queues the update on the UI thread without waiting for it. The list
                // it passes is whatever ReadExcel returned, including null when the read fails.
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    this.DataSource.UpdateEx(datas);
                });

            });
        }

        /// <summary>
        /// 读Execl数据
        /// </summary>
        /// <returns></returns>
        private List<BondAvailabilityModel> ReadExcel()
        {
            // The folder comes from the application base directory, not the current working
            // directory. The workbook must therefore sit under Resource\Config next to the
            // application.
            string excelPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Resource\\Config\\");

            // Reads the sheet named Sheet1 of the fixed workbook. Success is reported through the
            // return value and the table through the out parameter.
            var isReadSuccess = ExcelUtil.ExcelOrCsvToDataTable(out DataTable dt, Path.Combine(excelPath, "债券可用明细查询数据.xlsx"), "Sheet1", false);

            // On a failed read or a missing table, null is returned rather than an empty list.
            if (dt == null || !isReadSuccess) return null;

            List<BondAvailabilityModel> list = new List<BondAvailabilityModel>();

            // Columns are looked up by their header text, so a workbook missing any of these
            // headers makes DataRow.Field throw ArgumentException.
            foreach (DataRow item in dt.Rows)
            {
                BondAvailabilityModel model = new BondAvailabilityModel();
                model.PortfolioTree             = item.Field<string>("组合树");
                model.TradeProp                 = item.Field<string>("交易属性");
                model.PortfolioName             = item.Field<string>("组合名称");
                model.StockCode                 = item.Field<string>("债券代码");
                model.StockName                 = item.Field<string>("债券简称");
                model.Market                    = item.Field<string>("交易市场");
                model.CustodianInstitution      = item.Field<string>("托管机构");
                model.BondType                  = item.Field<string>("债券类别");
                // Numeric cells are read as strings and parsed. TryParse leaves 0 on failure, so
                // "12.5" becomes 12.5 while an empty or non-numeric cell becomes 0 instead of
                // throwing.
                decimal.TryParse(item.Field<string>("T0成交可用量（万元）"), out decimal t0);
                model.T0                        = t0;
                decimal.TryParse(item.Field<string>("T1成交可用量（万元）"), out decimal t1);
                model.T1                        = t1;
                decimal.TryParse(item.Field<string>("T0订单可用量（万元）"), out decimal t0Order);
                model.T0Order                   = t0Order;
                decimal.TryParse(item.Field<string>("T1订单可用量（万元）"), out decimal t1Order);
                model.T1Order                   = t1Order;
                decimal.TryParse(item.Field<string>("T0自有券持仓（万元）"), out decimal t0Position);
                model.T0Position                = t0Position;
                decimal.TryParse(item.Field<string>("T1自有券持仓（万元）"), out decimal t1Position);
                model.T1Position                = t1Position;
                decimal.TryParse(item.Field<string>("当日在途质押量（万元）"), out decimal drztzyl);
                model.DRZTZYL                   = drztzyl;
                decimal.TryParse(item.Field<string>("质押式回购融出量（万元）"), out decimal zyshgcl);
                model.ZYSHGCL                   = zyshgcl;
                decimal.TryParse(item.Field<string>("买断式回购融出量（万元）"), out decimal mdshgcl);
                model.MDSHGCL                   = mdshgcl;
                decimal.TryParse(item.Field<string>("买断式回购融入量（万元）"), out decimal mdshgrl);
                model.MDSHGRL                   = mdshgrl;
                decimal.TryParse(item.Field<string>("债券借贷借入量（万元）"), out decimal zqjdjrl);
                model.ZQJDJRL                   = zqjdjrl;
                decimal.TryParse(item.Field<string>("债券借贷借出量（万元）"), out decimal zqjdjcl);
                model.ZQJDJCL                   = zqjdjcl;
                list.Add(model);
            }
            return list;
        }

    }
}
