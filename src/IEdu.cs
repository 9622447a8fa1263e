/*
 * Exposes school organization, term, user, course and teaching-assignment lookups as static
 * methods that forward to eduOrganization, eduTerm, eduUsers, eduCourse and eduRenke. Overloads
 * without a unit or user argument take the value from ICurrent.Unit_ID or ICurrent.User_ID at call
 * time, so their results depend on the current context. DataTable and XmlDocument results are
 * returned exactly as the delegate gives them, while SqlDataReader results are handed back open.
 * Helpers such as GradeName_Get and GradeSGradeID_Get open a single-row reader, take one column
 * from the first row, close the reader, and fall back to an empty string or -1 when no row comes
 * back.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Xml;
using System.Xml.XPath;
using BasePlate;
namespace EduPlate{
	/// <summary>
	/// Holds no state of its own; every member is static and only forwards or reads one value, so
	/// callers need no instance and no setup order.
	/// </summary>
	public class IEdu{
		/// <summary>
		/// Tree lookups come in pairs: the XD form returns an XmlDocument tree, the DT form a
		/// DataTable from the matching Indent_GetList call for the same unit.
		/// </summary>
		public static XmlDocument NormalTree_GetListXD(int Unit_ID){ return eduOrganization.NormalOrgTree_Get(Unit_ID); }
		public static XmlDocument NormalTree_GetListXD(){ return eduOrganization.NormalOrgTree_Get(ICurrent.Unit_ID);}
		public static DataTable NormalTree_GetListDT(int Unit_ID){return eduOrganization.NormalIndent_GetList(Unit_ID); }
		public static DataTable NormalTree_GetListDT(){return eduOrganization.NormalIndent_GetList(ICurrent.Unit_ID); }
		public static XmlDocument DeptTree_GetListXD(int Unit_ID){ return eduOrganization.DeptOrgTree_Get(Unit_ID); }
		public static XmlDocument DeptTree_GetListXD(){ return eduOrganization.DeptOrgTree_Get(ICurrent.Unit_ID); }
		/// <summary>
		/// IncludeVir is passed through unchanged; the shorter overloads call eduOrganization's
		/// one-argument DeptOrgIndent_GetList instead of supplying a value for it.
		/// </summary>
		public static DataTable DeptTree_GetListDT(int Unit_ID,bool IncludeVir){return eduOrganization.DeptOrgIndent_GetList(Unit_ID,IncludeVir); }
		public static DataTable DeptTree_GetListDT(int Unit_ID){return eduOrganization.DeptOrgIndent_GetList(Unit_ID); }
		public static DataTable DeptTree_GetListDT(){return eduOrganization.DeptOrgIndent_GetList(ICurrent.Unit_ID); }
		/// <summary>
		/// Returns an open reader positioned before the first row; the caller must call Read and
		/// then Close, as TRGroupName_Get does below.
		/// </summary>
		public static SqlDataReader TRGroupInfo_Get(int TRGroup_ID){return eduOrganization.TeacherOrgInfo_GetSingle(TRGroup_ID); }
		/// <summary>
		/// Runs the same TeacherOrgInfo_GetSingle query as TRGroupInfo_Get and reads
		/// OrganizationName from the first row only; when Read finds no row the result stays an
		/// empty string.
		/// </summary>
		public static string TRGroupName_Get(int TRGroup_ID){
			string strValue="";
			SqlDataReader dr = eduOrganization.TeacherOrgInfo_GetSingle(TRGroup_ID);
			if(dr.Read()){
				strValue = dr["OrganizationName"].ToString();
			}
			dr.Close();
			return strValue;
		}
		public static DataTable Grade_GetList(int Unit_ID){return eduOrganization.GradeOrg_GetList(Unit_ID); }
		public static DataTable Grade_GetList(){return eduOrganization.GradeOrg_GetList(ICurrent.Unit_ID); }
		public static string GradeName_Get(int Grade_ID){
			string strValue="";
			SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
			if(dr.Read()){
				strValue = dr["OrganizationName"].ToString();
			}
			dr.Close();
			return strValue;
		}
		/// <summary>
		/// Returns -1 when Grade_ID matches no row. The column goes through ToString and int.Parse,
		/// so a DBNull value, which becomes an empty string, throws FormatException instead of
		/// yielding -1.
		/// </summary>
		public static int GradeSGradeID_Get(int Grade_ID){
			int intValue=-1;
			SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
			try{
			if(dr.Read()){
				intValue = int.Parse(dr["SGrade_ID"].ToString());
			}
			}finally{ dr.Close(); }
			return intValue;
		}
		/// <summary>
		/// Same pattern as GradeSGradeID_Get on the same grade row, but reads STerm_ID; an unknown
		/// Grade_ID gives -1.
		/// </summary>
		public static int GradeSTermID_Get(int Grade_ID){
			int intValue=-1;
			SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
			try{
			if(dr.Read()){
				intValue = int.Parse(dr["STerm_ID"].ToString());
			}
			}finally{ dr.Close(); }
			return intValue;
		}
		public static XmlDocument ClassAllTree_GetListXD(int Unit_ID){ return eduOrganization.AllClassOrgTree_Get(Unit_ID); }
		public static XmlDocument ClassAllTree_GetListXD(){ return eduOrganization.AllClassOrgTree_Get(ICurrent.Unit_ID); }
		public static XmlDocument ClassTree_GetListXD(int Unit_ID){ return eduOrganization.ClassOrgTree_Get(Unit_ID); }
		public static XmlDocument ClassTree_GetListXD(){ return eduOrganization.ClassOrgTree_Get(ICurrent.Unit_ID); }
		public static DataTable ClassTree_GetListDT(int Unit_ID){return eduOrganization.ClassIndent_GetList(Unit_ID); }
		public static DataTable ClassTree_GetListDT(){return eduOrganization.ClassIndent_GetList(ICurrent.Unit_ID); }
		/// <summary>
		/// With only Grade_ID given, the unit comes from ICurrent.Unit_ID; AllClass_GetList
		/// forwards to AllClassOrg_GetList, while Class_GetList below forwards to ClassOrg_GetList.
		/// </summary>
		public static DataTable AllClass_GetList(int Grade_ID){return eduOrganization.AllClassOrg_GetList(Grade_ID,ICurrent.Unit_ID); }
		public static DataTable AllClass_GetList(int Grade_ID,int Unit_ID){return eduOrganization.AllClassOrg_GetList(Grade_ID,Unit_ID); }
		public static DataTable Class_GetList(int Grade_ID){return eduOrganization.ClassOrg_GetList(Grade_ID,ICurrent.Unit_ID);}
		public static DataTable Class_GetList(int Grade_ID,int Unit_ID){return eduOrganization.ClassOrg_GetList(Grade_ID,Unit_ID);}
		public static SqlDataReader ClassInfo_Get(int Class_ID){return eduOrganization.ClassOrgInfo_GetSingle(Class_ID); }
		/// <summary>
		/// Opens no reader here, unlike the other name getters; the name comes straight from
		/// eduOrganization.FullClassName_Get.
		/// </summary>
		public static string ClassName_Get(int Class_ID){ return eduOrganization.FullClassName_Get(Class_ID); }
		/// <summary>
		/// Treats the class row's POrganization_ID column as the grade id, parsed the same way as
		/// GradeSGradeID_Get; -1 when Class_ID matches no row.
		/// </summary>
		public static int ClassGradeID_Get(int Class_ID){
			int intValue=-1;
			SqlDataReader dr = eduOrganization.ClassOrgInfo_GetSingle(Class_ID);
			try{
			if(dr.Read()){
				intValue = int.Parse(dr["POrganization_ID"].ToString());
			}
			}finally{ dr.Close(); }
			return intValue;
		}
		public static DataTable SGrade_GetList(int Unit_ID){return eduOrganization.SGrade_GetList(0); }
		public static DataTable SGrade_GetList(){return eduOrganization.SGrade_GetList(0); }
		public static SqlDataReader SGradeInfo_Get(int SGrade_ID){return eduOrganization.SGradeInfo_GetSingle(SGrade_ID); }
		/// <summary>
		/// Reads SGradeName, while SGradeMinName_Get reads MinGradeName from the same
		/// SGradeInfo_GetSingle row; each call runs its own query, so fetching both costs two round
		/// trips.
		/// </summary>
		public static string SGradeName_Get(int SGrade_ID){
			string strValue="";
			SqlDataReader dr = eduOrganization.SGradeInfo_GetSingle(SGrade_ID);
			if(dr.Read()){
				strValue = dr["SGradeName"].ToString();
			}
			dr.Close();
			return strValue;
		}
		public static string SGradeMinName_Get(int SGrade_ID){
			string strValue="";
			SqlDataReader dr = eduOrganization.SGradeInfo_GetSingle(SGrade_ID);
			if(dr.Read()){
				strValue = dr["MinGradeName"].ToString();
			}
			dr.Close();
			return strValue;
		}
		public static DataTable STerm_GetList(int Unit_ID){return eduTerm.STerm_GetList(0); }
		public static DataTable STerm_GetList(){return eduTerm.STerm_GetList(0); }
		public static SqlDataReader STermInfo_Get(int STerm_ID){return eduTerm.STerm_GetSingle(STerm_ID); }
		/// <summary>
		/// The term name getters mirror the SGrade ones but go through eduTerm.STerm_GetSingle,
		/// reading STermName here and MinTermName in STermMinName_Get.
		/// </summary>
		public static string STermName_Get(int STerm_ID){
			string strValue="";
			SqlDataReader dr = eduTerm.STerm_GetSingle(STerm_ID);
			if(dr.Read()){
				strValue = dr["STermName"].ToString();
			}
			dr.Close();
			return strValue;
		}
		public static string STermMinName_Get(int STerm_ID){
			string strValue="";
			SqlDataReader dr = eduTerm.STerm_GetSingle(STerm_ID);
			if(dr.Read()){
				strValue = dr["MinTermName"].ToString();
			}
			dr.Close();
			return strValue;
		}
		/// <summary>
		/// Returns -1 for an unknown STerm_ID; a present SGrade_ID is parsed by the same ToString
		/// and int.Parse rule as GradeSGradeID_Get.
		/// </summary>
		public static int STermSGradeID_Get(int STerm_ID){
			int intValue=-1;
			SqlDataReader dr = eduTerm.STerm_GetSingle(STerm_ID);
			if(dr.Read()){
				intValue = int.Parse(dr["SGrade_ID"].ToString());
			}
			dr.Close();
			return intValue;
		}
		/// <summary>
		/// The Teacher, Employee and Student list calls all pass an empty string as the delegate's
		/// second argument; the one-argument forms use ICurrent.Unit_ID for the unit.
		/// </summary>
		public static DataTable Teacher_GetList(int Organization_ID){return eduUsers.Teacher_GetList(Organization_ID,"",ICurrent.Unit_ID); }
		public static DataTable Teacher_GetList(int Organization_ID,int Unit_ID){return eduUsers.Teacher_GetList(Organization_ID,"",Unit_ID); }
		public static SqlDataReader TeacherInfo_Get(int Teacher_ID){return eduUsers.TeacherInfo_GetSingle(Teacher_ID); }
		public static DataTable Employee_GetList(int Organization_ID,int Unit_ID){return eduUsers.Employee_GetList(Organization_ID,"",Unit_ID); }
		public static DataTable Employee_GetList(int Organization_ID){return eduUsers.Employee_GetList(Organization_ID,"",ICurrent.Unit_ID); }
		public static SqlDataReader EmployeeInfo_Get(int Employee_ID){return eduUsers.EmployeeInfo_GetSingle(Employee_ID); }
		public static DataTable Student_GetList(int Organization_ID){return eduUsers.Student_GetList(Organization_ID,"",ICurrent.Unit_ID); }
		public static DataTable Student_GetList(int Organization_ID,int Unit_ID){return eduUsers.Student_GetList(Organization_ID,"",Unit_ID); }
		public static DataTable Student_GetList2(int Organization_ID){return eduUsers.Student_GetList2(Organization_ID); }
		public static DataTable Student_GetList2_V(int Organization_ID){return eduUsers.Student_GetList2_V(Organization_ID); }
        public static XmlDocument Student_GetList2XD(int Organization_ID){return eduUsers.Student_GetList2XD(Organization_ID); }
		public static SqlDataReader StudentInfo_Get(int Student_ID){return eduUsers.StudentInfo_GetSingle(Student_ID); }
		/// <summary>
		/// Looks a student up by grade, student number and unit together, while the overload below
		/// uses the student number alone and StudentInfo_Get2 uses TYBH; each returns an open
		/// reader the caller must close.
		/// </summary>
		public static SqlDataReader StudentInfo_Get(int Grade_ID,string StudentNo,int Unit_ID){return eduUsers.StudentInfo_GetSingle(Grade_ID,StudentNo,Unit_ID); }

        public static SqlDataReader StudentInfo_Get(string StudentNo) {
            return eduUsers.StudentInfo_GetSingle(StudentNo);
        }
		public static SqlDataReader StudentInfo_Get2(string TYBH){return eduUsers.StudentInfo_GetSingle2(TYBH); }
		/// <summary>
		/// The parameterless overloads here pass ICurrent.User_ID as the Parent_ID, Child_ID or
		/// User_ID argument, so they answer for whoever is the current user.
		/// </summary>
		public static int ChildID_Get(int Parent_ID){return eduUsers.Child_Get(Parent_ID); }
		public static int ChildID_Get(){return eduUsers.Child_Get(ICurrent.User_ID); }
		public static int ParentID_Get(int Child_ID){return eduUsers.Parent_Get(Child_ID); }
		public static int ParentID_Get(){return eduUsers.Parent_Get(ICurrent.User_ID); }
		public static int StudentID_Get(int User_ID){return eduUsers.StudentID_Get(User_ID); }
		public static int StudentID_Get(){return eduUsers.StudentID_Get(ICurrent.User_ID); }
		public static int TeacherID_Get(){ return eduUsers.TeacherID_Get(ICurrent.User_ID); }
		public static int TeacherID_Get(int User_ID){ return eduUsers.TeacherID_Get(User_ID); }
		public static DataTable Subject_GetList(int Unit_ID){return eduCourse.Subject_GetList(Unit_ID); }
		/// <summary>
		/// Goes through the Unit_ID overload above rather than calling eduCourse directly, so both
		/// paths end at eduCourse.Subject_GetList.
		/// </summary>
		public static DataTable Subject_GetList(){return Subject_GetList(ICurrent.Unit_ID); }
		/// <summary>
		/// Course_GetList filters by subject through eduCourse's three-argument form with an empty
		/// string; Course_GetList2 takes a term id and uses the two-argument form instead.
		/// </summary>
		public static DataTable Course_GetList(int Subject_ID){return eduCourse.Course_GetList(Subject_ID,"",ICurrent.Unit_ID); }
		public static DataTable Course_GetList(int Subject_ID,int Unit_ID){return eduCourse.Course_GetList(Subject_ID,"",Unit_ID); }
		public static DataTable Course_GetList2(int STerm_ID){return eduCourse.Course_GetList(STerm_ID,ICurrent.Unit_ID); }
		public static DataTable Course_GetList2(int STerm_ID,int Unit_ID){return eduCourse.Course_GetList(STerm_ID,Unit_ID); }
		public static DataTable TeacherRenke_GetList(int User_ID,int Class_ID){return eduRenke.TeacherRenke_GetList(User_ID,Class_ID); }
		/// <summary>
		/// Lists the current user's assignments, passing ICurrent.User_ID and -1 as Class_ID to the
		/// two-argument overload.
		/// </summary>
		public static DataTable TeacherRenke_GetList(){ return TeacherRenke_GetList(ICurrent.User_ID,-1); }
		public static DataTable ClassRenke_GetList(int Class_ID,int STerm_ID){return eduRenke.ClassRenke_GetList(Class_ID,STerm_ID); }
		public static DataTable BanZhuRen_GetList(){return eduRenke.BanZhuRen_GetList(); }
		public static SqlDataReader Course_GetSingle(int Course_ID){return eduCourse.Course_GetSingle(Course_ID); }
		/// <summary>
		/// Returns the CourseName of the first row, or an empty string when Course_ID matches no
		/// course.
		/// </summary>
		public static string CourseName_Get(int Course_ID){
			string strValue="";
			SqlDataReader dr = eduCourse.Course_GetSingle(Course_ID);
			if(dr.Read()){
				strValue = dr["CourseName"].ToString();
			}
			dr.Close();
			return strValue;
		}
		public static int CurSTermID_Get(int GradeOrClassID){return eduTerm.CurSTermID_Get(GradeOrClassID); }
		public static DataTable PreSTerm_GetList(int GradeOrClassID){return eduTerm.PreSTerm_GetList(GradeOrClassID); }
		public static DataTable PreSGrade_GetList(int GradeOrClassID){return eduTerm.PreSGrade_GetList(GradeOrClassID); }
		/// <summary>
		/// Returns an open reader for the current unit's term; as with the other reader results,
		/// the caller must read and close it.
		/// </summary>
		public static SqlDataReader CurTerm_Get(){return eduTerm.CurTerm_Get(ICurrent.Unit_ID);}
		public static SqlDataReader CurTerm_Get(int Unit_ID){return eduTerm.CurTerm_Get(Unit_ID); }
	}
}
