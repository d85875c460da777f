using System.Data;
using types = SubSonic;
using SubSonic;
namespace Report
{
    /// <summary>
    /// Each public method runs one generated stored-procedure wrapper and returns its result as a
    /// DataSet, so the shape of every table is set by the procedure, not by this class.
    /// </summary>
    public class ReportController
    {
        /// <summary>
        /// 用户总量统计 替换 CUSTOMEREQUEST_STATS
        /// </summary>
        /// <returns></returns>
        public DataSet GetCustomerStatistics()
        {
            // Takes no filter, so the totals cover whatever the procedure selects.
            return SubSonic.Generated.SPs.GetCustomerStatistics().GetDataSet();
        }

        /// <summary>
        /// 成交数量报表明细  替换CUSTOMEREQUEST_DET_TRACKINGNUM
        /// </summary>
        /// <param name="departid"></param>
        /// <returns></returns>
        public DataSet DetCustomerTrackingNum( int? departid)
        {
            // A null departid is handed to the procedure unchanged; what null selects is decided
            // there.
            return SubSonic.Generated.SPs.DetCustomerTrackingNum(departid).GetDataSet();
        }
        /// <summary>
        /// 客户数量报表明细  替换CUSTOMEREQUEST_DET_CUMLEVEL
        /// </summary>
        /// <param name="departid"></param>
        /// <returns></returns>
        public DataSet DetCustomerCumLevel(int? departid)
        {
            // A null departid is handed to the procedure unchanged, as in DetCustomerTrackingNum.
            return SubSonic.Generated.SPs.DetCustomerCumLevel(departid).GetDataSet();
        }

        /// <summary>
        /// 查询转入库情况  替换GEtCustomerTracking
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="Page"></param>
        /// <param name="MaxPage"></param>
        /// <param name="Unitid"></param>
        /// <param name="Departid"></param>
        /// <param name="ID"></param>
        /// <param name="Name"></param>
        /// <param name="CumLevel"></param>
        /// <param name="DemandClass"></param>
        /// <param name="state"></param>
        /// <param name="Net"></param>
        /// <param name="DateS"></param>
        /// <param name="DateE"></param>
        /// <param name="sort"></param>
        /// <param name="IntentMoment"></param>
        /// <returns></returns>
        public DataSet GetCustomerTracking(int? PageSize, int? Page, int? MaxPage, int? Unitid, int? Departid, string ID, string Name, string CumLevel, string DemandClass, string state, string Net, string DateS, string DateE, string sort, string IntentMoment)
        {
            // The fifteen arguments are passed by position in the same order as the parameter
            // list, so adding or reordering a procedure parameter means regenerating the wrapper
            // and changing this call together. The wrapper is spelled GEtCustomerTracking and has
            // to be called with that casing.
            return SubSonic.Generated.SPs.GEtCustomerTracking(PageSize, Page, MaxPage, Unitid, Departid, ID, Name, CumLevel, DemandClass, state, Net, DateS, DateE, sort, IntentMoment).GetDataSet();
        }


        #region 通话转化率

        /// <summary>
        /// 查询通话情况报表的值
        /// </summary>
        /// <param name="YDate">年</param>
        /// <param name="MDate">月</param>
        /// <param name="DDate">日</param>
        /// <returns></returns>
        public DataSet GetPhoneConversion(string YDate, string MDate, string DDate)
        {
            // The year, month and day parts go through as separate strings, with no check in this
            // method.
            return SubSonic.Generated.SPs.GetPhoneConversion(YDate, MDate, DDate).GetDataSet();
        }


        /// <summary>
        /// 根据部门id查询 属于该部门的人
        /// </summary>
        /// <param name="Departid">部门id</param>
        /// <returns></returns>
        public DataSet GetMerForDepartid(string Departid)
        {
            // The department id arrives as text and goes through GetBLInt0ableValue before
            // reaching the procedure; callers pass the raw string and leave the conversion to this
            // line.
            return SubSonic.Generated.SPs.GetMerForDepartid(VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Departid)).GetDataSet();
        }
        #endregion





        #region  时间有效率


        /// <summary>
        /// 成交比
        /// </summary>
        /// <param name="Departid"></param>
        /// <param name="YDate"></param>
        /// <param name="MDate"></param>
        /// <param name="DDate"></param>
        /// <param name="CumLevel"></param>
        /// <param name="Origin"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="User"></param>
        /// <returns></returns>
        public DataSet GetOrderCD(string Departid, string YDate, string MDate, string DDate, string CumLevel, string Origin, string StartDate, string EndDate, string User)
        {
            // Departid and User are converted from text, while the date parts, CumLevel and Origin
            // go through as strings, so their format is whatever the procedure expects. The
            // wrapper is OrderListValid, a different name from this method.
            return SubSonic.Generated.SPs.OrderListValid(VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Departid), YDate, MDate, DDate, CumLevel, Origin, StartDate, EndDate, VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(User)).GetDataSet();
        }

        #endregion







        #region 快照统计

        public DataSet GetSnapshot(string Unit, string Dept, string userid, string StartDate, string EndDate)
        {
            // Unit, Dept and userid are converted from text the same way in the three snapshot
            // methods; StartDate and EndDate stay strings and are not checked or parsed here.
            return SubSonic.Generated.SPs.GetSnapshot(VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Unit), VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Dept), VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(userid), StartDate, EndDate).GetDataSet();
        }

        #endregion

        #region 成交效率

        public DataSet GetSnapshotChange(string Unit, string Dept, string userid, string StartDate, string EndDate)
        {
            // Same argument order and conversions as GetSnapshot.
            return SubSonic.Generated.SPs.GetSnapshotChange(VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Unit), VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Dept), VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(userid), StartDate, EndDate).GetDataSet();
        }
        #endregion



        #region 通话转化率成交率
        public DataSet GetSnapshotChangeM(string Unit, string Dept, string userid, string StartDate, string EndDate)
        {
            // Same argument order and conversions as GetSnapshot and GetSnapshotChange.
            return SubSonic.Generated.SPs.GetSnapshotChangeM(VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Unit), VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Dept), VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(userid), StartDate, EndDate).GetDataSet();
        }
        #endregion

        #region 新9个模块报表 phone conversion check

        /// <summary>
        /// 取个人 通话转化率
        /// </summary>
        /// <param name="YDate">年</param>
        /// <param name="MDate">月</param>
        /// <param name="DDate">日</param> 
        /// <param name="user"></param>
        /// <param name="StartDateAdd"></param>
        /// <param name="EndDateAdd"></param>
        /// <returns></returns>
        public DataSet GetPhoneConversionCheck(string YDate, string MDate, string DDate, string user, string StartDateAdd, string EndDateAdd)
        {
            // YDate, MDate and DDate are passed through as text, while the user id is converted
            // before the call.
            return SubSonic.Generated.SPs.GetPhoneConversionCheck(YDate, MDate, DDate, VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(user), StartDateAdd, EndDateAdd).GetDataSet();
        }
        /// <summary>
        /// 获得电话统计的资料，客户数明细
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="Page"></param>
        /// <param name="MaxPage"></param>
        /// <param name="Departid">小组id</param>
        /// <param name="YDate"></param>
        /// <param name="MDate"></param>
        /// <param name="DDate"></param>
        /// <param name="StartDay">查询的开始时间</param>
        /// <param name="EndDay">查询的结束时间</param>
        /// <param name="User"></param>
        /// <returns></returns>
        public DataSet GetPhoneConversionCheckAnum(int PageSize, int Page, int MaxPage, string Departid, string YDate, string MDate, string DDate, string StartDay, string EndDay, string User)
        {
            // PageSize, Page and MaxPage are plain int here, unlike the nullable paging arguments
            // of GetCustomerTracking, so callers must always supply them. Only Departid and User
            // are converted from text.
            return SubSonic.Generated.SPs.GetPhoneConversionCheckAnum(PageSize, Page, MaxPage, VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Departid), YDate, MDate, DDate, StartDay, EndDay, VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(User)).GetDataSet();
        }
        /// <summary>
        /// 意向客户数 2010年6月21日
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="Page"></param>
        /// <param name="MaxPage"></param>
        /// <param name="Departid"></param>
        /// <param name="YDate"></param>
        /// <param name="MDate"></param>
        /// <param name="DDate"></param>
        /// <param name="StartDay"></param>
        /// <param name="EndDay"></param>
        /// <param name="User"></param>
        /// <returns></returns>
        public DataSet GetPhoneConversionCheckFnum(int PageSize, int Page, int MaxPage, string Departid, string YDate, string MDate, string DDate, string StartDay, string EndDay, string User)
        {
            // Same argument order and conversions as GetPhoneConversionCheckAnum; the two differ
            // only in which procedure runs.
            return SubSonic.Generated.SPs.GetPhoneConversionCheckFnum(PageSize, Page, MaxPage, VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Departid), YDate, MDate, DDate, StartDay, EndDay, VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(User)).GetDataSet();
        }

        /// <summary>
        /// 获得电话统计的资料，全部客户明细
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="Page"></param>
        /// <param name="MaxPage"></param>
        /// <param name="Departid">小组id</param>
        /// <param name="YDate"></param>
        /// <param name="MDate"></param>
        /// <param name="DDate"></param>
        /// <param name="StartDay">查询的开始时间</param>
        /// <param name="EndDay">查询的结束时间</param>
        /// <param name="User"></param>
        /// <returns></returns>
        public DataSet GetPhoneConversionCheckGnum(int PageSize, int Page, int MaxPage, string Departid, string YDate, string MDate, string DDate, string StartDay, string EndDay, string User)
        {
            // Same argument order and conversions as GetPhoneConversionCheckAnum; keep the three
            // calls in step if the shared parameters change.
            return SubSonic.Generated.SPs.GetPhoneConversionCheckGnum(PageSize, Page, MaxPage, VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(Departid), YDate, MDate, DDate, StartDay, EndDay, VisualSoft.Utilities.DataType.DataTypeHelper.GetBLInt0ableValue(User)).GetDataSet();
        }

        #endregion


    }
}
