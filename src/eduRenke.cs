/*
 * Wraps the teaching-assignment stored procedures in static methods. They cover
 * class–course–teacher links, head teachers per class and term, and the course, class and teacher
 * lists derived from them. Each method builds an object array with null first and then its
 * arguments in procedure order, and hands it to the Database helper.
 */
using System.Data;
using System.Data.SqlClient;
using System.Database;
using BasePlate;
namespace EduPlate
{
	/// <summary>
	/// RenKe 的摘要说明。负责任课管理
	/// </summary>
	public class eduRenke
	{
		public eduRenke()
		{
		}
		public static DataTable LeaveCourse_GetList(int Class_ID)//获得班级未设置科目列表
		{
			object[] myparam={null,Class_ID};
			return Database.ExeProcDataTable("p_edu_eduRenke_LeaveCourseGetList",myparam);
		}

		public static DataTable TeacherRenke_GetList(int User_ID,int Class_ID)//获得用户教资表
		{
			// Passes STerm_ID 0 to the three-argument overload.
			return eduRenke.TeacherRenke_GetList(User_ID,Class_ID,0);
		}
		public static DataTable TeacherRenke_GetList(int User_ID,int Class_ID,int STerm_ID)//获得用户教资表
		{
			object[] myparam={null,User_ID,Class_ID,STerm_ID};
			return Database.ExeProcDataTable("p_edu_eduRenke_TeacherRenkeGetList",myparam);
		}
		/// <summary>
		/// A link is keyed by class, course and user. CCT_Delete takes the same three values.
		/// </summary>
		public static void CCT_Add(int Class_ID,int Course_ID,int User_ID)
		{
			object[] myparam={null,Class_ID,Course_ID,User_ID};
			Database.ExeProcNonQuery("p_edu_eduRenke_CCT_Add",myparam);
		}

		public static void CCT_Delete(int Class_ID,int Course_ID,int User_ID)
		{
			object[] myparam={null,Class_ID,Course_ID,User_ID};
			Database.ExeProcNonQuery("p_edu_eduRenke_CCT_Delete",myparam);
		}
		public static DataTable ClassRenke_GetList(int Class_ID,int STerm_ID)
		{
			object[] myparam={null,Class_ID,STerm_ID};
			return Database.ExeProcDataTable("p_edu_eduRenke_ClassRenkeGetList",myparam);
		}
		public static DataTable LeaveClass_GetList(int Grade_ID)//获取未设置班主任的班级列表
		{
			object[] myparam={null,Grade_ID};
			return Database.ExeProcDataTable("p_edu_eduRenke_LeaveClassGetList",myparam);
		}
        public static DataTable BanZhuRen_GetList(int Grade_ID, int STerm_ID)//获取班主任列表
        {
            object[] myparam = { null, Grade_ID, STerm_ID };
            return Database.ExeProcDataTable("p_edu_eduRenke_BanZhuRenGetList", myparam);
        }
		/// <summary>
		/// IsMain is passed as an int flag. Adding takes no term, while deleting below does.
		/// </summary>
		public static void BanZhuRen_Add(int Class_ID,int User_ID,int IsMain)//添加班主任
		{
			object[] myparam={null,Class_ID,User_ID,IsMain};
			Database.ExeProcNonQuery("p_edu_eduRenke_BanZhuRen_Add",myparam);
		}
		public static void BanZhuRen_Delete(int Class_ID,int User_ID,int STerm_ID)//删除班主任
		{
			object[] myparam={null,Class_ID,User_ID,STerm_ID};
			Database.ExeProcNonQuery("p_edu_eduRenke_BanZhuRen_Delete",myparam);
		}
        public static DataTable BanZhuRen_GetList()//获取班主任列表2
        {
            object[] myparam = { null };
            return Database.ExeProcDataTable("p_edu_eduRenke_BanZhuRenGetList2", myparam);
        }
        /// <summary>
        /// Always returns true once the procedure call returns. Any exception from the call
        /// propagates instead.
        /// </summary>
        public static bool CCT_UpTerm(int STerm_ID)
        {
            object[] myparam = { null, STerm_ID };
            Database.ExeProcNonQuery("p_edu_eduRenke_CCTUpTerm", myparam);
            return true;
        }
        /// <summary>
        /// Returns an open reader, which the caller must close.
        /// </summary>
        public static SqlDataReader BanZhuRen_GetSingle(int Class_ID, int STerm_ID)
        {
            object[] myparam = { null,Class_ID, STerm_ID};
            return Database.ExeProcDataReader("p_edu_eduRenke_BanZhuRenGetSingle", myparam);
        }
        public static DataTable Renke_ClassGetList(int User_ID, int Course_ID, int Grade_ID)
		{
			object[] myparam={null,User_ID,Course_ID,Grade_ID};
			return Database.ExeProcDataTable("p_edu_eduRenke_RenkeClassGetList",myparam);
		}
        public static DataTable TeacherCurrentRenke_GetList(int User_ID)
        {
            object[] myparam = { null, User_ID};
            return Database.ExeProcDataTable("p_edu_eduRenke_TeacherCurrentRenkeGetList", myparam);
        }
	}
}
