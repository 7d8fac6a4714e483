/*
 * Hosts the server's web client in an embedded browser and connects its pages to local Windows
 * features. Load reads the saved connection settings, builds the login URL and navigates to it.
 * Each DocumentCompleted then fills or submits the login form and hooks click handlers onto known
 * element ids, both in the top document and in every frame; per-button flags, cleared by the
 * page's Unload, keep a handler from being attached twice to the same page. Print buttons call a
 * script function in their frame to get XML or an id string. They then either show a local print
 * form or start a worker thread that downloads a spreadsheet from the server and prints it through
 * Excel, falling back to the ET automation object. Links that open a new window are shown in
 * SonForm windows sized from the static sizeMap.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.Xml;
using FalseToothWebBrowser.Properties;
using System.IO;
using System.Drawing.Printing;

namespace FalseToothWebBrowser
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class MainForm : ExtendForm
    {
        /// <summary>
        /// Win32 call that changes the system-wide default printer; the preview branches of
        /// excelPrint and wpsPrint use it to switch to the configured printer and then switch back.
        /// </summary>
        [DllImport("winspool.drv")]
        public static extern bool SetDefaultPrinter(string Name);

        /// <summary>
        /// Starts as the saved connection URL; Load turns it into the full login page URL, which
        /// isLoginServerPage and reConnectBnt_Click later rely on.
        /// </summary>
        private string ip = null;
        /// <summary>
        /// Saved credentials copied from settings at Load; DocumentCompleted writes them into the
        /// login form's inputs, and an empty value blocks auto-login.
        /// </summary>
        private string account = null;
        private string password = null;
        /// <summary>
        /// When true, and both saved credentials are non-empty, DocumentCompleted clicks the login
        /// button itself.
        /// </summary>
        private bool isAutoLogin = false;
        private bool isTest = false;
        /// <summary>
        /// Set once the about or client-setting click handler is attached, so a second
        /// DocumentCompleted for the same page does not attach it again; the page's Unload clears
        /// it.
        /// </summary>
        private bool aboutButAdded = false;
        private bool clientSettingBtnAdded = false;

        /// <summary>
        /// Each field holds the frame document in which the matching print button was last found;
        /// the click handler runs its script function on this document, so it must be set before
        /// that button can be clicked.
        /// </summary>
        private HtmlDocument receiptPrintDocument;
        private HtmlDocument cardPrintDocument;
        private HtmlDocument batchPrintDocument;
        private HtmlDocument batchWorkBillPrintDocument;
        private HtmlDocument batchWorkSchedulePrintDocument;
        private HtmlDocument coalescentPrintDocument;
        private HtmlDocument barCodeBatchPrintDocument;
        private HtmlDocument labelPrintDocument;
        private HtmlDocument checkOutPrintDocument;
        private HtmlDocument outListPrintDocument;

        /// <summary>
        /// One flag per print button, with the same attach-once rule as aboutButAdded; each is
        /// cleared by the Unload handler of its frame's window.
        /// </summary>
        private bool printReceiptAdded = false;
        private bool printCardAdded = false;
        private bool printBatchAdded = false;
        private bool printWorkBillBatchAdded = false;
        private bool printWorkScheduleBatchAdded = false;
        private bool printCoalescentAdded = false;
        private bool printBarCodeBatchAdded = false;
        private bool printLabelAdded = false;
        private bool printCheckOutAdded = false;
        private bool printOutListAdded = false;

        /// <summary>
        /// True until the first document completes; if that first page has no login button, the
        /// local error page is shown instead. reConnectBnt_Click sets it again.
        /// </summary>
        private bool firstOpen = true;

        /// <summary>
        /// Maps a URL fragment to the width and height of the child window that opens it; static,
        /// and filled once by crateSizeMap.
        /// </summary>
        public static Hashtable sizeMap = new Hashtable();

        public MainForm()
        {
            InitializeComponent();
        }

        // 窗体加载事件
        private void MainForm_Load(object sender, EventArgs e)
        {
            // A fresh Settings instance loads the values currently stored for the user.
            FalseToothWebBrowser.Properties.Settings settings = new FalseToothWebBrowser.Properties.Settings();
            // When the stored firstRun flag is false, the first-run dialog is shown before
            // anything else is read.
            if (!settings.firstRun)
            {
                if (!isTest)
                {
                    FirstRunForm firstRunForm = new FirstRunForm();
                    firstRunForm.ShowDialog();
                    // Reload re-reads the stored values, so whatever the first-run dialog saved is
                    // seen by the reads below.
                    settings.Reload();
                }
                else
                {
                    AlertForm alertForm = new AlertForm();
                    alertForm.ShowDialog();
                }
            }
            // These are copied before the URL is built, so a slash at the end of the saved
            // connection URL decides how the login page name is joined.
            ip = settings.connUrl;
            account = settings.account;
            password = settings.password;
            isAutoLogin = settings.isAutoLogin;
            // Avoids a double slash: a URL ending in "/" gets "clientLogin.jsp", any other gets
            // "/clientLogin.jsp".
            if (ip.EndsWith("/"))
            {
                ip = ip + "clientLogin.jsp";
            }
            else
            {
                ip = ip + "/clientLogin.jsp";
            }
            // The result of this navigation arrives later through DocumentCompleted, which handles
            // the login form.
            webBrowser.Navigate(ip);
            // Built after navigation starts but before any new window can be opened, since setSize
            // reads this map.
            this.crateSizeMap();//构造窗口map
        }

        /// <summary>
        /// Fills sizeMap with URL fragments and window sizes. It must run only once per process:
        /// the map is static and Hashtable.Add throws on a key that is already present. Keys are
        /// matched as substrings of the new window's URL, so a bare action name covers every act of
        /// that action unless a longer key also matches.
        /// </summary>
        private void crateSizeMap()
        {
            // A bare action name with no act parameter matches any URL of that action that no
            // longer key claims.
            sizeMap.Add("baseSetupAction.do", new SizeObject(1020, 700)); //基础信息设置

            sizeMap.Add("erpIndexAction.do?act=viewOrderForm", new SizeObject(800, 570)); //销售单据
            sizeMap.Add("erpIndexAction.do?act=viewReturnForm", new SizeObject(800, 520)); //返工单据
            sizeMap.Add("erpIndexAction.do?act=viewNews", new SizeObject(650, 410)); //公司新闻
            sizeMap.Add("erpIndexAction.do?act=viewInform", new SizeObject(650, 410)); //内部通知
            sizeMap.Add("sellOrderFormAction.do?act=toSuccessTest", new SizeObject(550, 290)); //客人满意度调查
            sizeMap.Add("photoViewerAction.do", new SizeObject(850, 600)); //图片效果查看
            sizeMap.Add("sellOrderFormAction.do?act=toUpdateSufferer", new SizeObject(550, 310)); //修改受托人
            sizeMap.Add("sellOrderFormAction.do?act=toUntreadGoods", new SizeObject(550, 290)); //订单退货
            sizeMap.Add("sellOrderFormAction.do?act=add", new SizeObject(820, 700)); //新增销售订单
            sizeMap.Add("sellOrderFormAction.do?act=view", new SizeObject(820, 700)); //新增销售订单
            // Keys may carry a path prefix; the match is still a plain substring test in setSize.
            sizeMap.Add("/baseframe/util/upload.jsp", new SizeObject(500, 300)); //上传附件

            sizeMap.Add("sellReturnWorkAction.do?act=view", new SizeObject(800, 650)); //返工单
            sizeMap.Add("sellReturnWorkAction.do?act=add", new SizeObject(800, 650)); //返工单

            sizeMap.Add("sellSendGoodsBillAction.do?act=view", new SizeObject(800, 610)); //发货通知单
            sizeMap.Add("sellSendGoodsBillAction.do?act=toUpdateTraffic", new SizeObject(700, 290)); //修改物流信息
            sizeMap.Add("sellSendGoodsBillAction.do?act=toUpdatePreciousMetal", new SizeObject(550, 290)); //修改贵金属
            sizeMap.Add("sellSendGoodsBillAction.do?act=toScanGoodsBill", new SizeObject(980, 700)); //补发货记录
            sizeMap.Add("sellSendGoodsBillAction.do?act=toEstimatSearch", new SizeObject(950, 650)); //客户满意度调查结果

            sizeMap.Add("sellShipmentsAction.do?act=view", new SizeObject(850, 600)); //发货记录

            sizeMap.Add("workTaskAction.do?act=interiorReturnView", new SizeObject(550, 350)); //车间返工
            sizeMap.Add("workTaskAction.do?act=view", new SizeObject(1000, 740)); //工序进度统计
            sizeMap.Add("workTaskAction.do?act=qcReportView", new SizeObject(900, 650)); //质检详细进度

            sizeMap.Add("qcInspTemplateAction.do?act=add", new SizeObject(750, 700)); //新增质检检测模板
            sizeMap.Add("qcInspTemplateAction.do?act=view", new SizeObject(750, 700)); //新增质检检测模板

            sizeMap.Add("qcRandomAction.do?act=add", new SizeObject(1020, 720)); //新增质检记录
            sizeMap.Add("qcRandomAction.do?act=view", new SizeObject(950, 700)); //新增质检记录

            sizeMap.Add("workCraftPathAction.do?act=add", new SizeObject(600, 530)); //工艺路线设置
            sizeMap.Add("workCraftPathAction.do?act=setPath", new SizeObject(600, 530)); //工艺路线设置


            sizeMap.Add("workProcessAction.do?act=add", new SizeObject(650, 630));//工序设计
            sizeMap.Add("workProcessAction.do?act=view", new SizeObject(650, 630));//工序设计
            sizeMap.Add("workProcessAction.do?act=setUser", new SizeObject(550, 480));//工序权限设置
            sizeMap.Add("workProcessAction.do?act=setQcUser", new SizeObject(550, 480));//工序权限设置

            sizeMap.Add("stockApplyBillAction.do?act=add", new SizeObject(807, 540));//内部领用申请单
            sizeMap.Add("stockApplyBillAction.do?act=view", new SizeObject(810, 540)); //内部领用申请单
            sizeMap.Add("stockApplyBillAction.do?act=detailAdd", new SizeObject(500, 290));//内部领用申请单
            sizeMap.Add("stockApplyBillAction.do?act=detailView", new SizeObject(500, 290));//内部领用申请单

            sizeMap.Add("stockApplyInBillAction.do?act=add", new SizeObject(880, 600));//外部采购入单
            sizeMap.Add("stockApplyInBillAction.do?act=view", new SizeObject(880, 600));//外部采购入单
            sizeMap.Add("stockApplyInBillAction.do?act=detailAdd", new SizeObject(500, 320));//外部采购入单
            sizeMap.Add("stockApplyInBillAction.do?act=detailView", new SizeObject(500, 320));//外部采购入单

            sizeMap.Add("mStockUntreadGoodsBillAction.do?act=add", new SizeObject(800, 450));//退料通知单
            sizeMap.Add("mStockUntreadGoodsBillAction.do?act=view", new SizeObject(800, 450));//退料通知单
            sizeMap.Add("mStockUntreadGoodsBillAction.do?act=detailAdd", new SizeObject(500, 290));//退料通知单
            sizeMap.Add("mStockUntreadGoodsBillAction.do?act=detailView", new SizeObject(500, 290));//退料通知单

            sizeMap.Add("mStockOutBillAction.do?act=add", new SizeObject(800, 480));//材料出库单
            sizeMap.Add("mStockOutBillAction.do?act=view", new SizeObject(800, 450));//材料出库单
            sizeMap.Add("mStockOutBillAction.do?act=detailAdd", new SizeObject(500, 290));
            sizeMap.Add("mStockOutBillAction.do?act=detailView", new SizeObject(500, 290));
            sizeMap.Add("mStockInBillAction.do?act=add", new SizeObject(800, 520));//材料入库单
            sizeMap.Add("mStockInBillAction.do?act=view", new SizeObject(800, 500));
            sizeMap.Add("mStockInBillAction.do?act=detailAdd", new SizeObject(500, 290));
            sizeMap.Add("mStockInBillAction.do?act=detailView", new SizeObject(500, 290));

            sizeMap.Add("mStockUntreadBillAction.do?act=add", new SizeObject(800, 450));//供应商退货单
            sizeMap.Add("mStockUntreadBillAction.do?act=view", new SizeObject(800, 420));
            sizeMap.Add("mStockUntreadBillAction.do?act=detailAdd", new SizeObject(500, 290));
            sizeMap.Add("mStockUntreadBillAction.do?act=detailView", new SizeObject(500, 290));

            sizeMap.Add("mStockDiscardBillAction.do?act=add", new SizeObject(800, 420));//材料报废单
            sizeMap.Add("mStockDiscardBillAction.do?act=view", new SizeObject(800, 420));
            sizeMap.Add("mStockDiscardBillAction.do?act=detailAdd", new SizeObject(500, 330));
            sizeMap.Add("mStockDiscardBillAction.do?act=detailView", new SizeObject(500, 330));

            sizeMap.Add("mStockMoveBillAction.do?act=add", new SizeObject(800, 450));//材料调仓单
            sizeMap.Add("mStockMoveBillAction.do?act=view", new SizeObject(800, 450));
            sizeMap.Add("mStockMoveBillAction.do?act=detailAdd", new SizeObject(500, 290));
            sizeMap.Add("mStockMoveBillAction.do?act=detailView", new SizeObject(500, 290));

            sizeMap.Add("mStockCheckBillAction.do?act=add", new SizeObject(800, 450));//材料盘点表
            sizeMap.Add("mStockCheckBillAction.do?act=view", new SizeObject(800, 450));
            sizeMap.Add("mStockCheckBillAction.do?act=detailAdd", new SizeObject(500, 330));
            sizeMap.Add("mStockCheckBillAction.do?act=detailView", new SizeObject(500, 330));

            sizeMap.Add("clientDebtAction.do?act=checkBill", new SizeObject(960, 650));//查看对账单明细
            sizeMap.Add("clientDebtAction.do?act=toCoalescentReceive", new SizeObject(500, 400));//合并收款
            sizeMap.Add("clientDebtAction.do?act=toReceive", new SizeObject(700, 400));//单笔收款
            sizeMap.Add("clientAccountantAction.do?act=viewReceive", new SizeObject(800, 470));//应收账款

            sizeMap.Add("advancePaymentAction.do?act=add", new SizeObject(600, 350));//客人预存
            sizeMap.Add("advancePaymentAction.do?act=view", new SizeObject(600, 350));//客人预存

            sizeMap.Add("dueRecordAction.do?act=add", new SizeObject(680, 400));//欠款记录
            sizeMap.Add("dueRecordAction.do?act=view", new SizeObject(680, 400));
            sizeMap.Add("duePayListAction.do?act=toPay", new SizeObject(700, 400));//欠款付款

            sizeMap.Add("faRegistryInfoAction.do?act=add", new SizeObject(650, 450));//资产入库单
            sizeMap.Add("faRegistryInfoAction.do?act=view", new SizeObject(650, 450));

            sizeMap.Add("assetsServiceAction.do?act=add", new SizeObject(670, 530));//固定资产调拨单
            sizeMap.Add("assetsServiceAction.do?act=view", new SizeObject(670, 530));

            sizeMap.Add("assetsTypeAction.do?act=add", new SizeObject(500, 300));//资产类型
            sizeMap.Add("assetsTypeAction.do?act=view", new SizeObject(500, 300));

            sizeMap.Add("officeInfoAction.do?act=add", new SizeObject(620, 350));//办公用品信息
            sizeMap.Add("officeInfoAction.do?act=view", new SizeObject(620, 350));
            sizeMap.Add("supplierInfoAction.do?act=add", new SizeObject(620, 350));//供应商信息
            sizeMap.Add("supplierInfoAction.do?act=view", new SizeObject(620, 350));

            sizeMap.Add("officeTypeAction.do?act=add", new SizeObject(500, 300));//办公用品类型
            sizeMap.Add("officeTypeAction.do?act=view", new SizeObject(500, 300));

            sizeMap.Add("officeImportAction.do?act=add", new SizeObject(770, 500));//采购入库单
            sizeMap.Add("officeImportAction.do?act=view", new SizeObject(770, 500));
            sizeMap.Add("officeImportAction.do?act=detailAdd", new SizeObject(450, 300));
            sizeMap.Add("officeImportAction.do?act=detailView", new SizeObject(450, 300));
            sizeMap.Add("officeExportAction.do?act=add", new SizeObject(780, 500));//办公用品领用单
            sizeMap.Add("officeExportAction.do?act=view", new SizeObject(770, 500));
            sizeMap.Add("officeExportAction.do?act=detailAdd", new SizeObject(450, 300));
            sizeMap.Add("officeExportAction.do?act=detailView", new SizeObject(450, 300));

            sizeMap.Add("employeeAction.do?act=add", new SizeObject(850, 550));//员工档案
            sizeMap.Add("employeeAction.do?act=view", new SizeObject(850, 550));

            sizeMap.Add("operationerSubjectAction.do?act=setUser", new SizeObject(550, 450));//科目设置

            sizeMap.Add("salaryItemDesignAction.do?act=optionGroupMain", new SizeObject(650, 450));//选项设置
            sizeMap.Add("salaryIncomeTaxAction.do?act=toSetIncomeTaxStart", new SizeObject(500, 170));//选项设置
            sizeMap.Add("salaryIncomeTaxAction.do?act=main", new SizeObject(600, 400));//个税专项扣除项目
            sizeMap.Add("salaryItemDesignAction.do?act=add", new SizeObject(500, 330));//工资条目设计
            sizeMap.Add("salaryItemDesignAction.do?act=view", new SizeObject(500, 330));//工资条目设计
            sizeMap.Add("salaryIncomeTaxAction.do?act=add", new SizeObject(500, 280));//基本配置
            sizeMap.Add("salaryIncomeTaxAction.do?act=view", new SizeObject(500, 280));//基本配置
            sizeMap.Add("salaryPayoffAction.do?act=add", new SizeObject(500, 290));//工资结算单
            sizeMap.Add("salaryPayoffAction.do?act=view", new SizeObject(940, 620));//工资结算单
            sizeMap.Add("salaryPayoffAction.do?act=update", new SizeObject(830, 200));//工资结算单

            sizeMap.Add("expenseTypeAction.do?act=add", new SizeObject(500, 200));//费用类型设置
            sizeMap.Add("expenseTypeAction.do?act=view", new SizeObject(500, 200));//费用类型设置
            sizeMap.Add("expenseBillAction.do?act=add", new SizeObject(600, 390));//费用单据
            sizeMap.Add("expenseBillAction.do?act=view", new SizeObject(600, 390));//费用单据

            sizeMap.Add("clientInfoAction.do?act=add", new SizeObject(800, 450));//客户信息管理
            sizeMap.Add("clientInfoAction.do?act=viewMain", new SizeObject(800, 450));//客户信息管理
            sizeMap.Add("linkmanAction.do?act=add", new SizeObject(790, 320));//联系人
            sizeMap.Add("linkmanAction.do?act=view", new SizeObject(790, 320));//联系人
            sizeMap.Add("salesmanCommissionAction.do?act=add", new SizeObject(500, 250));//业务员登记
            sizeMap.Add("salesmanCommissionAction.do?act=view", new SizeObject(500, 250));//业务员登记
            sizeMap.Add("clientPriceAction.do?act=viewMain", new SizeObject(950, 650));//产品报价方案
            sizeMap.Add("clientPriceAction.do?act=toSetPrice", new SizeObject(650, 340));//设定参照价格
            sizeMap.Add("clientPriceAction.do?act=usePrice", new SizeObject(550, 490));//应用客户参照价格
            sizeMap.Add("clientPriceAction.do?act=toExport", new SizeObject(550, 490));//导出报价到客户报价

            sizeMap.Add("deptAction.do?act=add", new SizeObject(650, 370));//客户部门
            sizeMap.Add("deptAction.do?act=view", new SizeObject(650, 370));//客户部门
            sizeMap.Add("storageAction.do?act=add", new SizeObject(600, 300));//客户库房
            sizeMap.Add("storageAction.do?act=view", new SizeObject(600, 300));//客户库房
            sizeMap.Add("providerAction.do?act=add", new SizeObject(850, 620));//供应商管理
            sizeMap.Add("providerAction.do?act=view", new SizeObject(850, 620));//供应商管理
            sizeMap.Add("outerAction.do?act=add", new SizeObject(850, 550));//外协供应商管理
            sizeMap.Add("outerAction.do?act=view", new SizeObject(850, 550));//外协供应商管理
            sizeMap.Add("materielAction.do?act=add", new SizeObject(800, 540));//材料信息管理
            sizeMap.Add("materielAction.do?act=view", new SizeObject(800, 540));//材料信息管理
            sizeMap.Add("productAction.do?act=add", new SizeObject(800, 500));//产品信息管理
            sizeMap.Add("productAction.do?act=viewMain", new SizeObject(800, 500));//产品信息管理
            sizeMap.Add("workBomAction.do?act=add", new SizeObject(500, 300));//三级工艺路线
            sizeMap.Add("workBomAction.do?act=view", new SizeObject(500, 300));//三级工艺路线
            sizeMap.Add("materielSortAction.do?act=add", new SizeObject(500, 300));//材料分类
            sizeMap.Add("materielSortAction.do?act=view", new SizeObject(500, 300));//材料分类
            sizeMap.Add("productSortAction.do?act=add", new SizeObject(500, 300));//产品分类
            sizeMap.Add("productSortAction.do?act=view", new SizeObject(500, 300));//产品分类

            sizeMap.Add("newsAction.do?act=add", new SizeObject(650, 410));//公司新闻
            sizeMap.Add("newsAction.do?act=view", new SizeObject(650, 410));//公司新闻
            sizeMap.Add("informAction.do?act=add", new SizeObject(650, 410));//内部通知
            sizeMap.Add("informAction.do?act=view", new SizeObject(650, 410));//内部通知

            // Report keys without a query match the report itself; a longer key such as
            // reportSellTotalAction.do?act=chartMain below wins for its chart URL because setSize
            // prefers the longest matching key.
            sizeMap.Add("reportSellDetailAction.do", new SizeObject(1200, 700));//销售明细表
            sizeMap.Add("reportSellTotalAction.do", new SizeObject(1070, 590));//工艺销售统计表
            sizeMap.Add("reportSellMonthTotalAction.do?act=main", new SizeObject(900, 600));//按月销售统计表
            sizeMap.Add("reportToothDetailAction.do", new SizeObject(900, 650));//牙种统计
            sizeMap.Add("reportAreaTotalAction.do", new SizeObject(900, 600));//客户销售产量地区统计
            sizeMap.Add("reportSellTotalAction.do?act=chartMain", new SizeObject(950, 700));//工艺销售统计图
            sizeMap.Add("reportSellMonthTotalAction.do?act=chartMain", new SizeObject(950, 700));//按月销售统计图
            sizeMap.Add("reportSellAreaChartAction.do?act=chartMain", new SizeObject(930, 700));//客户地区产值统计图
            sizeMap.Add("reportSellDeliveryRateAction.do", new SizeObject(800, 650));//客户交期达成率统计
            sizeMap.Add("reportOutReturnDetailAction.do", new SizeObject(1030, 600));//返工扣点明细表
            sizeMap.Add("reportOutReturnTotalAction.do", new SizeObject(900, 600));//返工扣点统计表
            sizeMap.Add("reportOutReturnResponsibleAction.do", new SizeObject(800, 600));//返工扣点统计表
            sizeMap.Add("reportOutReturnReasonAction.do", new SizeObject(750, 600));//返工扣点统计表
            sizeMap.Add("reportOutReturnClientTotalAction.do", new SizeObject(900, 600));//客户返工扣点统计表
            sizeMap.Add("reportInteriorReturnDetailAction.do", new SizeObject(852, 600));//内部返工明细表
            sizeMap.Add("reportInteriorReturnTotalAction.do", new SizeObject(900, 600));//内部返工统计表
            sizeMap.Add("reportInteriorReturnReasonAction.do", new SizeObject(750, 600));//内部返工统计表
            sizeMap.Add("reportUntreadDetailAction.do", new SizeObject(980, 650));//退货扣点登记明细
            sizeMap.Add("reportUntreadTotalAction.do", new SizeObject(850, 650));//退货扣点登记统计
            sizeMap.Add("reportWorkAmountTotalAction.do?act=main", new SizeObject(920, 650));//工序产量统计
            sizeMap.Add("reportWorkAmountTotalAction.do?act=workList", new SizeObject(980, 650));//工序产量统计
            sizeMap.Add("reportWorkMaterielBomAction.do", new SizeObject(860, 600));//生产用料核算单
            sizeMap.Add("reportWorkMaterielRecAction.do", new SizeObject(1000, 650));//生产用料记录
            sizeMap.Add("reportClientTotalAction.do", new SizeObject(930, 600));//客户工艺产值统计
            sizeMap.Add("reportClientToothDetailAction.do", new SizeObject(780, 550));//客户牙位产量统计
            sizeMap.Add("reportClientFrameworkDetailAction.do", new SizeObject(750, 550));//客户牙龈瓷产量统计
            sizeMap.Add("reportClientPegDetailAction.do", new SizeObject(750, 550));//客户桩/桩核种类统计
            sizeMap.Add("reportOperationerTotalAction.do", new SizeObject(862, 550));//业务员业绩统计
            sizeMap.Add("reportOperationerAchievementAction.do", new SizeObject(919, 650));//业务员业绩统计
            sizeMap.Add("reportCommissionAction.do", new SizeObject(902, 650));//业务提成明细表
            sizeMap.Add("reportStockTotalAction.do", new SizeObject(800, 500));//进销存表
            sizeMap.Add("reportStockDetailAction.do", new SizeObject(860, 500));//进销存明细账
            sizeMap.Add("reportStockChartAction.do", new SizeObject(850, 600));//材料库存对比图
            sizeMap.Add("reportApplyInDetailAction.do", new SizeObject(1000, 650));//采购入单登记
            sizeMap.Add("reportMaterielInDetailAction.do", new SizeObject(1000, 650));//材料采购一览表
            sizeMap.Add("reportWorkMaterielTotalAction.do", new SizeObject(900, 600));//工序材料统计
            sizeMap.Add("reportUseMaterielAction.do", new SizeObject(900, 600));//单次领料单据统计
            sizeMap.Add("reportUntreadGoodsBillAction.do", new SizeObject(900, 600));//退料单据统计
            sizeMap.Add("reportDiscardBillAction.do", new SizeObject(900, 600));//报废单据统计
            sizeMap.Add("reportMoveBillAction.do", new SizeObject(900, 600));//调仓单据统计
            sizeMap.Add("reportAssetsInfoAction.do", new SizeObject(980, 600));//固定资产折旧表
            sizeMap.Add("reportAssetsServiceAction.do", new SizeObject(980, 600));//固定资产服务记录
            sizeMap.Add("reportOfficeAction.do", new SizeObject(900, 600));//办公用品采购统计表
            sizeMap.Add("reportDueRecordAction.do", new SizeObject(980, 600));//欠款明细表
            sizeMap.Add("reportExpenseTotalAction.do", new SizeObject(1000, 600));//费用类型统计
            sizeMap.Add("reportBusinessStatAction.do", new SizeObject(940, 600));//经营情况统计
            sizeMap.Add("reportClientDebtAction.do", new SizeObject(900, 600));//客户欠款统计
            sizeMap.Add("reportReceiveRecordAction.do", new SizeObject(900, 600));//款项收入统计

            sizeMap.Add("userAction.do?act=view", new SizeObject(500, 320));//员工账户信息
            sizeMap.Add("userAction.do?act=setPower", new SizeObject(550, 480));//客户权限设置
            sizeMap.Add("crmAccessPurviewAction.do?act=setClient", new SizeObject(550, 460));//CRM客户权限
            sizeMap.Add("dataAction.do?act=add", new SizeObject(600, 340));//部门信息
            sizeMap.Add("dataAction.do?act=view", new SizeObject(600, 340));//部门信息
            sizeMap.Add("dataAction.do?act=detailAdd", new SizeObject(500, 250));//部门信息
            sizeMap.Add("dataAction.do?act=detailVie", new SizeObject(500, 250));//部门信息
            sizeMap.Add("moduleAction.do?act=add", new SizeObject(650, 310));//权限模块
            sizeMap.Add("moduleAction.do?act=view", new SizeObject(650, 310));//权限模块
            sizeMap.Add("roleAction.do?act=add", new SizeObject(550, 310));//权限角色
            sizeMap.Add("roleAction.do?act=view", new SizeObject(550, 310));
            sizeMap.Add("roleAction.do?act=setPower", new SizeObject(550, 480));//菜单权限设置
            sizeMap.Add("roleAction.do?act=setUser", new SizeObject(550, 460));//用户权限设置
            sizeMap.Add("glideNoAction.do?act=add", new SizeObject(650, 320));//单据流水号
            sizeMap.Add("glideNoAction.do?act=view", new SizeObject(650, 320));
            sizeMap.Add("onlineAccessPurviewAction.do?act=setClient", new SizeObject(550, 460));//在线权限客户权限设置
            sizeMap.Add("modifPasswordAction.do?act=toModifPassword", new SizeObject(460, 250));//修改密码
            sizeMap.Add("uploadQualityCardAction.do?act=view", new SizeObject(800, 600));//上传质保卡
            // Keys can also be page paths rather than action names, since only substring matching
            // is done.
            sizeMap.Add("camera/index.jsp", new SizeObject(360, 700));//质检拍照
            sizeMap.Add("swfUpload/uploadOrderPhoto.jsp", new SizeObject(720, 400));//效果图上传
            sizeMap.Add("photoViewer.jsp", new SizeObject(1000, 700));//图像查看
        }

        //新窗口打开事件
        private void webBrowser_StartNewWindow(object sender, BrowserExtendedNavigatingEventArgs e)
        {
            // Raised when a page opens a new window; the URL is routed into a SonForm instead of a
            // separate browser window.
            string newUrl = e.Url.ToString();
            SonForm s = new SonForm();
            // Sizing is done before Show so the window appears at its mapped size; URLs with no
            // matching key keep SonForm's own size.
            this.setSize(s, newUrl);
            s.Show();
            // Navigates the child's browser to the same URL the page asked for.
            s.webBroswer.Navigate(newUrl);
            // Handing back the child browser's automation object makes that browser the target of
            // the new-window request.
            e.AutomationObject = s.webBroswer.Application;
        }

        //设置窗口大小
        private void setSize(SonForm form, string url)
        {
            //地址可能含有几个键（如报表和它的统计图），取最长的那个
            string longest = "";
            // First pass picks the longest key contained in the URL. Example:
            // ".../reportSellTotalAction.do?act=chartMain" contains both
            // "reportSellTotalAction.do" (24 chars) and the 38-char chartMain key, so the
            // chartMain key wins and the window becomes 950 by 700.
            foreach (string con in sizeMap.Keys)
            {
                // The position must be above 0, so a key found only at the very start of the URL
                // does not count; full URLs begin with the scheme, so keys are found later in the
                // string.
                if (url.IndexOf(con) > 0 && con.Length > longest.Length) longest = con;
            }
            // Second pass finds the chosen key and applies its size; if nothing matched, longest
            // stays empty, no key equals it, and the form is left unchanged.
            foreach (string con in sizeMap.Keys)
            {
                if (con == longest)
                {
                    SizeObject so = (SizeObject)sizeMap[con];
                    form.Width = so.width;
                    form.Height = so.height;
                    // Sales order add and view windows are also locked: no maximize box and a
                    // fixed border, so their mapped size cannot be changed.
                    if (con == "sellOrderFormAction.do?act=add" || con == "sellOrderFormAction.do?act=view")
                    {
                        form.MaximizeBox = false;
                        form.FormBorderStyle = FormBorderStyle.FixedSingle;
                    }
                    break;
                }
            }
        }

        //退出事件
        private void webBrowser_Quit(object sender, EventArgs e)
        {
            // Close raises FormClosing, so the browser's quit request and the tray menu's exit
            // item both go through the confirmation dialog.
            Close();
        }

        //文档加载完成事件
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Credentials are only filled and submitted when the page comes from the configured
            // server, checked by scheme, host and port.
            bool isLoginServer = isLoginServerPage();
            HtmlElement accountInput = webBrowser.Document.GetElementById("account");
            HtmlElement passwordInput = webBrowser.Document.GetElementById("password");
            // Both inputs must exist; the saved values, which may be empty, are written into their
            // value attributes.
            if (isLoginServer && accountInput != null && passwordInput != null)
            {
                accountInput.SetAttribute("value", account);
                passwordInput.SetAttribute("value", password);
            }
            HtmlElement loginBut = webBrowser.Document.GetElementById("loginBut");
            // Auto-login needs the server check, the saved flag, a login button and non-empty
            // account and password; the click triggers loginBut_Click, which saves the credentials
            // and submits.
            if (isLoginServer && isAutoLogin && loginBut != null && account != "" && password != "")
            {
                loginBut.InvokeMember("click");
            }
            // The login button is hooked on every completion in which it exists; its absence is
            // what marks a page as not being the login page.
            if (loginBut != null)
            {
                loginBut.Click += new HtmlElementEventHandler(loginBut_Click);
            }
            else
            {
                // Only the very first completed document is checked: if the server did not return
                // the login page, the local error.html from the application folder is shown.
                if (firstOpen)
                {
                    webBrowser.Navigate(Application.StartupPath + "\\error.html");
                }
            }
            // Cleared after any first document, so later pages without a login button, such as the
            // main system pages, are left alone.
            firstOpen = false;

            //客户端设置
            HtmlElement clientSettingBut = webBrowser.Document.GetElementById("clientSettingBtn");
            // The Unload hook is added whenever the button is present, and it clears the flag when
            // the page goes away; the Click hook is added only while the flag is clear.
            if (clientSettingBut != null)
            {
                webBrowser.Document.Window.Unload += new HtmlElementEventHandler(this.clientSettingBtnDocument_Unload);
                if (!clientSettingBtnAdded)
                {
                    clientSettingBut.Click += new HtmlElementEventHandler(clientSettingBtn_Click);
                    clientSettingBtnAdded = true;
                }
            }

            //重新加载系统
            HtmlElement reConnectBntBut = webBrowser.Document.GetElementById("reConnectBnt");
            // Hooked each time the button is found; the handler reloads the login page from the
            // beginning.
            if (reConnectBntBut != null)
            {
                reConnectBntBut.Click += new HtmlElementEventHandler(reConnectBnt_Click);
            }

            //关于
            HtmlElement aboutBut = webBrowser.Document.GetElementById("aboutBut");
            // Same attach-once pattern as the client-setting button, with its own flag and Unload
            // reset.
            if (aboutBut != null)
            {
                webBrowser.Document.Window.Unload += new HtmlElementEventHandler(this.aboutButDocument_Unload);
                if (!aboutButAdded)
                {
                    aboutBut.Click += new HtmlElementEventHandler(aboutBut_Click);
                    aboutButAdded = true;
                }
            }

            //遍历框架
            int frameCount = webBrowser.Document.Window.Frames.Count;
            // Print buttons live inside frames, so every frame of the top document is searched for
            // each known button id.
            for (int i = 0; i < frameCount; i++)
            {
                //收据打印
                HtmlElement receiptPrintButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("receiptPrintBut");
                if (receiptPrintButton != null)
                {
                    // The frame's document is kept so the click handler can later call this
                    // frame's script function.
                    receiptPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    receiptPrintDocument.Window.Unload += new HtmlElementEventHandler(this.receiptPrintDocument_Unload);
                    // DocumentCompleted can fire more than once for a page with frames; the flag
                    // keeps this button from getting a second Click handler until its frame
                    // unloads.
                    if (!printReceiptAdded)
                    {
                        receiptPrintButton.Click += new HtmlElementEventHandler(receiptPrintBut_Click);
                        printReceiptAdded = true;
                    }
                }

                //打印质保卡
                HtmlElement cardPrintButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("printCardBut");
                if (cardPrintButton != null)
                {
                    cardPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    cardPrintDocument.Window.Unload += new HtmlElementEventHandler(this.cardPrintDocument_Unload);
                    if (!printCardAdded)
                    {
                        cardPrintButton.Click += new HtmlElementEventHandler(cardPrintBut_Click);
                        printCardAdded = true;
                    }
                }

                //批量打单
                HtmlElement batchButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("batchBut");
                // The batch send-goods button follows the same pattern; its handler also reads the
                // print mode and printer from settings.
                if (batchButton != null)
                {
                    batchPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    batchPrintDocument.Window.Unload += new HtmlElementEventHandler(this.batchPrintDocument_Unload);
                    if (!printBatchAdded)
                    {
                        batchButton.Click += new HtmlElementEventHandler(batchPrintBut_Click);
                        printBatchAdded = true;
                    }
                }

                //批量打工单
                HtmlElement batchWorkBillButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("batchWorkBillBut");
                if (batchWorkBillButton != null)
                {
                    batchWorkBillPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    batchWorkBillPrintDocument.Window.Unload += new HtmlElementEventHandler(this.batchWorkBillPrintDocument_Unload);
                    if (!printWorkBillBatchAdded)
                    {
                        batchWorkBillButton.Click += new HtmlElementEventHandler(batchWorkBillPrintBut_Click);
                        printWorkBillBatchAdded = true;
                    }
                }

                //批量打生产进度单
                HtmlElement batchWorkScheduleButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("batchWorkScheduleBut");
                if (batchWorkScheduleButton != null)
                {
                    batchWorkSchedulePrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    batchWorkSchedulePrintDocument.Window.Unload += new HtmlElementEventHandler(this.batchWorkSchedulePrintDocument_Unload);
                    if (!printWorkScheduleBatchAdded)
                    {
                        batchWorkScheduleButton.Click += new HtmlElementEventHandler(batchWorkSchedulePrintBut_Click);
                        printWorkScheduleBatchAdded = true;
                    }
                }

                //合并打单
                HtmlElement coalescentButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("coalescentBut");
                if (coalescentButton != null)
                {
                    coalescentPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    coalescentPrintDocument.Window.Unload += new HtmlElementEventHandler(this.coalescentPrintDocument_Unload);
                    if (!printCoalescentAdded)
                    {
                        coalescentButton.Click += new HtmlElementEventHandler(coalescentPrintBut_Click);
                        printCoalescentAdded = true;
                    }
                }

                //打印标签
                HtmlElement labelPrintButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("printLabelBut");
                // The label button's document and flag work like the others; each button has its
                // own flag, so unloading one frame re-arms only its own button.
                if (labelPrintButton != null)
                {
                    labelPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    labelPrintDocument.Window.Unload += new HtmlElementEventHandler(this.labelPrintDocument_Unload);
                    if (!printLabelAdded)
                    {
                        labelPrintButton.Click += new HtmlElementEventHandler(labelPrintBut_Click);
                        printLabelAdded = true;
                    }
                }

                //打印点检卡
                HtmlElement printCheckOutButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("printCheckOutBut");
                if (printCheckOutButton != null)
                {
                    checkOutPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    checkOutPrintDocument.Window.Unload += new HtmlElementEventHandler(this.checkOutPrintDocument_Unload);
                    if (!printCheckOutAdded)
                    {
                        printCheckOutButton.Click += new HtmlElementEventHandler(checkOutPrintBut_Click);
                        printCheckOutAdded = true;
                    }
                }

                //发货单打印
                HtmlElement outListButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("printOutListBut");
                if (outListButton != null)
                {
                    outListPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    outListPrintDocument.Window.Unload += new HtmlElementEventHandler(this.outListPrintDocument_Unload);
                    if (!printOutListAdded)
                    {
                        outListButton.Click += new HtmlElementEventHandler(outListPrintBut_Click);
                        printOutListAdded = true;
                    }
                }

                //批量打印条码
                HtmlElement barCodeBatchButton = webBrowser.Document.Window.Frames[i].Document.GetElementById("printBarCodeBatchBut");
                // Barcode batch printing is hooked the same way; its handler gets a number range
                // instead of record ids.
                if (barCodeBatchButton != null)
                {
                    barCodeBatchPrintDocument = webBrowser.Document.Window.Frames[i].Document;
                    barCodeBatchPrintDocument.Window.Unload += new HtmlElementEventHandler(this.barCodeBatchPrintDocument_Unload);
                    if (!printBarCodeBatchAdded)
                    {
                        barCodeBatchButton.Click += new HtmlElementEventHandler(barCodeBatchPrintBut_Click);
                        printBarCodeBatchAdded = true;
                    }
                }
            }
        }

        //当前页面是否来自设置的服务器
        private bool isLoginServerPage()
        {
            // Compares the current page with the configured login URL. A file page, such as the
            // local error page, never counts, nor does a page without a URL.
            Uri pageUri = webBrowser.Document.Url;
            string loginUrl = ip.Contains("://") ? ip : "http://" + ip;
            Uri loginUri;
            // Only scheme, host and port are compared, case-insensitively, so any page on the same
            // server matches whatever its path; the same host on another port does not.
            return pageUri != null && !pageUri.IsFile
                && Uri.TryCreate(loginUrl, UriKind.Absolute, out loginUri)
                && Uri.Compare(pageUri, loginUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        //页面卸载事件
        private void receiptPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            // Clearing the flag lets the next DocumentCompleted attach a Click handler to the new
            // page's button.
            printReceiptAdded = false;
        }

        private void cardPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printCardAdded = false;
        }

        private void batchPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printBatchAdded = false;
        }

        private void batchWorkBillPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printWorkBillBatchAdded = false;
        }

        private void batchWorkSchedulePrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printWorkScheduleBatchAdded = false;
        }

        private void coalescentPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printCoalescentAdded = false;
        }

        private void labelPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printLabelAdded = false;
        }

        private void checkOutPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printCheckOutAdded = false;
        }

        private void outListPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printOutListAdded = false;
        }

        private void barCodeBatchPrintDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            printBarCodeBatchAdded = false;
        }

        /// <summary>
        /// Re-arms the about button for the next loaded page.
        /// </summary>
        private void aboutButDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            aboutButAdded = false;
        }

        /// <summary>
        /// Re-arms the client-setting button; reConnectBnt_Click also clears this flag.
        /// </summary>
        private void clientSettingBtnDocument_Unload(object sender, HtmlElementEventArgs e)
        {
            clientSettingBtnAdded = false;
        }

        //收据打印按钮点击事件
        private void receiptPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            // The frame's toReceiptClient script returns the receipt data as an XML string, or an
            // empty string when nothing is selected.
            string xmlStr = (string)receiptPrintDocument.InvokeScript("toReceiptClient");
            // An empty result means no record was chosen, so the user is asked to select one.
            if (xmlStr.Equals(""))
            {
                MessageBox.Show("请先选择需要打印的记录！");
            }
            else
            {
                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    // Text that is not well-formed XML is reported and nothing is printed.
                    xmlDoc.LoadXml(xmlStr);
                }
                catch
                {
                    MessageBox.Show("获取帐单数据出错，请重试!");
                    return;
                }
                // The parsed document goes to a modal print form, so the browser is blocked until
                // printing is done.
                ReceiptPrintForm rpf = new ReceiptPrintForm(xmlDoc);
                rpf.ShowDialog();
            }
        }

        //打印质保卡按钮点击事件
        private void cardPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            // The card script can also return "cancel", which ends the click silently; "" asks for
            // a selection and anything else is parsed as XML.
            string xmlStr = (string)cardPrintDocument.InvokeScript("toCardClient");
            if (xmlStr.Equals("cancel"))
            {

            }
            else if (xmlStr.Equals(""))
            {
                MessageBox.Show("请先选择需要打印的记录！", "提醒");
            }
            else
            {
                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    xmlDoc.LoadXml(xmlStr);
                }
                catch
                {
                    MessageBox.Show("获取质保卡数据出错，请重试!", "提醒");
                    return;
                }
                BatchCardPrintForm rpf = new BatchCardPrintForm(xmlDoc);
                rpf.ShowDialog();
            }
        }

        #region 发货通知单打印

        //批量发货通知单打印
        private void batchPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            // Clears TopMost so dialogs and preview windows opened for this print are not hidden
            // behind the main window.
            this.TopMost = false;
            FalseToothWebBrowser.Properties.Settings setting = new FalseToothWebBrowser.Properties.Settings();
            string printType = setting.dBillPrintType;
            // The page's batchPrint script gets the configured print mode and returns "ids|user",
            // "" when nothing is selected, or "cancel".
            string dataIds = (string)batchPrintDocument.InvokeScript("batchPrint", new object[] { printType });
            // Mode "1" ends here after the script call; any other mode downloads and prints on the
            // client.
            if (!printType.Equals("1"))
            {
                if (dataIds.Equals(""))
                {
                    MessageBox.Show("请先选择要打单的记录！", "提醒");
                }
                else
                {
                    // "cancel" from the script stops quietly, with no message and no thread.
                    if (dataIds.Equals("cancel"))
                    {
                        return;
                    }
                    // Settings are read here on the UI thread and passed in the order ids, mode,
                    // base URL, printer; the worker unpacks them by these positions.
                    object[] param = new object[] { dataIds, printType, setting.connUrl, setting.dBillPrinter };
                    // Download and printing run on a separate thread so the UI stays responsive
                    // while the server builds the spreadsheet.
                    Thread getExcelThread = new Thread(new ParameterizedThreadStart(this.batchPrintSendGoodsBill));
                    getExcelThread.Start(param);
                }
            }
        }

        //批量打发货通知单的Excel
        private void batchPrintSendGoodsBill(object temp)
        {
            // Unpacks the object array built by batchPrintBut_Click; positions must match that
            // order.
            object[] param = (object[])temp;
            string dataIds = (string)param[0];
            string printType = (string)param[1];
            string connUrl = (string)param[2];
            string printer = (string)param[3];
            // The script's result is split at "|": for "17|3", data[0]="17" goes into billIds and
            // data[1]="3" into inputMan.
            string[] data = dataIds.Split('|');
            // Same slash rule as the login URL, so the servlet path is joined with exactly one
            // slash.
            if (connUrl.EndsWith("/"))
            {
                connUrl = connUrl + "toExcelServlet?run=com.elmetec.erp.excel.SendGoodsBillExcel&type=batch&billIds=" + data[0] + "&inputMan=" + data[1];
            }
            else
            {
                connUrl = connUrl + "/toExcelServlet?run=com.elmetec.erp.excel.SendGoodsBillExcel&type=batch&billIds=" + data[0] + "&inputMan=" + data[1];
            }
            // The URL uses type=batch; coalescentPrintSendGoodsBill builds the same request with
            // type=coalescent.
            this.excelPrint(connUrl, printType, printer);
        }
        #endregion

        #region 生产工单打印

        //批量生产工单打印
        private void batchWorkBillPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            FalseToothWebBrowser.Properties.Settings setting = new FalseToothWebBrowser.Properties.Settings();
            string printType = setting.wBillPrintType;
            // The work-bill script takes the work-bill print mode; unlike send-goods printing, no
            // "cancel" result is checked, only "".
            string dataIds = (string)batchWorkBillPrintDocument.InvokeScript("batchPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (dataIds.Equals(""))
                {
                    MessageBox.Show("请先选择要打印的记录！", "提醒");
                }
                else
                {
                    // Uses the work-form printer; the schedule print below shares this printer and
                    // the same print mode.
                    object[] param = new object[] { dataIds, printType, setting.connUrl, setting.workFormPrinter };
                    Thread getExcelThread = new Thread(new ParameterizedThreadStart(this.batchPrintWorkBill));
                    getExcelThread.Start(param);
                }
            }
        }

        //批量打生产工单的Excel
        private void batchPrintWorkBill(object temp)
        {
            object[] param = (object[])temp;
            string dataIds = (string)param[0];
            string printType = (string)param[1];
            string connUrl = (string)param[2];
            string printer = (string)param[3];
            // Split like the send-goods ids: the part after "|" is sent as userId.
            string[] data = dataIds.Split('|');
            if (connUrl.EndsWith("/"))
            {
                connUrl = connUrl + "toExcelServlet?run=com.elmetec.erp.excel.WorkFormExcel&billIds=" + data[0] + "&userId=" + data[1];
            }
            else
            {
                connUrl = connUrl + "/toExcelServlet?run=com.elmetec.erp.excel.WorkFormExcel&billIds=" + data[0] + "&userId=" + data[1];
            }
            this.excelPrint(connUrl, printType, printer);
        }
        #endregion

        #region 批量打生产进度单

        //批量打生产进度单
        private void batchWorkSchedulePrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            FalseToothWebBrowser.Properties.Settings setting = new FalseToothWebBrowser.Properties.Settings();
            string printType = setting.wBillPrintType;
            // Schedule printing uses the batchSchedulePrint script but the same settings as
            // work-bill printing.
            string dataIds = (string)batchWorkSchedulePrintDocument.InvokeScript("batchSchedulePrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (dataIds.Equals(""))
                {
                    MessageBox.Show("请先选择要打印的记录！", "提醒");
                }
                else
                {
                    object[] param = new object[] { dataIds, printType, setting.connUrl, setting.workFormPrinter };
                    Thread getExcelThread = new Thread(new ParameterizedThreadStart(this.batchPrintWorkSchedule));
                    getExcelThread.Start(param);
                }
            }
        }

        //批量打生产进度单的Excel
        private void batchPrintWorkSchedule(object temp)
        {
            object[] param = (object[])temp;
            string dataIds = (string)param[0];
            string printType = (string)param[1];
            string connUrl = (string)param[2];
            string printer = (string)param[3];
            // "ids|user" is split the same way; only the servlet class differs from
            // batchPrintWorkBill.
            string[] data = dataIds.Split('|');
            if (connUrl.EndsWith("/"))
            {
                connUrl = connUrl + "toExcelServlet?run=com.elmetec.erp.excel.WorkScheduleExcel&billIds=" + data[0] + "&userId=" + data[1];
            }
            else
            {
                connUrl = connUrl + "/toExcelServlet?run=com.elmetec.erp.excel.WorkScheduleExcel&billIds=" + data[0] + "&userId=" + data[1];
            }
            this.excelPrint(connUrl, printType, printer);
        }
        #endregion

        #region 合并打发货通知单

        //合并打单
        private void coalescentPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            FalseToothWebBrowser.Properties.Settings setting = new FalseToothWebBrowser.Properties.Settings();
            string printType = setting.dBillPrintType;
            // The coalescentPrint script returns "ids|user", "" when the selection cannot be
            // merged or is empty, or "cancel".
            string dataIds = (string)coalescentPrintDocument.InvokeScript("coalescentPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (dataIds.Equals(""))
                {
                    MessageBox.Show("请先选择要合并打单的记录，并且同一个客户才能合并打单！", "提醒");
                }
                else
                {
                    if (dataIds.Equals("cancel"))
                    {
                        return;
                    }
                    object[] param = new object[] { dataIds, printType, setting.connUrl, setting.dBillPrinter };
                    Thread getExcelThread = new Thread(new ParameterizedThreadStart(this.coalescentPrintSendGoodsBill));
                    getExcelThread.Start(param);
                }
            }
        }

        //合并打发货通知单的Excel
        private void coalescentPrintSendGoodsBill(object temp)
        {
            object[] param = (object[])temp;
            string dataIds = (string)param[0];
            string printType = (string)param[1];
            string connUrl = (string)param[2];
            string printer = (string)param[3];
            string[] data = dataIds.Split('|');
            if (connUrl.EndsWith("/"))
            {
                connUrl = connUrl + "toExcelServlet?run=com.elmetec.erp.excel.SendGoodsBillExcel&type=coalescent&billIds=" + data[0] + "&inputMan=" + data[1];
            }
            else
            {
                connUrl = connUrl + "/toExcelServlet?run=com.elmetec.erp.excel.SendGoodsBillExcel&type=coalescent&billIds=" + data[0] + "&inputMan=" + data[1];
            }
            this.excelPrint(connUrl, printType, printer);
        }
        #endregion

        #region 批量打印条形码
        //批量打印条形码
        private void barCodeBatchPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            FalseToothWebBrowser.Properties.Settings setting = new FalseToothWebBrowser.Properties.Settings();
            string printType = setting.barCodePrintType;
            // The script returns a number range as text; no empty check is done here, so
            // validation happens in batchPrintBarCode.
            string numbers = (string)barCodeBatchPrintDocument.InvokeScript("barCodeBatchPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                // The same four-value order as the other print threads, with the range string in
                // place of ids.
                object[] param = new object[] { numbers, printType, setting.connUrl, setting.barCodePrinter };
                Thread getExcelThread = new Thread(new ParameterizedThreadStart(this.batchPrintBarCode));
                getExcelThread.Start(param);
            }
        }

        //批量打印条码
        private void batchPrintBarCode(object temp)
        {
            object[] param = (object[])temp;
            string numbers = (string)param[0];
            string printType = (string)param[1];
            string connUrl = (string)param[2];
            string printer = (string)param[3];
            // Splits the range at "-": "100-250" gives start "100" and end "250". Extra parts
            // after a second dash are ignored.
            String[] number = numbers.Split('-');
            // Fewer than two parts, or an empty start or end, shows the prompt from the worker
            // thread and downloads nothing.
            if (number.Length < 2 || number[0].Equals("") || number[1].Equals(""))
            {
                MessageBox.Show("请先输入需要生成条形码的号码！", "提醒");
            }
            else
            {
                if (connUrl.EndsWith("/"))
                {
                    connUrl = connUrl + "toExcelServlet?run=com.elmetec.erp.excel.BarCodeBatchExcel&startNumber=" + number[0] + "&endNumber=" + number[1];
                }
                else
                {
                    connUrl = connUrl + "/toExcelServlet?run=com.elmetec.erp.excel.BarCodeBatchExcel&startNumber=" + number[0] + "&endNumber=" + number[1];
                }
                this.excelPrint(connUrl, printType, printer);
            }
        }

        #endregion

        #region 打印标签
        // 打印生产工单上的标签
        private void labelPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            FalseToothWebBrowser.Properties.Settings setting = new FalseToothWebBrowser.Properties.Settings();
            string printType = setting.labelPrintType;
            // Label printing sends the script result as it is, with no "|" split.
            string dataIds = (string)labelPrintDocument.InvokeScript("labelPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (dataIds.Equals(""))
                {
                    MessageBox.Show("请先选择要打印的记录！", "提醒");
                }
                else
                {
                    object[] param = new object[] { dataIds, printType, setting.connUrl, setting.labelPrinter };
                    Thread getExcelThread = new Thread(new ParameterizedThreadStart(this.labelPrint));
                    getExcelThread.Start(param);
                }
            }
        }

        //打生产工单上标签的Excel
        private void labelPrint(object temp)
        {
            object[] param = (object[])temp;
            string dataIds = (string)param[0];
            string printType = (string)param[1];
            string connUrl = (string)param[2];
            string printer = (string)param[3];
            // The whole id string becomes billIds, so no user id is sent for labels.
            if (connUrl.EndsWith("/"))
            {
                connUrl = connUrl + "toExcelServlet?run=com.elmetec.erp.excel.LabelExcel&billIds=" + dataIds;
            }
            else
            {
                connUrl = connUrl + "/toExcelServlet?run=com.elmetec.erp.excel.LabelExcel&billIds=" + dataIds;
            }
            this.excelPrint(connUrl, printType, printer);
        }
        #endregion

        #region 打印生产工单上的点检卡
        // 打印生产工单上的点检卡
        private void checkOutPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            FalseToothWebBrowser.Properties.Settings setting = new FalseToothWebBrowser.Properties.Settings();
            string printType = setting.checkOutPrintType;
            // Check cards use their own print mode and printer from settings, following the same
            // empty-result rule as labels.
            string dataIds = (string)checkOutPrintDocument.InvokeScript("checkOutPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (dataIds.Equals(""))
                {
                    MessageBox.Show("请先选择要打印的记录！", "提醒");
                }
                else
                {
                    object[] param = new object[] { dataIds, printType, setting.connUrl, setting.checkOutPrinter };
                    Thread getExcelThread = new Thread(new ParameterizedThreadStart(this.checkOutPrint));
                    getExcelThread.Start(param);
                }
            }
        }

        //打生产工单上点检卡的Excel
        private void checkOutPrint(object temp)
        {
            object[] param = (object[])temp;
            string dataIds = (string)param[0];
            string printType = (string)param[1];
            string connUrl = (string)param[2];
            string printer = (string)param[3];
            // The id string is passed through whole, as for labels.
            if (connUrl.EndsWith("/"))
            {
                connUrl = connUrl + "toExcelServlet?run=com.elmetec.erp.excel.CheckOutExcel&billIds=" + dataIds;
            }
            else
            {
                connUrl = connUrl + "/toExcelServlet?run=com.elmetec.erp.excel.CheckOutExcel&billIds=" + dataIds;
            }
            this.excelPrint(connUrl, printType, printer);
        }
        #endregion

        #region 发货单打印
        //打印发货单
        private void outListPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            FalseToothWebBrowser.Properties.Settings setting = new FalseToothWebBrowser.Properties.Settings();
            string printType = setting.outListPrintType;
            // The delivery list reads outListPrintType and outListPrinter; the other flow is as
            // for labels.
            string dataIds = (string)outListPrintDocument.InvokeScript("outListPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (dataIds.Equals(""))
                {
                    MessageBox.Show("请先选择要打印的记录！", "提醒");
                }
                else
                {
                    object[] param = new object[] { dataIds, printType, setting.connUrl, setting.outListPrinter };
                    Thread getExcelThread = new Thread(new ParameterizedThreadStart(this.outListPrint));
                    getExcelThread.Start(param);
                }
            }
        }

        //打发货单的Excel
        private void outListPrint(object temp)
        {
            object[] param = (object[])temp;
            string dataIds = (string)param[0];
            string printType = (string)param[1];
            string connUrl = (string)param[2];
            string printer = (string)param[3];
            // The ids go to the servlet unchanged in billIds.
            if (connUrl.EndsWith("/"))
            {
                connUrl = connUrl + "toExcelServlet?run=com.elmetec.erp.excel.OutListExcel&billIds=" + dataIds;
            }
            else
            {
                connUrl = connUrl + "/toExcelServlet?run=com.elmetec.erp.excel.OutListExcel&billIds=" + dataIds;
            }
            this.excelPrint(connUrl, printType, printer);
        }
        #endregion

        #region Excel打印共用方法

        /// <summary>
        /// Shared by every print thread: downloads the spreadsheet into a temporary file, opens it
        /// in Excel and prints or previews it by mode. Mode "3" prints straight to the given
        /// printer, mode "2" previews with that printer made the default for the time, and any
        /// other mode opens the file without printing. The file is deleted afterwards, and any
        /// exception thrown outside the inner try falls back to wpsPrint with the same file.
        /// </summary>
        private void excelPrint(string connUrl, string printType, string printer)
        {
            // The file name comes from DateTime.Now.Ticks, so two prints started at different
            // moments write to different files in the application folder.
            string localFileName = Application.StartupPath + "/" + DateTime.Now.Ticks.ToString() + ".xls";
            byte[] myDataBuffer;
            WebClient webClient = new WebClient();
            try
            {
                // A failed download shows a message and ends here, before any file is written.
                myDataBuffer = webClient.DownloadData(connUrl);
            }
            catch
            {
                MessageBox.Show("获取打印数据出错，请重试!", "提醒");
                return;
            }
            // OpenOrCreate overwrites from the start of the file; the stream is closed before
            // Excel opens the file.
            FileStream fileStream = new FileStream(localFileName, FileMode.OpenOrCreate);
            fileStream.Write(myDataBuffer, 0, myDataBuffer.Length);
            fileStream.Flush();
            fileStream.Close();

            try
            {
                // Creating the Excel application is outside the inner try, so a failure here
                // reaches the outer catch while the downloaded file still exists, and wpsPrint can
                // use it.
                Excel.Application excel = new Excel.ApplicationClass();
                // Turns off Excel's prompts so automation is not stopped by dialogs, such as a
                // save prompt when Quit is called.
                excel.DisplayAlerts = false;
                Excel.Workbook workbook = null;
                PrintDocument pd;
                string printerName;
                try
                {
                    // Workbooks.Add with a file name creates a new workbook based on that file, so
                    // the downloaded file itself is not opened for editing.
                    workbook = excel.Application.Workbooks.Add(localFileName);
                    if (printType.Equals("3"))
                    {
                        // The fifth PrintOut argument is the active printer, so the configured
                        // printer is used without changing the system default.
                        workbook.PrintOut(Type.Missing, Type.Missing, Type.Missing, Type.Missing, printer, Type.Missing, Type.Missing, Type.Missing);
                    }
                    else if (printType.Equals("2"))
                    {
                        // A new PrintDocument starts on the current default printer, so its name
                        // is saved here to be restored after the preview.
                        pd = new PrintDocument();
                        printerName = pd.PrinterSettings.PrinterName;
                        SetDefaultPrinter(printer);
                        try
                        {
                            // Excel must be visible for its preview window to be seen.
                            excel.Visible = true;
                            workbook.Worksheets.PrintPreview(System.Type.Missing);
                        }
                        finally
                        {
                            // The original default printer is put back in finally, even when the
                            // preview throws.
                            SetDefaultPrinter(printerName);
                        }
                        pd = null;
                    }
                }
                catch (AccessViolationException ex)
                {
                    // Access violations from the automation call are only written to the console,
                    // with no message to the user.
                    System.Console.WriteLine(ex.Message);
                }
                catch (Exception ex)
                {
                    // Other errors are logged and shown; either way the finally still quits Excel
                    // and deletes the file.
                    System.Console.WriteLine(ex.StackTrace);
                    MessageBox.Show("打印出错：" + ex.Message, "提醒");
                }
                finally
                {
                    // Quit and ReleaseComObject end the Excel process and drop the reference the
                    // runtime holds on it.
                    if (excel != null)
                    {
                        excel.Quit();
                        Marshal.ReleaseComObject(excel);
                        excel = null;
                    }
                    // Collects leftover wrappers, such as the workbook's, so nothing keeps the
                    // Excel process alive.
                    GC.Collect();
                    // The temporary file is removed after every print attempt that reached Excel.
                    File.Delete(localFileName);
                }
            }
            catch
            {
                // Reached when Excel could not be started, for example when its COM class is not
                // registered; the same URL, mode, printer and local file are passed on.
                wpsPrint(connUrl, printType, printer, localFileName);
            }
        }

        /// <summary>
        /// Same flow as excelPrint, but through the ET automation object. If that object cannot be
        /// created either, the outer catch tells the user that no spreadsheet application is
        /// installed.
        /// </summary>
        private void wpsPrint(string connUrl, string printType, string printer, string localFileName)
        {
            try
            {
                // A failure creating the ET application goes straight to the outer catch.
                ET.Application excel = new ET.ApplicationClass();
                excel.DisplayAlerts = false;
                ET.Workbooks books = null;
                ET._Workbook book = null;
                PrintDocument pd;
                string printerName;
                try
                {
                    excel.Visible = false;
                    if (excel == null)
                    {
                        throw (new Exception("打开 WPS Excel应用时发生错误！"));
                    }
                    books = excel.Workbooks;
                    // As in excelPrint, a new workbook is created from the downloaded file.
                    book = books.Add(localFileName);
                    if (printType.Equals("3"))
                    {
                        // The printer is passed by position as in the Excel call, and the further
                        // arguments are given explicitly.
                        book.PrintOut(Type.Missing, Type.Missing, Type.Missing, Type.Missing, printer, Type.Missing, Type.Missing, Type.Missing, false, 1, 1, 0, 0, false, default(ET.ETPaperTray), false, default(ET.ETPaperOrder));
                    }
                    else if (printType.Equals("2"))
                    {
                        pd = new PrintDocument();
                        printerName = pd.PrinterSettings.PrinterName;
                        SetDefaultPrinter(printer);
                        try
                        {
                            excel.Visible = true;
                            book.Worksheets.PrintPreview(Type.Missing);
                        }
                        finally
                        {
                            // Restores the default printer read from the PrintDocument before the
                            // preview.
                            SetDefaultPrinter(printerName);
                        }
                        pd = null;
                    }

                }
                catch (AccessViolationException ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                    MessageBox.Show("打印出错：" + ex.Message, "提醒");
                }
                finally
                {
                    if (excel != null)
                    {
                        excel.Quit();
                        Marshal.ReleaseComObject(excel);
                        excel = null;
                    }
                    GC.Collect();
                    // Deletes the downloaded file once the ET attempt has run.
                    File.Delete(localFileName);
                }
            }
            catch
            {
                // Shown only when neither application object could be created.
                MessageBox.Show("您的电脑上没有安装Microsoft Excel 或 WPS，请安装后重试。", "提醒");
            }
        }

        #endregion

        //登录按钮点击事件
        private void loginBut_Click(object sender, HtmlElementEventArgs e)
        {
            // Read flags come from a fresh Settings instance, while the saved values are written
            // to Settings.Default.
            FalseToothWebBrowser.Properties.Settings settings = new FalseToothWebBrowser.Properties.Settings();
            HtmlElement accountInput = webBrowser.Document.GetElementById("account");
            HtmlElement passwordInput = webBrowser.Document.GetElementById("password");
            // When saving is turned off, or the input is missing, an empty string is stored; this
            // also stops auto-login on the next start.
            if (settings.isSaveAccount && accountInput != null)
            {
                Properties.Settings.Default.account = accountInput.GetAttribute("value");
            }
            else
            {
                Properties.Settings.Default.account = "";
            }
            if (settings.isSavePassword && passwordInput != null)
            {
                Properties.Settings.Default.password = passwordInput.GetAttribute("value");
            }
            else
            {
                Properties.Settings.Default.password = "";
            }
            // Saves now, so the values are kept even if the submit does not succeed.
            Properties.Settings.Default.Save();
            // The page's formSubmit script decides whether to submit; its boolean result becomes
            // the click's return value.
            bool result = (bool)webBrowser.Document.InvokeScript("formSubmit");
            e.ReturnValue = result;
        }

        //重新加载系统
        private void reConnectBnt_Click(object sender, HtmlElementEventArgs e)
        {
            // Resets first-load state so the next completed page is checked again, with the error
            // page shown if it is not the login page.
            firstOpen = true;
            clientSettingBtnAdded = false;
            // ip already holds the full login URL built in Load.
            webBrowser.Navigate(ip);
        }

        //客户端设置
        private void clientSettingBtn_Click(object sender, HtmlElementEventArgs e)
        {
            // Modal settings dialog; values changed here are read through new Settings instances,
            // such as those in the print handlers.
            SettingForm sf = new SettingForm();
            sf.ShowDialog();
        }

        //关于
        private void aboutBut_Click(object sender, HtmlElementEventArgs e)
        {
            AboutForm af = new AboutForm();
            // The about dialog is given a fixed size before it is shown modally.
            af.Width = 606;
            af.Height = 378;
            af.ShowDialog();
        }

        //系统退出事件
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close path, including the browser's quit and the tray exit item, asks for
            // confirmation; answering No cancels the close.
            if (MessageBox.Show("确认退出系统？", "提醒 ", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                e.Cancel = false; //退出程序
            }
            else
            {
                e.Cancel = true;
            }
        }

        //菜单项点击事件
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The tray menu's settings item opens the same dialog as the page's client-setting
            // button.
            SettingForm sf = new SettingForm();
            sf.ShowDialog();
        }
    }
}
