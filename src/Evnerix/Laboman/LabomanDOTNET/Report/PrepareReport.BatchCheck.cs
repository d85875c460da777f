// 检查结果集并创建最终的Print打印数据集
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Collections;
using CommonClass;
using System.Drawing.Printing;

namespace Evnerix.Laboman.LabomanDOTNET.Report
{
    public partial class PrepareReport
    {
        // 医院名称
        public static string HospitalName = "Evnerix";


        /// <summary>
        /// 针对传入数据集进行检查输出处理规则的筛选和追加筛选（组规则）筛选数据集中指定条件的记录
        /// </summary>
        /// <param name="dsResult">要检查的结果数据集</param>
        /// <param name="strGroupID">组ID</param>
        /// <returns>成功返回true，失败返回false</returns>
        private bool bool_Check_Print(ref DataSet dsResult, string strGroupID, string strNameChk,
                        ref ArrayList S_No, ref ArrayList T_No, ref ArrayList Null_No)
        {
            // Runs up to three deletion passes over dsResult, and each pass removes a sample from
            // TB_TODAY_TEST_STATUS, TB_TEST_INFO and TB_UF_ITEM_RESULT together. The passes run in
            // order: unconfirmed (INPUT_FLG), then unverified (TEST_FLG), then empty results.
            // DataTable.Select skips rows already marked deleted, so a sample dropped by an
            // earlier pass is not picked up again by a later one. The three lists are only
            // appended to, with keys of the form TEST_GROUP|TEST_DATE|SAMPLE_CODE|SAMPLE_ID.
            try
            {
                //判断该组是否有组规则的要求(0:SampleID，1:TestGroup，2:CurrentResult)
                //1:表示不需要检查；0：代表需要检查
                int[] IntState = new int[3];
                // A 1 in a slot switches that pass off. A 0, the value when no rule row exists or
                // the lookup fails, keeps it on. For example, a RULE_SET of "1,3" gives {1,0,1},
                // so only the unverified pass runs.
                IntState = int_SetPrintGroupRule(strGroupID);

                //作组规则
                //筛选传入数据集中确认状态为0，检验状态为1的记录.
                //针对“正常“”异常”两种情况做了区分
                // ”正常“情况下打印筛选
                if ((IntState[0] != 1) && (strNameChk == "1"))
                {
                    // This pass also needs strNameChk to equal "1"; any other value skips it
                    // whatever the group rule says.
                    DataRow[] drUnconfirmed = dsResult.Tables["TB_TODAY_TEST_STATUS"].Select("INPUT_FLG<>'1'");
                    for (int i = 0; i < drUnconfirmed.Length; i++)
                    {
                        //保存删除结果，供截取样本信息使用
                        S_No.Add(drUnconfirmed[i]["TEST_GROUP"].ToString() + "|" + drUnconfirmed[i]["TEST_DATE"].ToString() + "|" +
                                        drUnconfirmed[i]["SAMPLE_CODE"].ToString() + "|" + drUnconfirmed[i]["SAMPLE_ID"].ToString());

                        //删除TestInfo
                        DataRow[] tbTestInfo = dsResult.Tables["TB_TEST_INFO"].Select("SAMPLE_CODE='" + drUnconfirmed[i]["SAMPLE_CODE"].ToString() +
                            "' AND TEST_GROUP='" + drUnconfirmed[i]["TEST_GROUP"].ToString() + "' AND SAMPLE_ID='" + drUnconfirmed[i]["SAMPLE_ID"].ToString() +
                            "' AND TEST_DATE='" + drUnconfirmed[i]["TEST_DATE"].ToString() + "'");
                        // Key values are pasted between single quotes in the filter, so a value
                        // that contains a quote makes the expression invalid, and Select then
                        // throws.
                        for (int j = 0; j < tbTestInfo.Length; j++)
                        {
                            tbTestInfo[j].BeginEdit();
                            tbTestInfo[j].Delete();
                            tbTestInfo[j].EndEdit();
                        }

                        //删除ItemInfo
                        DataRow[] tbItemInfo = dsResult.Tables["TB_UF_ITEM_RESULT"].Select("SAMPLE_CODE='" + drUnconfirmed[i]["SAMPLE_CODE"].ToString() +
                            "' AND TEST_GROUP='" + drUnconfirmed[i]["TEST_GROUP"].ToString() + "' AND SAMPLE_ID='" + drUnconfirmed[i]["SAMPLE_ID"].ToString() +
                            "' AND TEST_DATE='" + drUnconfirmed[i]["TEST_DATE"].ToString() + "'");
                        for (int j = 0; j < tbItemInfo.Length; j++)
                        {
                            tbItemInfo[j].BeginEdit();
                            tbItemInfo[j].Delete();
                            tbItemInfo[j].EndEdit();
                        }

                        //删除TodayTestStatus
                        drUnconfirmed[i].BeginEdit();
                        drUnconfirmed[i].Delete();
                        drUnconfirmed[i].EndEdit();
                    }
                }
                //筛选传入数据集中审核状态为0的记录
                if (IntState[1] != 1)
                {
                    // This pass depends only on slot 1 of the group rule, not on strNameChk.
                    DataRow[] drUnverified = dsResult.Tables["TB_TODAY_TEST_STATUS"].Select("TEST_FLG<>'1'");
                    for (int i = 0; i < drUnverified.Length; i++)
                    {
                        //保存删除结果，供截取样本信息使用
                        T_No.Add(drUnverified[i]["TEST_GROUP"].ToString() + "|" + drUnverified[i]["TEST_DATE"].ToString() + "|" +
                                        drUnverified[i]["SAMPLE_CODE"].ToString() + "|" + drUnverified[i]["SAMPLE_ID"].ToString());

                        //删除TestInfo
                        DataRow[] tbTestInfo = dsResult.Tables["TB_TEST_INFO"].Select("SAMPLE_CODE='" + drUnverified[i]["SAMPLE_CODE"].ToString() +
                            "' AND TEST_GROUP='" + drUnverified[i]["TEST_GROUP"].ToString() + "' AND SAMPLE_ID='" + drUnverified[i]["SAMPLE_ID"].ToString() +
                            "' AND TEST_DATE='" + drUnverified[i]["TEST_DATE"].ToString() + "'");
                        for (int j = 0; j < tbTestInfo.Length; j++)
                        {
                            tbTestInfo[j].BeginEdit();
                            tbTestInfo[j].Delete();
                            tbTestInfo[j].EndEdit();
                        }

                        //删除ItemInfo
                        DataRow[] tbItemInfo = dsResult.Tables["TB_UF_ITEM_RESULT"].Select("SAMPLE_CODE='" + drUnverified[i]["SAMPLE_CODE"].ToString() +
                            "' AND TEST_GROUP='" + drUnverified[i]["TEST_GROUP"].ToString() + "' AND SAMPLE_ID='" + drUnverified[i]["SAMPLE_ID"].ToString() +
                            "' AND TEST_DATE='" + drUnverified[i]["TEST_DATE"].ToString() + "'");
                        for (int j = 0; j < tbItemInfo.Length; j++)
                        {
                            tbItemInfo[j].BeginEdit();
                            tbItemInfo[j].Delete();
                            tbItemInfo[j].EndEdit();
                        }

                        //删除TodayTestStatus
                        drUnverified[i].BeginEdit();
                        // The status row goes last because drUnverified[i] supplies the key for the
                        // selects above.
                        drUnverified[i].Delete();
                        drUnverified[i].EndEdit();
                    }
                }
                //筛选结果为空的记录
                if (IntState[2] != 1)
                {
                    // The whole sample is removed from the test info and status tables. Only the
                    // empty-result item rows themselves are deleted from TB_UF_ITEM_RESULT, so
                    // other item rows of the same sample stay.
                    DataRow[] drEmptyResult = dsResult.Tables["TB_UF_ITEM_RESULT"].Select("CURRENT_RESULT=''");
                    for (int i = 0; i < drEmptyResult.Length; i++)
                    {

                        //删除TestInfo
                        DataRow[] tbTestInfo = dsResult.Tables["TB_TEST_INFO"].Select("SAMPLE_CODE='" + drEmptyResult[i]["SAMPLE_CODE"].ToString() +
                            "' AND TEST_GROUP='" + drEmptyResult[i]["TEST_GROUP"].ToString() + "' AND SAMPLE_ID='" + drEmptyResult[i]["SAMPLE_ID"].ToString() +
                            "' AND TEST_DATE='" + drEmptyResult[i]["TEST_DATE"].ToString() + "'");
                        // Null_No gets one key per test info row deleted here, not one per empty
                        // item. Example: for a sample with two empty items, the first item adds
                        // the key. On the second item the test info row is already deleted, Select
                        // finds nothing, and no second key is added. A sample with no test info
                        // row adds no key.
                        for (int j = 0; j < tbTestInfo.Length; j++)
                        {
                            tbTestInfo[j].BeginEdit();
                            tbTestInfo[j].Delete();
                            tbTestInfo[j].EndEdit();

                            //保存删除结果，供截取样本信息使用
                            Null_No.Add(drEmptyResult[i]["TEST_GROUP"].ToString() + "|" + drEmptyResult[i]["TEST_DATE"].ToString() + "|" +
                                            drEmptyResult[i]["SAMPLE_CODE"].ToString() + "|" + drEmptyResult[i]["SAMPLE_ID"].ToString());
                        }

                        //删除TodayTestStatus
                        DataRow[] tbTestStatus = dsResult.Tables["TB_TODAY_TEST_STATUS"].Select("SAMPLE_CODE='" + drEmptyResult[i]["SAMPLE_CODE"].ToString() +
                            "' AND TEST_GROUP='" + drEmptyResult[i]["TEST_GROUP"].ToString() + "' AND SAMPLE_ID='" + drEmptyResult[i]["SAMPLE_ID"].ToString() +
                            "' AND TEST_DATE='" + drEmptyResult[i]["TEST_DATE"].ToString() + "'");
                        for (int j = 0; j < tbTestStatus.Length; j++)
                        {
                            tbTestStatus[j].BeginEdit();
                            tbTestStatus[j].Delete();
                            tbTestStatus[j].EndEdit();
                        }

                        //删除ItemInfo
                        drEmptyResult[i].BeginEdit();
                        // drEmptyResult was filled before the loop, so deleting this row does not
                        // stop later entries in the array from being read.
                        drEmptyResult[i].Delete();
                        drEmptyResult[i].EndEdit();
                    }
                }

                // true means only that no exception occurred, not that any row was removed.
                return true;
            }
            catch
            {
                // Nothing is rolled back on failure. Rows deleted and keys added before the
                // exception stay in dsResult and in the lists.
                return false;
            }
        }

        /// <summary>
        ///描述：根据FTestInfo中的组ID决定打印规则
        /// </summary>
        /// <returns></returns>
        private int[] int_SetPrintGroupRule(string groupID)
        {
            //组规则类型是（9）
            const string strType = "9";

            // All three slots start at 0, so every check applies unless the rule row switches it
            // off.
            int[] isCheck = new int[3];

            //存储字段值（0:SampleID，1:TestGroup，2:CurrentResult）
            string[] strRuleSet = null;

            //定义比较对象流
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = new SqlCommand();
            da.SelectCommand.Connection = sqlConn;

            //定义数据集流
            DataSet ds = new DataSet();

            // Only the first row returned for the group and rule type "9" is used.
            try
            {
                //根据规则类型，组ID，取得需要作检查的字段结果集
                string SQL = "SELECT RULE_SET FROM TB_SYSTEM_GROUPRULE_SET WHERE GROUP_ID=@GroupID AND RULE_TYPE='" + strType + "'";

                //删除数据表
                if (ds.Tables.Contains("TB_SYSTEM_GROUPRULE_SET")) ds.Tables.Remove("TB_SYSTEM_GROUPRULE_SET");

                //查询数据表
                da.SelectCommand.CommandText = SQL;
                // A null groupID is sent as an empty string, so it matches only rows whose
                // GROUP_ID is empty.
                da.SelectCommand.Parameters.AddWithValue("@GroupID", groupID ?? "");
                ExecuteSQL(da, ds, "TB_SYSTEM_GROUPRULE_SET");

                //取得需要作检查的字段，并拆分
                if (ds.Tables["TB_SYSTEM_GROUPRULE_SET"].Rows.Count > 0)
                {
                    string strTempStr = ds.Tables["TB_SYSTEM_GROUPRULE_SET"].Rows[0]["RULE_SET"].ToString();
                    strRuleSet = strTempStr.Split(',');

                    //将需要检查的字段剥离出来，把对应的数组位置赋为1
                    //（0:SampleID，1:TestGroup，2:CurrentResult）
                    for (int i = 0; i < strRuleSet.Length; i++)
                    {
                        // Tokens are compared exactly: "1,2" switches off slots 0 and 1, while "
                        // 2" with a space, or "4", matches no case and is ignored. A repeated
                        // token just sets the same slot again.
                        switch (strRuleSet[i])
                        {
                            case "1":
                                isCheck[0] = 1;
                                break;
                            case "2":
                                isCheck[1] = 1;
                                break;
                            case "3":
                                isCheck[2] = 1;
                                break;
                        }
                    }
                }
            }
            catch
            {
            }

            //释放对象
            CommonClass.CommonClass.DisposeDataSet(ref ds);
            // The catch above swallows every error, so these releases still run. The method then
            // returns whatever slots were set before the failure.
            CommonClass.CommonClass.DisposeSDA(ref da);


            return isCheck;
        }


        /// <summary>
        /// Returns a status string, not the printer name: "82005" when no instrument name is found
        /// for the sample, otherwise "0". The printer name comes back through Printer, and the
        /// report source and page ID fetched with it are discarded.
        /// </summary>
        public string getPrinterName(string SampleID, string SampleCode, string TestDate, string TestGroup, out string Printer)
        {

            // On the "82005" path the caller receives an empty printer name.
            Printer = "";
            int InstrumentCount;
            string InstrumentName;
            string ReportSource;
            byte PageID;

            //根据样本ID，样本号，检验日期和组ID获取仪器型号
            InstrumentName = GetInstrument(SampleID, SampleCode, TestDate, TestGroup, out InstrumentCount);

            if ((InstrumentName == null) || (InstrumentName.Equals("")))
            {
                //表示仪器名称不存在
                return "82005";
            }

            //根据组ID获取打印机名称、纸张名称
            GetPrinterAndReport(TestGroup, InstrumentName, out Printer, out ReportSource, out PageID, InstrumentCount);

            return "0";

        }



        /// <summary>
        /// 执行SQL
        /// </summary>
        /// <returns></returns>
        private bool Fboo_SQLExecute(string inSQL)
        {
            // Runs one statement in its own transaction on sqlConn, which has to be open already
            // for BeginTransaction to succeed. Failures outside the SQL call itself, such as a
            // null inSQL or a closed connection, reach the outer handler and return false.
            try
            {
                // SQL that is blank or only whitespace returns true without touching the database.
                int iReturn = 0;
                //赋值
                //避免传入空值时报异常
                if (inSQL.Trim() == "")
                    return true;

                SqlTransaction trans;
                SqlCommand sqlcmd = new SqlCommand();

                //打开事务
                trans = sqlConn.BeginTransaction();
                //命令赋参
                sqlcmd.Transaction = trans;
                //设置sqlcmd的链接SqlConnection
                sqlcmd.Connection = sqlConn;

                //执行
                try
                {
                    sqlcmd.CommandText = inSQL;
                    iReturn = sqlcmd.ExecuteNonQuery();
                    //进行执行
                    trans.Commit();
                    // The commit happens before this check. A statement that affects no rows is
                    // therefore committed but reported as false, and so is a statement for which
                    // ExecuteNonQuery returns -1.
                    if (iReturn <= 0)
                        return false;
                }
                catch (SqlException eSql)
                {
                    // On a SqlException the transaction is rolled back and false is returned.
                    Debug.WriteLine(eSql.Message);
                    //失败回滚
                    trans.Rollback();
                    return false;
                }
            }
            catch (Exception eSql)
            {
                Debug.WriteLine(eSql.Message);
                return false;
            }

            return true;

        }
    }
}
