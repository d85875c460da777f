/*
 * Turns an XML report definition, a header recordset and a data recordset into paged HTML, which a
 * ReportPaperAll instance collects and saves. Construction with arguments runs InitReport.
 * InitReport reads the Base paper settings, then collects the head and foot sections, the group
 * templates, the data head and the data row template, and finally calls BuildReport. When data is
 * present, the paper object calls back into PrintSectionEvent for each section type; that handler
 * raises the public events, fills templates from the current row, the counters and the sums, and
 * adds the resulting HTML back to the paper. Section templates are rewritten in place: field,
 * constant, variable and sum elements become text, and Bar, Grid and Chart elements become image
 * files.
 */
using System;
using System.Xml;
using System.Collections;
using wellavio.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using wellavio.BarCode;
using wellavio.Environment;
using Zalbeto.Chart;
using Zalbeto.Format;
using StringFormat = Zalbeto.Format.StringFormat;

namespace wellavio.Report{
    /// <summary>
    /// One instance builds one report. Its state is filled by InitReport, and getPageCount and
    /// getPageFile work only after LoadBaseData has created pa.
    /// </summary>
    public class ReportBuilder2{
        #region 内部变量
	        //报表
	        private XmlDocument RptStock;    //报表定义
	        /// <summary>
	        /// Cursor over the detail rows. When it is null, BuildReport writes a single page with
	        /// no events and no detail rows.
	        /// </summary>
	        private xmlrst RptData;          //报表数据
	        /// <summary>
	        /// InitReport advances this cursor once. From then on getDataHash supplies the one
	        /// header row used for Field substitution in every section, every chart and the data
	        /// head.
	        /// </summary>
	        private xmlrst RptHead;          //报表抬头

            //非段落属性
	        private int FieldCount;          //字段个数
            /// <summary>
            /// Sized to every child of DataHead, but only the first FieldCount entries are filled,
            /// one per Column child in order. ImportDataXml pairs entry i with cell i of a row
            /// template.
            /// </summary>
            private ReportField[] Fields;    //字段定义
            /// <summary>
            /// Shared with pa through pa.rptsum in LoadBaseData. InitSum registers field names
            /// under a SumType, and ReplaceSumNode and ReplaceNodeByGrid read the totals back.
            /// </summary>
            private ReportSumAll RptSum = new ReportSumAll();   //统计储备

            /// <summary>
            /// Built once by FormatDataHead. It opens a row, a cell and an inner bordered table and
            /// leaves them open; the "&lt;/table&gt;&lt;/td&gt;&lt;/tr&gt;" sections added at
            /// report end or page end close them.
            /// </summary>
            private string DataHeadString;   //数据抬头字符串 

            /// <summary>
            /// Stays 1 unless DataHead carries RowCount. This value decides whether the Column
            /// children or the Rows children produce the header markup.
            /// </summary>
            private int DataHeadHigh;        //数据抬头行数

            /// <summary>
            /// Date and time strings are captured once when InitReport runs, so every page shows
            /// the same moment.
            /// </summary>
            private Hashtable SysConst;      //系统常量
            /// <summary>
            /// Integer counters keyed by name. Templates read them through DataConst elements, and
            /// the table is passed to pa.AddData with each row.
            /// </summary>
            private Hashtable DataConst;     //报表处理数记录
            /// <summary>
            /// Starts empty. Handlers receive it inside ReportArgs and can store values there for
            /// Var elements to show.
            /// </summary>
            private Hashtable DataVar;       //报表数据变量

            //以下为临时的页面属性记录
            private XmlDocument xmlGroupHead = null;   
            /// <summary>
            /// Each of these templates has a single tr root. ImportDataXml treats the children of
            /// that tr as cells.
            /// </summary>
            private XmlDocument xmlGroupFoot;
            private XmlDocument xmlData;
            /// <summary>
            /// Names taken from the By children of Report/Group, in document order, and passed to
            /// pa.InitGroupBy.
            /// </summary>
            private String[] GroupByField;

            /// <summary>
            /// Created in LoadBaseData. Every piece of output reaches it through AddSection,
            /// together with a height and a flag.
            /// </summary>
            private ReportPaperAll pa = null;

            /// <summary>
            /// Backing delegates for the custom events declared below. Each one stays null until a
            /// handler is added.
            /// </summary>
            private ReportChartHandler chartHandler;
            private ReportEventHandler pageHeadHandler;
            private ReportEventHandler pageEndHandler;
            private ReportEventHandler reportHeadHandler;
            private ReportEventHandler reportEndHandler;
            private ReportEventHandler groupHeadHandler;
            private ReportEventHandler groupEndHandler;
            private ReportEventHandler dataHandler;
            private ReportDataEventHandler subDataHandler;
	    #endregion

        #region 段落属性
                /// <summary>
                /// The three parts are joined as part1 + ReportName + part2 + GridLineType + part3.
                /// ReportName becomes the page title, and GridLineType names the stylesheet: with
                /// the default "Grid" the link reads href="Grid.css".
                /// </summary>
                private String PageBeginString1 = "<html><head><title>";
                private String PageBeginString2 = "</title></head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"/><link rel=\"stylesheet\" href=\"";
                private String PageBeginString3 = ".css\" type=\"text/css\"/><body topmargin=0 leftmargin=20><table border=0  topmargin=\"0\" leftmargin=\"0\" cellpadding=\"0\" cellspacing=\"0\">";
                /// <summary>
                /// Closes the outer table, the body and the document opened by the three begin
                /// strings.
                /// </summary>
                private String PageEndString = "</table></body></html>";
                private String ReportName = "";
                private String PageType = "";
                /// <summary>
                /// LoadBaseData replaces this with the height of the named paper, so 1000 applies
                /// only before that call.
                /// </summary>
                private int PageHigh = 1000;
                /// <summary>
                /// Never changed in this class, so the paper object is always created with a page
                /// foot height of 0.
                /// </summary>
                private int PageFootHigh = 0;
                /// <summary>
                /// Height passed for each data row, group head row and group foot row. LoadBaseData
                /// resets it to 20 and then applies the LineHigh attribute.
                /// </summary>
                private int LineHigh = 20;

                /// <summary>
                /// The margins default to 10 and are overwritten by the Left, Top, Right and Bottom
                /// attributes of Base. They are public so callers can read them after building.
                /// </summary>
                public int PageLeft = 10;
                public int PageTop = 10;
                public int PageRight = 10;
                public int PageBottom = 10;

                /// <summary>
                /// Used only as the stylesheet name inside the page begin markup.
                /// </summary>
                private string GridLineType = "Grid";               //网格线的处理类型

                /// <summary>
                /// Holds ReportSection2 objects in document order. ImportSectionXml walks this list
                /// and filters it by section type.
                /// </summary>
                private ArrayList RptSection = new ArrayList();
        #endregion
        #region ReportBuilder类方法
                /// <summary>
                /// Leaves every builder field unset, so InitReport must be called before any get
                /// method.
                /// </summary>
                public ReportBuilder2(){}
                /// <summary>
                /// Builds the whole report inside the constructor, so any exception raised by the
                /// definition or the data surfaces here.
                /// </summary>
                public ReportBuilder2(XmlDocument xmlStock,xmlrst xmlData,xmlrst xmlHead){
                    InitReport(xmlStock,xmlData,xmlHead);
                }

                /// <summary>
                /// Number of header rows, taken from RowCount, or 1 when RowCount is absent.
                /// </summary>
                public int getHeadHigh(){
                    return DataHeadHigh;
                }

                /// <summary>
                /// Order matters: LoadBaseData removes the Base node and creates pa, which
                /// FormatGroup needs for InitGroupBy; FormatSection and FormatGroup register sums
                /// before any page is built; the data head must exist before BuildReport emits it.
                /// </summary>
                public void InitReport(XmlDocument xmlStock,xmlrst xmlData,xmlrst xmlSection){
                    // Moves the head cursor onto its first row; every later getDataHash call on
                    // RptHead reads that row. This has to happen before FormatDataHead and before
                    // any section is imported.
                    xmlSection.Next();
                    RptStock = xmlStock;
                    RptData = xmlData;
                    RptHead = xmlSection;
                    FormatSysConst();
                    InitDataConst();
                    InitDataVar();
                    LoadBaseData();          //装载基本数据，以便纸张的定义
                    FormatSection();         //抽取其它宽度为DataLine的部件
                    FormatGroup();
                    DataHeadString = FormatDataHead();
                    FormatData();
                    BuildReport();
                }

                /// <summary>
                /// Each value is formatted with the Date, Time or DateTime pattern of StringFormat.
                /// Templates look the values up by name through SysConst elements.
                /// </summary>
                private void FormatSysConst(){
                    SysConst = new Hashtable();
                    SysConst.Add("SysDate",StringFormat.Format(System.DateTime.Now,"Date"));
                    SysConst.Add("SysTime",StringFormat.Format(System.DateTime.Now,"Time"));
                    SysConst.Add("SysDateTime",StringFormat.Format(System.DateTime.Now,"DateTime"));
                }

                /// <summary>
                /// All counters start at 0. In this class, GroupHead adds one to WithGroupLine and
                /// GroupLine and zeroes GroupSubLine, GroupFoot adds one to WithGroupLine, and
                /// PageBegin zeroes PageLine. Line is not touched here and only travels with the
                /// table to pa.AddData.
                /// </summary>
                private void InitDataConst(){
                    DataConst = new Hashtable();
                    DataConst.Add("Line",0);
                    DataConst.Add("WithGroupLine",0);
                    DataConst.Add("GroupSubLine",0);
                    DataConst.Add("GroupLine",0);
                    DataConst.Add("PageLine",0);
                }

                private void InitDataVar(){
                    DataVar = new Hashtable();
                }

                //加载表的一些基本数据，包含纸张的定义等
                private void LoadBaseData(){
                    // Base has to carry Name and Page, otherwise an exception is thrown. The other
                    // attributes are optional and are parsed with int.Parse, so a non-numeric
                    // value throws FormatException.
                    XmlNode Stock = RptStock.SelectSingleNode("Report/Base");
                    XmlAttribute NodePage;

                    NodePage = Stock.Attributes["Name"];
                    if(NodePage==null) throw new Exception("必须定义报表名称");
                    ReportName = NodePage.Value;

                    NodePage = Stock.Attributes["Page"];
                    if(NodePage==null) throw new Exception("必须定义报表纸张");
                    PageType = NodePage.Value;

                    // The Page value is handed to ReportPage, and its height becomes the page
                    // height that the paper object pages against.
                    ReportPage RptPage = new ReportPage(PageType);
                    PageHigh = RptPage.getHeight();
                    LineHigh = 20;

                    NodePage = Stock.Attributes["GridLine"];
                    // GridLine only changes the stylesheet name written into each page header.
                    if(NodePage!=null) GridLineType = NodePage.Value;

                    NodePage = Stock.Attributes["LineHigh"];
                    // For example, LineHigh="25" gives every data row a height of 25; without the
                    // attribute the 20 set just above remains.
                    if(NodePage!=null)LineHigh = int.Parse(NodePage.Value);
                    
                    NodePage = Stock.Attributes["Left"];
                    if(NodePage!=null)PageLeft = int.Parse(NodePage.Value);

                    NodePage = Stock.Attributes["Top"];
                    if(NodePage!=null)PageTop = int.Parse(NodePage.Value);

                    NodePage = Stock.Attributes["Right"];
                    if(NodePage!=null)PageRight = int.Parse(NodePage.Value);

                    NodePage = Stock.Attributes["Bottom"];
                    if(NodePage!=null)PageBottom = int.Parse(NodePage.Value);

                    // After its attributes are read, the Base element is removed from the
                    // definition document, so later lookups in RptStock no longer find it.
                    Stock.ParentNode.RemoveChild(Stock);

                    // Built only once PageHigh is known. The shared sum store is attached here,
                    // before FormatSection and FormatGroup register their fields in it.
                    pa = new ReportPaperAll(PageHigh,PageFootHigh);
                    pa.rptsum = RptSum;
                }

                //抽取各部件，包括表头，表底，页头，页底
                private void FormatSection(){
                    //分析页面的各个部件
                    XmlNode Stock = RptStock.SelectSingleNode("Report");
                    // Only PageHead, TitleHead, TitleFoot and PageFoot children are kept as
                    // sections. Several elements with the same name are all kept, in document
                    // order, and their output is concatenated.
                    for(int i = 0;i<Stock.ChildNodes.Count;i++){
                        if(Stock.ChildNodes[i].Name.Equals("PageHead"))
                        {
                            // PageHead sections register no sums and feed both the ReportBegin and
                            // the PageBegin imports.
                            ReportSection2 RptSec = new ReportSection2(Stock.ChildNodes[i]);
                            RptSection.Add(RptSec);
                        }
                        if(Stock.ChildNodes[i].Name.Equals("TitleHead"))
                        {
                            // TitleHead sections appear only at report begin, after any PageHead
                            // sections that precede them in the list.
                            ReportSection2 RptSec = new ReportSection2(Stock.ChildNodes[i]);
                            RptSection.Add(RptSec);
                        }
                        if(Stock.ChildNodes[i].Name.Equals("TitleFoot"))
                        {
                            // TitleFoot sums are registered with type All, so ReportEnd shows
                            // totals over the whole report.
                            InitSum(Stock.ChildNodes[i],ReportSumField.SumType.All);
                            ReportSection2 RptSec = new ReportSection2(Stock.ChildNodes[i]);
                            RptSection.Add(RptSec);
                        }
                        if(Stock.ChildNodes[i].Name.Equals("PageFoot"))
                        {
                            // PageFoot sums are registered with type Page, so each page end shows
                            // that page's totals.
                            InitSum(Stock.ChildNodes[i],ReportSumField.SumType.Page);
                            ReportSection2 RptSec = new ReportSection2(Stock.ChildNodes[i]);
                            RptSection.Add(RptSec);
                        }
                    }
                }

                //页面表可以不要
                private void FormatGroup(){
                    // Without a Group element there is no grouping: GroupByField stays null and
                    // InitGroupBy is not called.
                    XmlNode Stock = RptStock.SelectSingleNode("Report/Group");
                    if(Stock!=null){
                        XmlNodeList GroupNodeList = Stock.SelectNodes("By");
                        GroupByField = new String[GroupNodeList.Count];
                        int i;
                        // For example, <By>Dept</By><By>Team</By> gives {"Dept","Team"}, in
                        // document order.
                        for(i = 0; i < GroupNodeList.Count;i++)
                            GroupByField[i] = GroupNodeList[i].InnerText;

                        XmlNode GroupNode;
                        GroupNode = Stock.SelectSingleNode("Head");
                        if(GroupNode!=null){
                            xmlGroupHead = new XmlDocument();
                            // The inner XML of Head is wrapped in a tr root with a GB2312
                            // declaration so that it parses as its own document. Its children
                            // become the cells that ImportDataXml reads.
                            xmlGroupHead.LoadXml("<?xml version=\"1.0\" encoding=\"GB2312\"?><tr>"+GroupNode.InnerXml+"</tr>");
                        }
                        GroupNode = Stock.SelectSingleNode("Foot");
                        if(GroupNode!=null)
                        {
                            // Foot sums are registered as Group sums before the template copy is
                            // made.
                            InitSum(GroupNode,ReportSumField.SumType.Group);
                            xmlGroupFoot = new XmlDocument();
                            xmlGroupFoot.LoadXml("<?xml version=\"1.0\" encoding=\"GB2312\"?><tr>"+GroupNode.InnerXml+"</tr>");
                        }
                        // Called after both templates are built, with the By names, so the paper
                        // object knows which fields start a new group.
                        pa.InitGroupBy(GroupByField);
                    }
                }
                //页面表可以不要
                private void FormatData(){
                    // Uses the same tr wrapping as the group templates. ImportDataXml applies this
                    // template to every detail row and every sub-report row.
                    XmlNode Stock = RptStock.SelectSingleNode("Report/Data");
                    if(Stock!=null){
                        xmlData = new XmlDocument();
                        xmlData.LoadXml("<?xml version=\"1.0\" encoding=\"GB2312\"?><tr>"+Stock.InnerXml+"</tr>");
                    }
                }
                //创建数据抬头，必须有
                private String FormatDataHead(){
                    // The string opens a row, a cell and an inner table, and it is returned still
                    // open.
                    String HeadString = "<tr>"+"<td><table  topmargin=\"0\" leftmargin=\"0\" border=\"1\" cellpadding=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" bordercolor=\"#111111\" name=\"Zalbeto_Report_Data_Market\">";
                    //段落8-----------------------------------------------------------------------
                    DataHeadHigh = 1;

                    XmlNode HeadNode = RptStock.SelectSingleNode("Report/DataHead");
                    if(HeadNode!=null){
                        XmlAttribute NodeAttr;

                        String Visible = "1";
                        // A separate copy is parsed from OuterXml, so Field substitution with the
                        // head row does not change RptStock. Visible is still read from the
                        // original node below.
                        XmlDocument xmlHead = new XmlDocument();
                        xmlHead.LoadXml("<?xml version=\"1.0\" encoding=\"GB2312\"?>"+HeadNode.OuterXml);
                        // Field elements in the copy become text taken from the head row, so
                        // column captions can come from header data.
                        ReplaceXmlNode(xmlHead,RptHead.getDataHash(),"Field");
                        XmlNode DAHNode = xmlHead.SelectSingleNode("DataHead");
                        NodeAttr = DAHNode.Attributes["RowCount"];
                        if(NodeAttr!=null)DataHeadHigh = int.Parse(NodeAttr.Value);

                        int DAHChildCount = DAHNode.ChildNodes.Count;
                        // The array length counts all children, including Rows, while FieldCount
                        // below counts only the Column children.
                        Fields = new ReportField[DAHChildCount];             //初始化每个字段的控制属性

                        // With one header row, each Column writes one cell of this single row.
                        // With more rows, Column children only define width, alignment and format,
                        // and the Rows markup supplies the visible header.
                        if(DataHeadHigh==1)HeadString += "<tr>";

                        FieldCount = 0;
                        for(int j = 0;j < DAHChildCount;j++){
                            XmlNode FNode = DAHNode.ChildNodes[j];
                            //-----------------------------------------------------------------------
                            
                            if(FNode.Name.Equals("Column")){    //如果是格式化，则不写字段
                                try{
                                    // Width is required. If it is missing, NodeAttr is null, and
                                    // the failure is caught and rethrown with the column number in
                                    // the message.
                                    Fields[FieldCount] = new ReportField();
                                    NodeAttr = FNode.Attributes["Width"];
                                    Fields[FieldCount].Width = int.Parse(NodeAttr.Value);

                                    NodeAttr = FNode.Attributes["Align"];   //处理字段内容的
                                    if(NodeAttr!=null){
                                        String tmpAlign = NodeAttr.Value;
                                        // The comparison ignores case, so "center" maps to "C" and
                                        // "Right" maps to "R". Any other value leaves the
                                        // ReportField default.
                                        if(tmpAlign.ToUpper().Equals("CENTER"))Fields[FieldCount].Align = "C";
                                        if(tmpAlign.ToUpper().Equals("RIGHT"))Fields[FieldCount].Align = "R";
                                    }
                                    NodeAttr = FNode.Attributes["Format"];
                                    if(NodeAttr!=null)Fields[FieldCount].Format = NodeAttr.Value;

                                    if(DataHeadHigh==1){
                                        HeadString += "<td class=\"tdh\">";

                                        NodeAttr = FNode.Attributes["HeadAlign"];    //格式表头的
                                        // Header text is centred unless HeadAlign supplies another
                                        // CSS text-align value.
                                        String tmpHeadAlign = "Center";
                                        if(NodeAttr!=null)tmpHeadAlign = NodeAttr.Value;

                                        // For example, Width="12" with the text "Qty" gives <Input
                                        // type="text" readonly size="12" value="Qty" .../>.
                                        // SecurityElement.Escape keeps characters such as & and <
                                        // inside the value attribute.
                                        HeadString += "<Input type=\"text\" readonly size=\""+Fields[FieldCount].Width.ToString()+
                                                      "\" value=\""+System.Security.SecurityElement.Escape(FNode.InnerText)+"\" style=\"text-align:"+tmpHeadAlign+"\" />";
                                        HeadString += "</td>";
                                    }

                                    FieldCount++;
                                }catch(Exception err){
                                    j++;
                                    throw new Exception("未定义第"+FieldCount.ToString()+"个字段的宽度"+err.Message);
                                }
                            }

                            //表抬头前段必须是列的定义，后段可以是一组格式行，格式行中可以包含Field字段,格式行中如果是单元段落数据，则必须换为input控制
                            if(FNode.Name.Equals("Rows")){  //如果是格式块，则不处理td
                                // Rows markup is used only when RowCount is above 1; with a single
                                // header row it is ignored.
                                if(DataHeadHigh!=1){

                                    // The path starts with //, so it selects td elements anywhere
                                    // in the copied head document, not only the ones below this
                                    // Rows node.
                                    XmlNodeList tdList = FNode.SelectNodes("//td");
                                    for(int i = 0;i<tdList.Count;i++){
                                        // The cell's text is saved before its children are
                                        // removed. It becomes the value of a readonly input, so
                                        // header cells render like the single-row captions.
                                        String tdV = tdList[i].InnerText;
                                        while (tdList[i].ChildNodes.Count>0)tdList[i].RemoveChild(tdList[i].ChildNodes[0]);

                                        XmlAttribute tdAttr = FNode.OwnerDocument.CreateAttribute("class");
                                        tdAttr.Value = "tdh";
                                        tdList[i].Attributes.Append(tdAttr);

                                        //表抬头单元格的属性也不要
                                        String tdSize = "";
                                        // width and align are moved from the td to the new input,
                                        // where they become size and a text-align style.
                                        tdAttr = tdList[i].Attributes["width"];             //表格的宽度
                                        if(tdAttr!=null){
                                            tdSize = tdAttr.Value;
                                            tdList[i].Attributes.Remove(tdAttr);
                                        }

                                        String tdAlign = "";
                                        tdAttr = tdList[i].Attributes["align"];            //表格的各种属性
                                        if(tdAttr!=null){
                                            tdAlign = tdAttr.Value;
                                            tdList[i].Attributes.Remove(tdAttr);
                                        }

                                        XmlNode tdNode = FNode.OwnerDocument.CreateElement("input");

                                        //增加属性的只读
                                        tdAttr = FNode.OwnerDocument.CreateAttribute("readonly");
                                        tdNode.Attributes.Append(tdAttr);

                                        //增加属性为Text域
                                        tdAttr = FNode.OwnerDocument.CreateAttribute("type");
                                        tdAttr.Value = "text";
                                        tdNode.Attributes.Append(tdAttr);

                                        //增加属性值
                                        tdAttr = FNode.OwnerDocument.CreateAttribute("value");
                                        tdAttr.Value = tdV;
                                        tdNode.Attributes.Append(tdAttr);

                                        //增加尺寸属性
                                        tdAttr = FNode.OwnerDocument.CreateAttribute("size");
                                        tdAttr.Value = tdSize;
                                        tdNode.Attributes.Append(tdAttr);

                                        //增加属性值，表格属性
                                        if(!tdAlign.Equals("")){
                                            tdAttr = FNode.OwnerDocument.CreateAttribute("style");
                                            tdAttr.Value = "text-align:"+tdAlign+"";
                                            tdNode.Attributes.Append(tdAttr);
                                        }
                                        tdList[i].AppendChild(tdNode);
                                    }
                                    // The converted Rows children are appended as raw XML right
                                    // after the opening of the header table.
                                    HeadString+=FNode.InnerXml;
                                }
                            }
                            //-----------------------------------------------------------------------
                        }
                        if(DataHeadHigh==1)HeadString+="</tr>";

                        NodeAttr = HeadNode.Attributes["Visible"];
                        if(NodeAttr!=null)Visible = NodeAttr.Value;
                        // Visible="0" discards every header cell and keeps only the opening of the
                        // data table. The Fields built above are still used for the data rows.
                        if(Visible.Equals("0"))
                            HeadString = "<tr>"+"<td><table  topmargin=\"0\" leftmargin=\"0\" border=\"1\" cellpadding=\"0\" cellspacing=\"0\" style=\"border-collapse: collapse\" bordercolor=\"#111111\" name=\"Zalbeto_Report_Data_Market\">";

                    }
                    return HeadString;
                }
                /// <summary>
                /// The path starts with //, so every Sum element in the document that owns vxml is
                /// registered with the given type, not only those below vxml. The text of each Sum
                /// element is the field name.
                /// </summary>
                private void InitSum(XmlNode vxml,ReportSumField.SumType vtype){
                    XmlNodeList SumNode = vxml.SelectNodes("//Sum");
                    for(int i = 0;i<SumNode.Count;i++)RptSum.AddGroupField(SumNode[i].InnerText,vtype);
                }

                private void BuildReport(){
                    //判断RptData是否也定义为Null了
                    if(RptData==null){
                        // With no data source the report is one page: begin sections, the data
                        // head and its closing, end sections, then the page end, with no events
                        // raised.
                        pa.Begin();
                        // Pure markup is added with height 0, so only the template sections count
                        // toward the page height.
                        pa.AddSection(PageBeginString1+ReportName+PageBeginString2+GridLineType+PageBeginString3,0,false);
                        int High;
                        String tmpStock = ImportSectionXml("ReportBegin",out High);
                        pa.AddSection(tmpStock,High,false);
                        pa.AddSection(DataHeadString,0,false);
                        pa.AddSection("</table></td></tr>",0,false);    //关闭单元明细的表
                        tmpStock = ImportSectionXml("ReportEnd",out High);
                        pa.AddSection(tmpStock,High,false);
                        pa.AddSection(PageEndString,0,false);
                    }else{

                        // Subscribed before Begin so that the paper object's callbacks reach
                        // PrintSectionEvent. In this branch, all section output is added from that
                        // handler.
                        pa.onPrint += new wellavio.Report.ReportSectionEventHandler(this.PrintSectionEvent);

                        pa.Begin();
                        while(RptData.Next())pa.AddData(RptData.getDataHash(),xmlData,LineHigh,false,DataConst);
                        pa.End();
                    }
                    // Both branches finish here by saving the collected pages.
                    pa.Save();
                }

                /// <summary>
                /// Builds one tr with exactly FieldCount cells. Cell i comes from child i of the
                /// template's tr, is evaluated by ReplaceNodeByGrid and is formatted by Fields[i]
                /// with the given class. Missing children become blank cells and extra children are
                /// ignored. For example, FieldCount 4 with a two-cell template and class "tdgf"
                /// gives two formatted cells and two &lt;td class=tdgf&gt;&amp;nbsp;&lt;/td&gt;.
                /// </summary>
                private String ImportDataXml(Hashtable data,XmlDocument xdl,String ClassType){
                    String xmlString = "<tr>";
                    XmlNode xmlNode = xdl.SelectSingleNode("tr");
                    for(int i = 0 ; i < FieldCount;i++){
                        if(i >= xmlNode.ChildNodes.Count){          //如果用了拆行的技术，报错是正常的
                            if(ClassType.Equals(""))
                                xmlString += "<td>&nbsp;</td>";
                            else
                                xmlString += "<td class="+ClassType+">&nbsp;</td>";
                        }else{
                            XmlNode Node = xmlNode.ChildNodes[i];
                            String value = ReplaceNodeByGrid(Node,data);
                            xmlString += Fields[i].FormatValue(value,ClassType);
                        }
                    }
                    xmlString += "</tr>";
                    return xmlString;
                }


                //图表
                public event ReportChartHandler onPrintChart{
                    // Each event stores its handlers in its own private delegate. The matching
                    // protected virtual method invokes that delegate only when a handler is
                    // attached, and a subclass can override the method to intercept the call.
                    add{chartHandler += value;}
                    remove{chartHandler -= value;}
                }
                protected virtual void PrintChart(ReportChartArgs e){
                    // Handlers fill the chart type, data and pivot settings on e, and
                    // ReplaceChartNode reads them back after this returns.
                    if(chartHandler!=null)chartHandler(this,e);
                }

                //页头
                public event ReportEventHandler onPrintPageHead{
                    add{pageHeadHandler += value;}
                    remove{pageHeadHandler -= value;}
                }
                protected virtual void PrintPageHead(ReportArgs e){
                    // Raised for ReportBegin and for PageBegin, so on the first page it follows
                    // the report head event.
                    if(pageHeadHandler!=null)pageHeadHandler(this,e);
                }
                //页脚
                public event ReportEventHandler onPrintPageEnd{
                    add{pageEndHandler += value;}
                    remove{pageEndHandler -= value;}
                }
                protected virtual void PrintPageEnd(ReportArgs e){
                    // Raised before the page foot sections are imported, so handlers can set
                    // DataVar values that PageFoot templates show.
                    if(pageEndHandler!=null)pageEndHandler(this,e);
                }
                //表头
                public event ReportEventHandler onPrintReportHead{
                    add{reportHeadHandler += value;}
                    remove{reportHeadHandler -= value;}
                }
                protected virtual void PrintReportHead(ReportArgs e){
                    // Raised only from the ReportBegin branch, before the TitleHead and PageHead
                    // sections are filled.
                    if(reportHeadHandler!=null)reportHeadHandler(this,e);
                }
                //表尾
                public event ReportEventHandler onPrintReportEnd{
                    add{reportEndHandler += value;}
                    remove{reportEndHandler -= value;}
                }
                protected virtual void PrintReportEnd(ReportArgs e){
                    // Raised before the data table is closed and the TitleFoot sections are
                    // imported.
                    if(reportEndHandler!=null)reportEndHandler(this,e);
                }
                //组头
                public event ReportEventHandler onPrintGroupHead{
                    add{groupHeadHandler += value;}
                    remove{groupHeadHandler -= value;}
                }
                protected virtual void PrintGroupHead(ReportArgs e){
                    // Raised with the current data row whether or not a group head template
                    // exists.
                    if(groupHeadHandler!=null)groupHeadHandler(this,e);
                }
                //组尾
                public event ReportEventHandler onPrintGroupEnd{
                    add{groupEndHandler += value;}
                    remove{groupEndHandler -= value;}
                }
                protected virtual void PrintGroupEnd(ReportArgs e){
                    // Raised with the current data row whether or not a group foot template
                    // exists.
                    if(groupEndHandler!=null)groupEndHandler(this,e);
                }
                //明细数据
                public event ReportEventHandler onPrintData{
                    add{dataHandler += value;}
                    remove{dataHandler -= value;}
                }
                protected virtual void PrintData(ReportArgs e){
                    // Raised with the row that pa passes back, before that row is formatted.
                    if(dataHandler!=null)dataHandler(this,e);
                }
                //子报表数据
                public event ReportDataEventHandler onPrintSubData{
                    add{subDataHandler += value;}
                    remove{subDataHandler -= value;}
                }
                protected virtual void PrintSubData(ReportDataArgs e){
                    // A handler may attach a recordset to the argument through its xmlData;
                    // PrintSectionEvent then adds each of its rows.
                    if(subDataHandler!=null)subDataHandler(this,e);
                }

                /// <summary>
                /// Dispatches on the section type string that comes from pa. Each branch raises its
                /// event before filling any template, so handlers can set DataVar values first.
                /// Unknown type strings add nothing.
                /// </summary>
                public void PrintSectionEvent(object sender, ReportSectionArgs e){
                    //报表头
                    if(e.getPrintType().Equals("ReportBegin")){
                        // Both events receive the same head row and the same DataVar table.
                        ReportArgs arg = new ReportArgs(RptHead.getDataHash(),DataVar);
                        PrintReportHead(arg);   //对且报表的头有效
                        PrintPageHead(arg);     //对第一页也是有效的
                        pa.AddSection(PageBeginString1+ReportName+PageBeginString2+GridLineType+PageBeginString3,0,false);
                        int High;
                        String tmpStock = ImportSectionXml("ReportBegin",out High);
                        pa.AddSection(tmpStock,High,false);
                    }
                    //报表尾
                    if(e.getPrintType().Equals("ReportEnd")){
                        ReportArgs arg = new ReportArgs(RptHead.getDataHash(),DataVar);
                        PrintReportEnd(arg);    //对于报表脚有效，
                        pa.AddSection("</table></td></tr>",0,false);    //关闭单元明细的表
                        int High;
                        String tmpStock = ImportSectionXml("ReportEnd",out High);
                        pa.AddSection(tmpStock,High,false);
                    }
                    //页头
                    if(e.getPrintType().Equals("PageBegin")){
                        ReportArgs arg = new ReportArgs(RptHead.getDataHash(),DataVar);
                        PrintPageHead(arg);
                        // The per-page counter is reset before the page head template is filled.
                        DataConst["PageLine"] = 0;
                        pa.AddSection(PageBeginString1+ReportName+PageBeginString2+GridLineType+PageBeginString3,0,false);
                        int High;
                        String tmpStock = ImportSectionXml("PageBegin",out High);    
                        pa.AddSection(tmpStock,High,false);
                    }
                    //页尾
                    if(e.getPrintType().Equals("PageEnd")){
                        ReportArgs arg = new ReportArgs(RptHead.getDataHash(),DataVar);
                        PrintPageEnd(arg);
                        // When e.EndPage is set, the inner data table is not closed again here.
                        if(!e.EndPage)pa.AddSection("</table></td></tr>",0,false);   //关闭单元明细的表，如果已经换页了，就不必再关了

                        int High;
                        String tmpStock = ImportSectionXml("PageEnd",out High);
                        // Page foot and page end are added with true as the third argument, while
                        // every other section uses false.
                        pa.AddSection(tmpStock,High,true);
                        pa.AddSection(PageEndString,0,true);
                    }
                    if(e.getPrintType().Equals("DataHead")){
                        // The same prebuilt string is reused every time a data head is requested.
                        pa.AddSection(DataHeadString,0,false);
                    }
                    //组尾
                    if(e.getPrintType().Equals("GroupFoot")){
                        // Uses the row that the RptData cursor is on when pa raises the event.
                        ReportArgs arg = new ReportArgs(RptData.getDataHash(),DataVar);
                        PrintGroupEnd(arg);
                        if(xmlGroupFoot!=null){
                            // The counters move only when a foot template exists, even though the
                            // event fires either way.
                            DataConst["WithGroupLine"] = (int)DataConst["WithGroupLine"] + 1;
                            String tmpDetail = ImportDataXml(RptData.getDataHash(),xmlGroupFoot,"tdgf");
                            pa.AddSection(tmpDetail,LineHigh,false);
                        }
                    }
                    //组头
                    if(e.getPrintType().Equals("GroupHead")){
                        ReportArgs arg = new ReportArgs(RptData.getDataHash(),DataVar);

                        PrintGroupHead(arg);
                        if(xmlGroupHead!=null){
                            DataConst["WithGroupLine"] = (int)DataConst["WithGroupLine"] + 1;
                            DataConst["GroupSubLine"] = 0;
                            // For example, the third group head seen gives GroupLine 3, and
                            // GroupSubLine restarts at 0 for that group.
                            DataConst["GroupLine"] = (int)DataConst["GroupLine"] + 1;

                            String tmpDetail = ImportDataXml(RptData.getDataHash(),xmlGroupHead,"tdgh");
                            pa.AddSection(tmpDetail,LineHigh,false);
                        }
                    }
                    if(e.getPrintType().Equals("SubReport")){
                        // Opens a single cell spanning all FieldCount columns and adds the literal
                        // "SubReport" between the cell tags as a section of height 20.
                        pa.AddSection("<tr><td colspan=\"" + FieldCount.ToString() + "\">",0,false);
                        pa.AddSection("SubReport",20,false);
                        pa.AddSection("</td></tr>",0,false);
                    }
                    if(e.getPrintType().Equals("SubData")){
                        // e.Memo and the current main row go to the handler. If the handler leaves
                        // the recordset null, nothing is added.
                        ReportDataArgs arg = new ReportDataArgs(e.Memo,RptData.getDataHash(),DataVar);
                        PrintSubData(arg);
                        // Sub rows reuse the main detail template, and AddData receives true here
                        // where BuildReport passes false.
                        if(arg.getxmlData()!=null)while(arg.getxmlData().Next())pa.AddData(arg.getxmlData().getDataHash(),xmlData,LineHigh,true,DataConst);
                    }
                    if(e.getPrintType().Equals("Data")){
                        ReportArgs arg = new ReportArgs(e.Data,DataVar);
                        PrintData(arg);  //不允许在datahead后加数据，datahead设成1.
                        String tmpDetail = ImportDataXml(e.Data,xmlData,"");
                        pa.AddSection(tmpDetail,LineHigh,false);
                    }
                }

                /// <summary>
                /// Concatenates every stored section that matches the requested kind and adds their
                /// heights into High. ReportBegin takes PageHead and TitleHead, PageBegin only
                /// PageHead, ReportEnd only TitleFoot, and PageEnd only PageFoot; any other string
                /// matches every section. For example, a PageHead of 40 and a TitleHead of 30 give
                /// 70 for ReportBegin and 40 for PageBegin.
                /// </summary>
                private String ImportSectionXml(String ReportType,out int High){
                    High = 0;
                    String tmpXml="";
                    for(int i = 0 ; i < RptSection.Count;i++){
                        bool cando = true;
                        ReportSection2 RptSec = (ReportSection2)RptSection[i];
                        if(ReportType.Equals("ReportBegin")&&!RptSec.getType().Equals("PageHead")&&!RptSec.getType().Equals("TitleHead"))cando = false;
                        if(ReportType.Equals("PageBegin")&&!RptSec.getType().Equals("PageHead"))cando = false;
                        if(ReportType.Equals("ReportEnd")&&!RptSec.getType().Equals("TitleFoot"))cando = false;
                        if(ReportType.Equals("PageEnd")&&!RptSec.getType().Equals("PageFoot"))cando = false;
                        if(cando){
                            // New is called on each section before the replacements, all of which
                            // edit the document returned by getXml.
                            RptSec.New();
                            // Text substitution comes first. SysConst, Var and Field elements
                            // become plain text, so later steps such as Bar, Grid and Input read
                            // the substituted InnerText.
                            ReplaceXmlNode(RptSec.getXml(),SysConst,"SysConst");
                            ReplaceXmlNode(RptSec.getXml(),DataVar,"Var");
                            ReplaceXmlNode(RptSec.getXml(),RptHead.getDataHash(),"Field");
                            // Sums are filled by section kind: All totals at report end and Page
                            // totals at page end.
                            if(ReportType.Equals("ReportEnd"))ReplaceSumNode(RptSec.getXml(),ReportSumField.SumType.All);
                            if(ReportType.Equals("PageEnd"))ReplaceSumNode(RptSec.getXml(),ReportSumField.SumType.Page);
                            if(ReportType.Equals("GroupFoot"))ReplaceSumNode(RptSec.getXml(),ReportSumField.SumType.Group);

                            //替换文档中的常量信息，比如总页数
                            ReplaceXmlPageValue(RptSec.getXml());
                            // Images, codes and charts become img elements. ReplaceTdLine runs
                            // last, after any Input elements inside TdLine cells have been
                            // rebuilt.
                            ReplaceImageNode(RptSec.getXml());
                            ReplaceBarNode(RptSec.getXml());
                            ReplaceGridNode(RptSec.getXml());
                            ReplaceChartNode(RptSec.getXml());   
                            ReplaceInputNode(RptSec.getXml());   
                            ReplaceTdLine(RptSec.getXml());   

                            // The sections are appended in list order, and their heights add up
                            // into the total reported to the paper.
                            tmpXml+=RptSec.getString();
                            High = High + RptSec.getHigh();
                        }
                    }
                    return tmpXml;
                }

                //替换表达式信息
                private String ReplaceNodeByGrid(XmlNode node,Hashtable data){ 
                    // Evaluates one template cell. A Field element's text is a key into data, and
                    // a missing key yields "" because the failed lookup is caught. Var reads
                    // DataVar, giving "" for an unknown name; DataConst reads a counter; Sum reads
                    // the Group total of the named field. Any other element returns its InnerText.
                    // A Format attribute is applied last.
                    if(node==null)return "";
                    int i = 0;

                    //先对Field这个点来一个表达式替换
                    for(;i<node.ChildNodes.Count;i++){
                        if(node.ChildNodes[i].NodeType != XmlNodeType.Text)
                            ReplaceNodeByGrid(node.ChildNodes[i],data);
                    }

                    String tmpValue = node.InnerText;
                    String Name = node.Name;
                    if(Name.Equals("Field")){
                        try{
                            tmpValue = data[tmpValue].ToString();
                        }catch{
                            tmpValue = "";
                        }
                    }

                    if(Name.Equals("Var")){
                        object VarValue = DataVar[tmpValue];
                        if(VarValue==null)
                            tmpValue = "";
                        else
                            tmpValue = VarValue.ToString();
                    }

                    if(Name.Equals("DataConst"))
                        tmpValue = DataConst[tmpValue].ToString();

                    if(Name.Equals("Sum"))
                        tmpValue = RptSum.getValue(tmpValue,ReportSumField.SumType.Group).ToString();


                    XmlAttribute attr = node.Attributes["Format"];
                    // For example, Format on a Field whose value is 1234.5 passes "1234.5" and the
                    // pattern to StringFormat.Format before the cell is returned.
                    if(attr!=null)tmpValue = StringFormat.Format(tmpValue,attr.Value);

                   return tmpValue; 
                }

                /// <summary>
                /// An img with non-empty text gets that text as its src and loses its children; an
                /// img with empty text is left as it is.
                /// </summary>
                private void ReplaceImageNode(XmlDocument vxml){
                    XmlNodeList ImgList = vxml.SelectNodes("//img");
                    for(int i = 0 ; i<ImgList.Count;i++){
                        String ImgFile = ImgList[i].InnerText;
                        if(!ImgFile.Equals("")){
                            XmlAttribute attr = vxml.CreateAttribute("src");
                            attr.Value = ImgFile;
                            ImgList[i].Attributes.Append(attr);
                            
                            while(ImgList[i].ChildNodes.Count!=0)ImgList[i].RemoveChild(ImgList[i].FirstChild);
                        }
                    }
                }
                /// <summary>
                /// Rebuilds each Input. RemoveAll drops its children and attributes, Size is put
                /// back, Align becomes a text-align style, and Readonly, value (the former text)
                /// and type="text" are added. For example, &lt;Input Size="8"
                /// Align="right"&gt;12&lt;/Input&gt; becomes &lt;Input Size="8" Readonly=""
                /// style="text-align:right" value="12" type="text"/&gt;.
                /// </summary>
                private void ReplaceInputNode(XmlDocument vxml){
                    XmlNodeList InputList = vxml.SelectNodes("//Input");
                    for(int i = 0 ; i<InputList.Count;i++){
                        String vvalue = InputList[i].InnerText;

                        XmlAttribute sizeAttr = InputList[i].Attributes["Size"];
                        XmlAttribute alignAttr = InputList[i].Attributes["Align"];
                        InputList[i].RemoveAll();
                        if(sizeAttr!=null)InputList[i].Attributes.Append(sizeAttr);

                        XmlAttribute attr = vxml.CreateAttribute("Readonly");
                        attr.Value = "";
                        InputList[i].Attributes.Append(attr);

                        if(alignAttr!=null){
                            attr = vxml.CreateAttribute("style");
                            attr.Value = "text-align:"+alignAttr.Value;
                            InputList[i].Attributes.Append(attr);
                        }

                        attr = vxml.CreateAttribute("value");
                        attr.Value = vvalue;
                        InputList[i].Attributes.Append(attr);

                        attr = vxml.CreateAttribute("type");
                        attr.Value = "text";
                        InputList[i].Attributes.Append(attr);
                    }
                }

                /// <summary>
                /// Replaces each TdLine with a td that keeps its children and takes border colours
                /// from four digits (top, left, bottom, right): 1 means black, anything else white.
                /// The Line attribute is prefixed to "1111", so missing digits count as 1. For
                /// example, Line="01" gives "011111": a white top and black left, bottom and right.
                /// </summary>
                private void ReplaceTdLine(XmlDocument vxml){
                    XmlNodeList tdList = vxml.SelectNodes("//TdLine");
                    for(int i = 0 ; i<tdList.Count;i++){
                        String Line = "1111";
                        XmlAttribute lineAttr = tdList[i].Attributes["Line"];
                        if(lineAttr!=null)Line = lineAttr.Value+Line;

                        XmlNode tdNode = vxml.CreateElement("td");
                        XmlAttribute attr = vxml.CreateAttribute("style");

                        String vvalue = "border-width:1; border-style:solid; ";
                        if(Line.Substring(0,1).Equals("1"))vvalue = vvalue+"border-top-color:#000000; "; else vvalue = vvalue+"border-top-color:#ffffff; ";
                        if(Line.Substring(1,1).Equals("1"))vvalue = vvalue+"border-left-color:#000000; "; else vvalue = vvalue+"border-left-color:#ffffff; ";
                        if(Line.Substring(2,1).Equals("1"))vvalue = vvalue+"border-bottom-color:#000000; "; else vvalue = vvalue+"border-bottom-color:#ffffff; ";
                        if(Line.Substring(3,1).Equals("1"))vvalue = vvalue+"border-right-color:#000000; "; else vvalue = vvalue+"border-right-color:#ffffff; ";

                        attr.Value = vvalue;
                        tdNode.Attributes.Append(attr);

                        while(tdList[i].ChildNodes.Count>0)tdNode.AppendChild(tdList[i].ChildNodes[0]);
                        
                        tdList[i].ParentNode.ReplaceChild(tdNode,tdList[i]);
                    }
                }

                /// <summary>
                /// A Bar with text draws that text as a barcode into a Width by Height bitmap and
                /// saves it as a GIF under the name returned by File.GetFileName. The Bar is then
                /// replaced by an img pointing at that file. Height and Width are required whenever
                /// the text is non-empty, and empty Bar elements stay in place.
                /// </summary>
                private void ReplaceBarNode(XmlDocument vxml){

                    XmlNodeList BarList = vxml.SelectNodes("//Bar");
                    for(int i = 0 ; i<BarList.Count;i++){

                        String BarCode = BarList[i].InnerText;
                        if(!BarCode.Equals("")){
                            XmlAttribute HighAttr = BarList[i].Attributes["Height"];
                            XmlAttribute WidthAttr = BarList[i].Attributes["Width"];
                            int High = int.Parse(HighAttr.Value);
                            int Width = int.Parse(WidthAttr.Value);

                            Bitmap bm = new Bitmap(Width,High);
                            BarCodetoBmp BarPainter = new BarCodetoBmp();
                            BarPainter.ImportBarCode(bm,BarCode,false);

                            String file = File.GetFileName("gif");
                            bm.Save(file,ImageFormat.Gif);
                            bm.Dispose();

                            XmlNode BarNode = vxml.CreateElement("img");
                            HighAttr = vxml.CreateAttribute("src");
                            HighAttr.Value = file;
                            BarNode.Attributes.Append(HighAttr);

                            BarList[i].ParentNode.ReplaceChild(BarNode,BarList[i]);
                        }
                    }
                }

                //制作图表
                private void ReplaceChartNode(XmlDocument vxml){
                    // Unlike Bar and Grid, every Chart element is processed, so each one needs
                    // Height, Width and Name.
                    XmlNodeList ChartList = vxml.SelectNodes("//Chart");
                    for(int i = 0 ; i<ChartList.Count;i++){

                        XmlAttribute HighAttr = ChartList[i].Attributes["Height"];
                        XmlAttribute WidthAttr = ChartList[i].Attributes["Width"];
                        XmlAttribute NameAttr = ChartList[i].Attributes["Name"];
                        
                            int High = int.Parse(HighAttr.Value);
                            int Width = int.Parse(WidthAttr.Value);
                            String ChartName = NameAttr.Value;

                            Bitmap bm = new Bitmap(Width,High);

                            //为图表事件准备的事件
                            ReportChartArgs arg = new ReportChartArgs(ChartName,RptHead.getDataHash(),DataVar);
                            PrintChart(arg);    //激发事件

                            // Pivots arg.Data using the line, value and Y and X grouping fields
                            // set by the handler, producing the String[][] that the drawer
                            // receives.
                            String[][] tmpData = wellavio.Xml.XmlToPivotTable.ChgPivot(arg.Data,arg.Line,arg.ValueField,arg.GroupYField,arg.GroupXField);
                            // Each drawer object is given the bitmap and is not kept; only bm is
                            // used afterwards. A ChartType matching none of the four cases leaves
                            // bm as it was created.
                            if(arg.ChartType == ZalbetoChartType.Pie)new ZalbetoChartPie3D(bm,tmpData,arg.ShowType,arg.ShowCaption);
                            if(arg.ChartType == ZalbetoChartType.Line)new ZalbetoChartLine(bm,tmpData,arg.ShowType,arg.ShowCaption);
                            String GroupXField = arg.GroupXField;
                            if(GroupXField==null)GroupXField="";
                            // Column and ColumnCom fall back to the single-series 3D column drawer
                            // when GroupXField is null or empty.
                            if(arg.ChartType == ZalbetoChartType.Column)
                                if(GroupXField.Equals(""))new ZalbetoChartColumnSingle3D(bm,tmpData,arg.ShowType,arg.ShowCaption);else
                                    new ZalbetoChartColumnLPT3D(bm,tmpData,arg.ShowType,arg.ShowCaption);
                            if(arg.ChartType == ZalbetoChartType.ColumnCom)
                                if(GroupXField.Equals(""))new ZalbetoChartColumnSingle3D(bm,tmpData,arg.ShowType,arg.ShowCaption);else
                                    new ZalbetoChartColumnCOM3D(bm,tmpData,arg.ShowType,arg.ShowCaption);

                            // Charts are saved as JPEG files, while Bar and Grid images are saved
                            // as GIF.
                            String file = File.GetFileName("jpg");
                            bm.Save(file,ImageFormat.Jpeg);
                            bm.Dispose();

                            XmlNode ImgNode = vxml.CreateElement("img");
                            HighAttr = vxml.CreateAttribute("src");
                            HighAttr.Value = file;
                            ImgNode.Attributes.Append(HighAttr);

                            ChartList[i].ParentNode.ReplaceChild(ImgNode,ChartList[i]);
                    }
                }

                //制作条码
                private void ReplaceGridNode(XmlDocument vxml){

                    // Works like ReplaceBarNode but for Grid elements: the text is drawn with the
                    // same barcode painter and replaced by an img of the saved GIF.
                    XmlNodeList GridList = vxml.SelectNodes("//Grid");
                    for(int i = 0 ; i<GridList.Count;i++){

                        String GridValue = GridList[i].InnerText;
                        if(!GridValue.Equals("")){
                            XmlAttribute HighAttr = GridList[i].Attributes["Height"];
                            XmlAttribute WidthAttr = GridList[i].Attributes["Width"];
                            int High = int.Parse(HighAttr.Value);
                            int Width = int.Parse(WidthAttr.Value);

                            Bitmap bm = new Bitmap(Width,High);
                            BarCodetoBmp BarPainter = new BarCodetoBmp();
                            BarPainter.ImportBarCode(bm,GridValue,false);

                            String file = File.GetFileName("gif");
                            bm.Save(file,ImageFormat.Gif);
                            bm.Dispose();

                            XmlNode BarNode = vxml.CreateElement("img");
                            HighAttr = vxml.CreateAttribute("src");
                            HighAttr.Value = file;
                            BarNode.Attributes.Append(HighAttr);

                            GridList[i].ParentNode.ReplaceChild(BarNode,GridList[i]);
                        }
                    }
                }


                //替换文档中的常量信息，比如常量分页换行符
                private void ReplaceXmlNode(XmlDocument vxml,Hashtable vdata,String vkey){
                    // Replaces every element named vkey with the value its text names in vdata.
                    // Values are cast to String, and a missing key gives "". Format applies a
                    // StringFormat pattern. With ChgLine the value is split on '\n' and the parts
                    // are joined with br elements, so "A\nB" becomes A<br/>B.
                    XmlNodeList BlockList = vxml.SelectNodes("//"+vkey);
                    for(int i = 0 ; i<BlockList.Count;i++){
                        String blockName = BlockList[i].InnerText;
                        String cValue = (String)vdata[blockName];
                        if(cValue == null)cValue = "";
                        XmlAttribute attr = BlockList[i].Attributes["Format"];
                        if(attr!=null)cValue = StringFormat.Format(cValue,attr.Value);

                        attr = BlockList[i].Attributes["ChgLine"];
                        XmlNode Node;
                        if(attr!=null){
                            Node = vxml.CreateDocumentFragment();
                            String[] lines = cValue.Split('\n');
                            for(int k = 0;k<lines.Length;k++){
                                if(k>0)Node.AppendChild(vxml.CreateElement("br"));
                                Node.AppendChild(vxml.CreateTextNode(lines[k]));
                            }
                        }else
                            Node = vxml.CreateTextNode(cValue);
                        BlockList[i].ParentNode.ReplaceChild(Node,BlockList[i]);
                    }
                }

                /// <summary>
                /// Every Sum element becomes the total of the named field for vtype, formatted when
                /// a Format attribute is present.
                /// </summary>
                private void ReplaceSumNode(XmlDocument vxml,ReportSumField.SumType vtype){
                    XmlNodeList BlockList = vxml.SelectNodes("//Sum");
                    for(int i = 0 ; i<BlockList.Count;i++){

                        String FieldName = BlockList[i].InnerText;
                        String cValue = RptSum.getValue(FieldName,vtype).ToString();
                        if(cValue==null)
                            cValue = "";
                        else{
                            XmlAttribute attr = BlockList[i].Attributes["Format"];
                            if(attr!=null)cValue = StringFormat.Format(cValue,attr.Value);
                        }

                        XmlNode Node = vxml.CreateTextNode(cValue);
                        BlockList[i].ParentNode.ReplaceChild(Node,BlockList[i]);
                    }
                }

                //替换文档中的常量信息，只针对单一的页
                private void ReplaceXmlNodeByData(XmlDocument vxml,Hashtable vdata,String vkey){
                    XmlNodeList BlockList = vxml.SelectNodes("//"+vkey);
                    for(int i = 0 ; i<BlockList.Count;i++){
                        String blockName = BlockList[i].InnerText;
                        String cValue = (String)vdata[blockName];
                        if(cValue == null)cValue = "";
                        XmlNode Node = vxml.CreateTextNode(cValue);
                        BlockList[i].ParentNode.ReplaceChild(Node,BlockList[i]);
                    }
                }

                //替换文档中的常量信息，比如总页数
                private void ReplaceXmlPageValue(XmlDocument vxml){
                    // Page and PageCount elements become the literal tokens $PAGE$ and
                    // $PAGECOUNT$; nothing in this class replaces them with numbers.
                    XmlNodeList BlockList = vxml.SelectNodes("//Page");
                    for(int i = 0 ; i<BlockList.Count;i++){
                        XmlNode Node = vxml.CreateTextNode("$PAGE$");
                        BlockList[i].ParentNode.ReplaceChild(Node,BlockList[i]);
                    }
                    XmlNodeList BlockList2 = vxml.SelectNodes("//PageCount");
                    for(int i = 0 ; i<BlockList2.Count;i++){
                        XmlNode Node = vxml.CreateTextNode("$PAGECOUNT$");
                        BlockList2[i].ParentNode.ReplaceChild(Node,BlockList2[i]);
                    }
                }

                /// <summary>
                /// These page values are only valid after initialisation has run BuildReport.
                /// </summary>
                public int getPageCount(){return pa.getPageCount();}
                /// <summary>
                /// Index is passed to pa unchanged, and ReportPaperAll decides which values are
                /// valid.
                /// </summary>
                public String getPageFile(int Index){return pa.getPageFile(Index);}
                public String getReportName(){return ReportName;}
                /// <summary>
                /// Returns the Page attribute of Base, which is the paper type name, not a page
                /// file.
                /// </summary>
                public String getPageName(){return PageType;}
        #endregion

    }
}
