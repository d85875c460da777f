/*
 * Shows a fixed staff-list template in the inherited spreadsheet control and loads no data into
 * it. ReadReport hides the logo, gridlines and toolbar while a loading indicator runs, then calls
 * InitForm. InitForm sets XMLURL only if the template file under the Reports folder exists.
 */
using System;
using System.Collections;
using Microsoft.Office.Interop.Owc11;

using System.Windows.Forms;

using P_Public;
using P_Common;

using T_Common;
using T_BusinessFacade;


namespace Report.YearCensorReport
{
    public class FrmCJ : Report.FrmCreditReport
    {
        public FrmCJ()
        {
        }
        protected override void InitForm()
        {
            string path = Application.StartupPath + "\\Reports\\跨省人员\\长江水系企业主要管理人员名单.xml";
            if (System.IO.File.Exists(path))
                Sheet.XMLURL = path;
        }
        protected override void ReadReport()
        {
            SaveFormByThread m_SFThread = null;
            try
            {
                m_SFThread = new SaveFormByThread("正在加载数据...请稍候", GM_P_Configuration.AnimationType.Stack);
                Sheet.DisplayOfficeLogo = false;
                Sheet.DisplayGridlines = false;
                Sheet.DisplayToolbar = false;
                InitForm();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                // Runs whether loading succeeded or threw, so the indicator ends after any error
                // message is dismissed.
                m_SFThread.TerminateThread();
            }
        }
    }
}
