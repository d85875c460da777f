/*
 * Shows a fixed staff-list template in the inherited spreadsheet control and loads no data into
 * it. ReadReport hides the logo, gridlines and toolbar while a loading indicator runs, then calls
 * InitForm. InitForm sets XMLURL only if the template under the Reports folder exists. Any
 * exception appears in a message box.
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
    /// <summary>
    /// 跨省企业管理人员名单
    /// </summary>
    public class FrmKS : Report.FrmCreditReport
    {
        public FrmKS()
        {
         
        }
      
        protected override void InitForm()
        {
          
            string path = Application.StartupPath + "\\Reports\\跨省人员\\跨省企业管理人员名单.xml";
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
                // Runs whether loading succeeded or threw, so the indicator closes once any error
                // message has been dismissed.
                m_SFThread.TerminateThread();
            }
        }
    }
}
