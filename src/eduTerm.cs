/*
 * Holds static helpers for school terms and the weeks inside them. Most methods pass an object
 * array, with a leading null before the real arguments, to a stored procedure through Database,
 * and return a DataTable, a reader or a scalar. Overloads without Unit_ID use ICurrent.Unit_ID.
 * The week helpers read BeginDate and EndDate from a one-row term reader, close it, and align
 * dates to the week start held in FirstDayOfWeek. Term IDs are treated as a prefix times 10 plus a
 * term digit, split with /10 and %10.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Database;
using BasePlate;

namespace EduPlate {
    /// <summary>
    /// 学校学年学期信息管理类
    /// </summary>
    public class eduTerm {
        #region 构造
        public eduTerm(){
        }
        #endregion

        #region 星期数

        /// <summary>
        /// Cached for the whole process: -1 means not yet loaded, so the first read of
        /// FirstDayOfWeek fetches the setting.
        /// </summary>
        static int m_FirstDayOfWeek=-1;
        /// <summary>
        /// 一周的首日。取值0－6(0表示星期天, 1－6表示星期一~星期六)，默认=1
        /// </summary>
        public static int FirstDayOfWeek {
            get {
                // Reads the configuration only while the cache is negative. If the configuration
                // also yields a negative value, it falls back to 1 and writes 1 back, so later
                // reads find it.
                if(m_FirstDayOfWeek<0){
                    m_FirstDayOfWeek=IConfig.GetConfigInt("FirstDayOfWeek",0,-1);
                    if(m_FirstDayOfWeek<0){
                        m_FirstDayOfWeek=1;
                        IConfig.SetConfigInt("FirstDayOfWeek",m_FirstDayOfWeek);
                    }
                }
                return m_FirstDayOfWeek;
            }
            set{
                // Writes the configuration first, then the cache. No range check is made, and the
                // week helpers compare the value with DayOfWeek numbers 0 to 6.
                IConfig.SetConfigInt("FirstDayOfWeek",value);
                m_FirstDayOfWeek=value;
            }
        }

        #endregion

        #region 学生学期相关方法

        /// <summary>
        /// 获取学期列表
        /// </summary>
        /// <param name="IsGraduate">可选参数(为0或1时返回指定类型的学期)</param>
        /// <returns></returns>
        public static DataTable STerm_GetList(int IsGraduate) {
            object[] parms={
                null,
                IsGraduate
                           };
            return Database.ExeProcDataTable("p_edu_eduTerm_STermGetList",parms);
        }

        /// <summary>
        /// 获取学期信息
        /// </summary>
        /// <param name="STerm_ID"></param>
        /// <returns></returns>
        public static System.Data.SqlClient.SqlDataReader STerm_GetSingle(int STerm_ID) {

            object[] parms={
                null,
                STerm_ID
                           };
            return Database.ExeProcDataReader("p_edu_eduTerm_STermGetSingle",parms);
        }

        /// <summary>
        /// 取相关年级学期列表
        /// </summary>
        /// <param name="ID">年级或学年的ID</param>
        /// <returns></returns>
        public static DataTable PreSTerm_GetList(int ID) {
            object[] parms={
                null,
                ID
                           };
            return Database.ExeProcDataTable("p_edu_eduTerm_PreSTermGetList",parms);
        }

        /// <summary>
        /// 取相关年级列表
        /// </summary>
        /// <param name="ID">年级或学年的ID</param>
        /// <returns></returns>
        public static DataTable PreSGrade_GetList(int ID) {
            object[] parms={
                null,
                ID
                           };
            return Database.ExeProcDataTable("p_edu_eduTerm_PreSGradeGetList",parms);
        }

        /// <summary>
        /// 取相关年级学期列表
        /// </summary>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static DataTable CurGrade_GetList(int Unit_ID) {
            object[] parms={
                null,
                Unit_ID
                           };
            return Database.ExeProcDataTable("p_edu_eduTerm_CurGradeGetList",parms);
        }

        /// <summary>
        /// 升学期
        /// </summary>
        public static void Grade_UpTerm(int Grade_ID) {
            object[] parms={
                null,
                Grade_ID
                           };
            // Returns nothing from the procedure, so callers cannot tell from here whether any row
            // changed.
            Database.ExeProcNonQuery("p_edu_eduTerm_GradeUpTerm",parms);
        }

        /// <summary>
        /// 取相关年级的当前学期ID
        /// </summary>
        /// <param name="ID">年级或学年的ID</param>
        /// <returns></returns>
        public static int CurSTermID_Get(int ID) {
            object[] parms={
                               null,
                               ID
                           };
            return int.Parse(Database.ExeProcScalar("p_edu_eduTerm_CurSTermIDGet",parms).ToString());
        }

        /// <summary>
        /// 取用于导入学期的模板列表（从当前年份往前推5年）
        /// </summary>
        /// <returns>ID：SchoolYear_Num*10+isUpper</returns>
        public static DataTable TermTemplet_GetList() {
            // Builds the list in memory with no database call: six school years from the current
            // year downwards, each giving an upper row Y*10+1 and a lower row Y*10+2.
            DateTime dtNow=DateTime.Now;
            DataTable dt=new DataTable("TempletList");
            dt.Columns.Add("ID",typeof(int));
            dt.Columns.Add("Name",typeof(string));
            dt.Columns.Add("Selected",typeof(bool));

            for(int y=dtNow.Year;y>dtNow.Year-6;y--){
                bool blSelected=false;
                // The upper term of year Y is selected when now lies strictly between August 1 of
                // Y and February 1 of Y+1. The bounds are exclusive, so at exactly those midnights
                // no row is selected.
                if(dtNow>DateTime.Parse(y.ToString()+"-8-1")
                    && dtNow<DateTime.Parse((y+1).ToString()+"-2-1")){
                    blSelected=true;
                }
                object[] row1={y*10+1,y.ToString()+"学年上学期",blSelected};
                dt.Rows.Add(row1);

                // The lower term of year Y is selected between February 1 and August 1 of Y+1. The
                // windows do not overlap, so at most one row in the table is selected.
                if(dtNow>DateTime.Parse((y+1).ToString()+"-2-1")
                    && dtNow<DateTime.Parse((y+1).ToString()+"-8-1")){
                    blSelected=true;
                }else{
                    blSelected=false;
                }
                object[] row2={y*10+2,y.ToString()+"学年下学期",blSelected};
                dt.Rows.Add(row2);
            }
            dt.AcceptChanges();

            return dt;
        }

        #endregion

        #region 学期相关方法

        /// <summary>
        /// 获取学校学期列表
        /// </summary>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static DataTable Term_GetList(int Unit_ID) {
            object[] parms={
                               null,
                               Unit_ID
                           };
            return Database.ExeProcDataTable("p_edu_eduTerm_TermGetList",parms);
        }

        /// <summary>
        /// 获取学校学期信息
        /// </summary>
        /// <param name="Term_ID"></param>
        /// <param name="Unit_ID"></param>
        /// <returns></returns>
        public static System.Data.SqlClient.SqlDataReader Term_GetSingle(int Term_ID,int Unit_ID) {

            object[] parms={
                               null,
                               Term_ID,
                               Unit_ID
                           };
            return Database.ExeProcDataReader("p_edu_eduTerm_TermGetSingle",parms);
        }

        /// <summary>
        /// 获取当前学校的学期信息
        /// </summary>
        /// <param name="Term_ID"></param>
        /// <returns></returns>
        public static System.Data.SqlClient.SqlDataReader Term_GetSingle(int Term_ID) {
            // Overload for the current user's school; WeekCount(Term_ID) and the two-argument
            // WeekBeginDate and WeekEndDate read through it.
            return Term_GetSingle(Term_ID,ICurrent.Unit_ID);
        }

        /// <summary>
        /// 根据当前时间取当前学期
        /// </summary>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static System.Data.SqlClient.SqlDataReader CurTerm_Get(int Unit_ID) {
            // The lookup time is DateTime.Now; the other overload takes it from the caller.
            object[] parms={
                               null,
                               DateTime.Now,
                               Unit_ID
                           };
            return Database.ExeProcDataReader("p_edu_eduTerm_CurTermGet",parms);
        }

        /// <summary>
        /// 根据指定时间取当前学期
        /// </summary>
        /// <param name="dt">指定的时间</param>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static System.Data.SqlClient.SqlDataReader CurTerm_Get(DateTime dt,int Unit_ID) {
            object[] parms={
                               null,
                               dt,
                               Unit_ID
                           };
            return Database.ExeProcDataReader("p_edu_eduTerm_CurTermGet",parms);
        }

        /// <summary>
        /// 添加学校学期信息
        /// </summary>
        /// <param name="Term_ID"></param>
        /// <param name="TermName"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="Unit_ID"></param>
        /// <returns></returns>
        public static bool Term_Add(int Term_ID,string TermName,
            DateTime BeginDate,DateTime EndDate,int Unit_ID) {

            object[] parms={
                               null,
                               Term_ID,
                               TermName,
                               BeginDate,
                               EndDate,
                               Unit_ID
                           };
            Database.ExeProcNonQuery("p_edu_eduTerm_TermAdd",parms);
            // Returns true whenever the procedure call returns; any exception from the call
            // propagates.
            return true;
        }

        /// <summary>
        /// 删除学期
        /// </summary>
        /// <param name="Term_ID"></param>
        /// <param name="Unit_ID"></param>
        public static void Term_Delete(int Term_ID,int Unit_ID) {
            object[] parms={
                               null,
                               Term_ID,
                               Unit_ID
                           };
            Database.ExeProcNonQuery("p_edu_eduTerm_TermDelete",parms);
        }

        /// <summary>
        /// 删除学期
        /// </summary>
        /// <param name="Term_ID"></param>
        public static void Term_Delete(int Term_ID) {
            // Deletes within the current user's school.
            Term_Delete(Term_ID,ICurrent.Unit_ID);
        }

        #endregion

        #region 年级班级学期相关视图
        /// <summary>
        /// 取学年学期名
        /// </summary>
        /// <param name="Grade_ID"></param>
        /// <param name="STerm_ID"></param>
        /// <returns></returns>
        public static string XNXQ_NameGet(int Grade_ID,int STerm_ID) {

            int Term_ID=TermID_GetBySTermID(Grade_ID,STerm_ID);
            // The year part is Term_ID/10 and the term digit is STerm_ID%10. For example, a term
            // ID of 5432 and an STerm_ID of 72 give 543 followed by ITool.NumToCh(2).
            string Name=(Term_ID/10).ToString()+"学年第"+ITool.NumToCh(STerm_ID%10)+"学期";

            return Name;
        }

        /// <summary>
        /// 取学年名
        /// </summary>
        /// <param name="Grade_ID"></param>
        /// <param name="SGrade_ID"></param>
        /// <returns></returns>
        public static string XN_NameGet(int Grade_ID,int SGrade_ID) {

            // Multiplying SGrade_ID by 10 gives a term digit of 0, so only the year part of the
            // returned term ID is used.
            int Term_ID=TermID_GetBySTermID(Grade_ID,SGrade_ID*10);
            string Name=(Term_ID/10).ToString()+"学年";

            return Name;
        }

        /// <summary>
        /// 取相应学年级的学校学期ID
        /// </summary>
        /// <param name="Grade_ID"></param>
        /// <param name="STerm_ID"></param>
        /// <returns></returns>
        public static int TermID_GetBySTermID(int Grade_ID,int STerm_ID) {
            // The procedure gets the grade ID and STerm_ID/10. Its scalar is scaled by 10 and
            // STerm_ID's last digit is appended, so STerm_ID 32 with a scalar of 7 returns 72.
            object[] parms={
                               null,
                               Grade_ID,
                               STerm_ID/10
                           };

            return Convert.ToInt32(Database.ExeProcScalar("p_edu_eduTerm_XNXQNameGet",parms))*10+STerm_ID%10;
        }

        /// <summary>
        /// 取相应学年级的学生学期ID
        /// </summary>
        /// <param name="Grade_ID"></param>
        /// <param name="Term_ID"></param>
        /// <returns></returns>
        public static int STermID_GetByTermID(int Grade_ID,int Term_ID) {
            // Non-positive term IDs map to 0. The result is also 0 when the grade row is missing
            // or no matching student grade exists.
            if(Term_ID<=0) return 0;
            int STerm_ID=0;
            DataTable dt=new DataTable();
            dt=eduOrganization.SGrade_GetList(0);
            SqlDataReader dr=eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
            if(dr.Read()){
                // RXNF becomes a year offset: the year part of Term_ID minus the grade's stored
                // RXNF. A negative offset leaves the result at 0.
                int RXNF=Term_ID/10-int.Parse(dr["RXNF"].ToString());
                if(RXNF>=0){
                    int OrgSTermID=int.Parse(dr["STerm_ID"].ToString());
                    // Selects student grades in the same band of ten as the grade's STerm_ID/100,
                    // sorted ascending; for an STerm_ID of 312, that is SGrade_ID 30 to 39.
                    DataRow[] drs=dt.Select("SGrade_ID>="+(OrgSTermID/100*10).ToString()
                        +" and SGrade_ID<"+((OrgSTermID/100+1)*10).ToString(),"SGrade_ID asc");
                    // The offset indexes that sorted band: offset 1 over grades 31, 32 and 33
                    // picks 32, and a Term_ID%10 of 1 makes the result 321.
                    if(drs.Length>RXNF){
                        STerm_ID=int.Parse(drs[RXNF]["SGrade_ID"].ToString())*10+Term_ID%10;
                    }
                }
            }
            dr.Close();
            
            return STerm_ID;
        }

        #endregion

        #region 学年相关方法
        /// <summary>
        /// 算学年的总周数
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static int WeekCount_Get(SqlDataReader dr) {
            // Returns -1 when the reader has no row; the reader is closed either way.
            int iRes=-1;
            if(dr.Read()) {
                DateTime BeginDate=(DateTime)dr["BeginDate"];
                DateTime EndDate=(DateTime)dr["EndDate"];
                // 对日期作处理，确保EndDate为一周的最后一天
                for(int i=0;i<7;i++) {
                    // DayOfWeek.ToString("d") gives 0 for Sunday through 6 for Saturday. EndDate
                    // moves forward by up to six days to the week's last day,
                    // (FirstDayOfWeek+6)%7, which is Sunday (0) when weeks start on Monday (1).
                    if(Int32.Parse(EndDate.AddDays(i).DayOfWeek.ToString("d"))
                        ==((FirstDayOfWeek+6)%7)) {
                        EndDate=EndDate.AddDays(i);
                        break;
                    }
                }
                TimeSpan ts=EndDate-BeginDate;
                int iTotalDays=ts.Days+1;     //须加1，才是总天数
                // Rounds the day count up to whole weeks: 136 days is 19 weeks and 3 days, so the
                // result is 20.
                iRes=(iTotalDays%7==0)?(iTotalDays/7):(iTotalDays/7+1);
            }
            dr.Close();
            return iRes;
        }

        /// <summary>
        /// 算本学年的总周数
        /// </summary>
        /// <returns></returns>
        public static int WeekCount() {
            // Uses CurTerm_Get for the current time and the current user's school.
            return WeekCount_Get(CurTerm_Get(ICurrent.Unit_ID));
        }

        /// <summary>
        /// 算指定学年的周数
        /// </summary>
        /// <param name="Term_ID">学年ID</param>
        /// <returns></returns>
        public static int WeekCount(int Term_ID) {
            return WeekCount_Get(Term_GetSingle(Term_ID));
        }

        private static DateTime WeekBeginDate_Get(SqlDataReader dr,int WeekNum) {
            // Week numbers below 1 are treated as week 1; the number is then made zero-based.
            if(WeekNum<1) {
                WeekNum=1;
            }
            WeekNum--;
            // With no row, the result is the default DateTime.
            DateTime Res=new DateTime();
            if(dr.Read()) {
                Res=(DateTime)dr["BeginDate"];
                DateTime dtTest=Res;
                // Jumps whole weeks from BeginDate, then steps back by up to six days to the
                // nearest first day of the week.
                dtTest=dtTest.AddDays(WeekNum*7);
                for(int i=0;i<7;i++) {
                    // Compares against FirstDayOfWeek directly, using the same numeric DayOfWeek
                    // text as WeekCount_Get.
                    if(Int32.Parse(dtTest.AddDays(-i).DayOfWeek.ToString("d"))==FirstDayOfWeek) {
                        dtTest=dtTest.AddDays(-i);
                        break;
                    }
                }
                //取 学年的起始日期 和 本周应有的开始日期 的较大者
                if(dtTest>Res) {
                    // Week 1 never starts before BeginDate: with Monday weeks and a Wednesday
                    // BeginDate, week 1 starts that Wednesday and week 2 starts on the following
                    // Monday.
                    Res=dtTest;
                }
            }
            dr.Close();
            return Res;
        }

        /// <summary>
        /// 取指定学期的学年的某周的起始日期
        /// </summary>
        /// <param name="WeekNum">第几周</param>
        /// <param name="dt">参考日期</param>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static DateTime WeekBeginDate2(int WeekNum,DateTime dt,int Unit_ID) {
            // Looks up the term using dt rather than now, so dates in other terms get their own
            // week grid.
            return WeekBeginDate_Get(CurTerm_Get(dt,Unit_ID),WeekNum);
        }

        /// <summary>
        /// 取本学期的学年的某周的起始日期
        /// </summary>
        /// <param name="WeekNum">学年的第几周</param>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static DateTime WeekBeginDate2(int WeekNum,int Unit_ID) {
            return WeekBeginDate_Get(CurTerm_Get(Unit_ID),WeekNum);
        }

        /// <summary>
        /// 取本学年的第几周的起始日期(即：星期一的日期)
        /// </summary>
        /// <param name="WeekNum">第几周</param>
        /// <returns></returns>
        public static DateTime WeekBeginDate(int WeekNum) {
            // The start day follows FirstDayOfWeek, so it is a Monday only when that setting is 1;
            // a week clipped by BeginDate starts on BeginDate.
            return WeekBeginDate2(WeekNum,ICurrent.Unit_ID);
        }

        /// <summary>
        /// 取指定学年的第几周的起始日期(即：星期一的日期)
        /// </summary>
        /// <param name="WeekNum">第几周</param>
        /// <param name="Term_ID">学年ID</param>
        /// <returns></returns>
        public static DateTime WeekBeginDate(int Term_ID,int WeekNum) {
            return WeekBeginDate_Get(Term_GetSingle(Term_ID),WeekNum);
        }

        private static DateTime WeekEndDate_Get(SqlDataReader dr,int WeekNum) {
            if(WeekNum<1) {
                WeekNum=1;
            }
            WeekNum--;
            // Both stay at the default DateTime when the reader has no row.
            DateTime BeginDate=new DateTime();
            DateTime EndDate=new DateTime();
            if(dr.Read()) {
                BeginDate=(DateTime)dr["BeginDate"];
                EndDate=(DateTime)dr["EndDate"];
                // Jumps whole weeks from BeginDate, then moves forward by up to six days to the
                // last day of that week. For week 1 from a Wednesday with Monday weeks, this is
                // the Sunday four days later.
                BeginDate=BeginDate.AddDays(WeekNum*7);
                for(int i=0;i<7;i++) {
                    if(Int32.Parse(BeginDate.AddDays(i).DayOfWeek.ToString("d"))
                        ==((FirstDayOfWeek+6)%7)) {
                        BeginDate=BeginDate.AddDays(i);
                        break;
                    }
                }
                //取 本周应有的结束日期 和 学年的截至日期 的较小者
                if(BeginDate<EndDate) {
                    // The last week is cut off at EndDate.
                    EndDate=BeginDate;
                }
            }
            dr.Close();
            return EndDate;
        }

        /// <summary>
        /// 取本学期的学年的某周的截至日期
        /// </summary>
        /// <param name="WeekNum">学年的第几周</param>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static DateTime WeekEndDate2(int WeekNum,int Unit_ID) {
            return WeekEndDate_Get(CurTerm_Get(Unit_ID),WeekNum);
        }

        /// <summary>
        /// 取本学年的第几周的截至日期（即：星期日的日期）
        /// </summary>
        /// <param name="WeekNum">第几周</param>
        /// <returns></returns>
        public static DateTime WeekEndDate(int WeekNum) {
            // The end day is the day before FirstDayOfWeek, or EndDate for the last week.
            return WeekEndDate2(WeekNum,ICurrent.Unit_ID);
        }

        /// <summary>
        /// 取指定学年的第几周的截至日期（即：星期日的日期）
        /// </summary>
        /// <param name="WeekNum">第几周</param>
        /// <param name="Term_ID">学年ID</param>
        /// <returns></returns>
        public static DateTime WeekEndDate(int Term_ID,int WeekNum) {
            return WeekEndDate_Get(Term_GetSingle(Term_ID),WeekNum);
        }

        /// <summary>
        /// 根据日期，算出属于此日期的周数
        /// </summary>
        /// <param name="dtNow"></param>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static int WeekOfTerm(DateTime dtNow,int Unit_ID) {
            int iWeekNum=1;

            // Anchors on the start of week 2, so any earlier date counts as week 1, and week 1 may
            // be shorter than seven days.
            DateTime dtBegin=WeekBeginDate2(2,dtNow,Unit_ID);//算入周学期开学日期一般都是星期一
            if(dtNow<dtBegin) {
                iWeekNum=1;
            }else{
                // Counts full weeks since that anchor and adds 2: ten days after it gives 10/7+2 =
                // 3.
                iWeekNum=(dtNow-dtBegin).Days/7+1+1;
            }

            return iWeekNum;
        }
        /// <summary>
        /// 根据当前时间，算出属于此日期的周数
        /// </summary>
        /// <returns></returns>
        public static int WeekOfTerm() {
            return WeekOfTerm(DateTime.Now,ICurrent.Unit_ID);
        }

        /// <summary>
        /// 根据当前时间，算出属于此日期的周数
        /// </summary>
        /// <param name="Unit_ID">学校ID</param>
        /// <returns></returns>
        public static int WeekOfTerm(int Unit_ID) {
            return WeekOfTerm(DateTime.Now,Unit_ID);
        }
        #endregion
    }
}
