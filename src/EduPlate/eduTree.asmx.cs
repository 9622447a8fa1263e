/*
 * A web service that returns organization and subject trees as XML for the session user's unit,
 * plus two update operations. The tree methods pass ICurrent.Unit_ID straight to eduOrganization
 * or eduCourse; EnableSession lets that session-based value be read. ECCSet and StudentNoGenerate
 * first check module access and return false or an empty string when it is denied. They then read
 * an XML document from the raw request body rather than from method parameters.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Web.Configuration;
using System.Web.Security;
using System.Xml;

using BasePlate;

namespace EduPlate.EduPlate
{
	/// <summary>
	/// eduTree 的摘要说明
	/// </summary>
	[WebService(Namespace = "http://tempuri.org/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[ToolboxItem(false)]
	public class eduTree : System.Web.Services.WebService
	{
		[WebMethod(EnableSession = true)]
		public string HelloWorld()
		{
			// Constant reply with no lookup.
			return "Hello World";
		}
		/// <summary>
		/// 取得组织树
		/// </summary>
		[WebMethod(EnableSession = true)]
		public XmlDocument OrgNormalTreeGet()
		{
			return eduOrganization.NormalOrgTree_Get(BasePlate.ICurrent.Unit_ID);
		}

        [WebMethod(EnableSession = true)]
        public XmlDocument OrgGradeTreeGet()
        {
            return eduOrganization.GradeOrgTree_Get(BasePlate.ICurrent.Unit_ID);
        }

        [WebMethod(EnableSession = true)]
        public XmlDocument OrgAllGradeTreeGet()
        {
            return eduOrganization.AllGradeOrgTree_Get(BasePlate.ICurrent.Unit_ID);
        }

        [WebMethod(EnableSession = true)]
        public XmlDocument OrgDeptTreeGet()
        {
            return eduOrganization.DeptOrgTree_Get(BasePlate.ICurrent.Unit_ID);
        }

        [WebMethod(EnableSession = true)]
        public XmlDocument OrgAllDeptTreeGet()
        {
            return eduOrganization.AllDeptOrgTree_Get(BasePlate.ICurrent.Unit_ID);
        }

        [WebMethod(EnableSession = true)]
        public XmlDocument OrgClassTreeGet()
        {
            return eduOrganization.ClassOrgTree_Get(BasePlate.ICurrent.Unit_ID);
        }

        [WebMethod(EnableSession = true)]
        public XmlDocument OrgAllClassTreeGet()
        {
            return eduOrganization.AllClassOrgTree_Get(BasePlate.ICurrent.Unit_ID);
        }

        [WebMethod(EnableSession = true)]
        public XmlDocument SubjectTreeGet()
        {
            return eduCourse.SubjectTree_Get(BasePlate.ICurrent.Unit_ID);
        }

        [WebMethod(EnableSession = true)]
        public bool ECCSet()
        {
            if (!ICheck.CheckModule(231, false))
            {
                return false;
            }

            XmlDocument xmld = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the posted XML are
            // not fetched.
            xmld.XmlResolver = null;
            // Reads the whole raw request body, so the caller must post the XML document directly.
            xmld.Load(Context.Request.InputStream);           

            return eduExam.ECC_Set2(xmld);            
        }

        [WebMethod(EnableSession = true)]
        public string StudentNoGenerate()
        {
            if (!ICheck.CheckModule(214, false))
            {
                return "";
            }
        
            XmlDocument xmld = new XmlDocument();
            xmld.XmlResolver = null;
            xmld.Load(Context.Request.InputStream);


            // Takes every Record element at any depth. The grade and class ids come from the first
            // Record only and apply to all records.
            XmlNodeList xnl = xmld.SelectNodes("//Record");

            int iGrade_ID = int.Parse(xnl[0].Attributes["Grade_ID"].Value);
            int iClass_ID = int.Parse(xnl[0].Attributes["Class_ID"].Value);

            string szMsg = "";
            // The first pass changes nothing. For each NewNo, if a student of the grade and unit
            // already holds it in a different class, that record's name and current number are
            // added to the message.
            for (int i = 0; i < xnl.Count; i++)
            {
                System.Data.SqlClient.SqlDataReader sdr = IEdu.StudentInfo_Get(iGrade_ID, xnl[i].Attributes["NewNo"].Value, ICurrent.Unit_ID);
                if (sdr.Read())
                {
                    //检测学生是否在修改班级，班号是否已存在
                    if (sdr["Class_ID"].ToString() != xnl[i].Attributes["Class_ID"].Value)
                    {
                        szMsg += "," + xnl[i].Attributes["StudentName"].Value +
                                    "(" + xnl[i].Attributes["StudentNo"].Value + ")";
                    }
                }
                sdr.Close();
            }


            if (szMsg.Length > 0)
            {
                // Drops the leading comma, so ",Ann(12),Bob(15)" becomes "Ann(12),Bob(15)". Any
                // conflict returns here before any number is changed.
                return szMsg.Substring(1);
            }



            // Only students found in this class's list get their number changed; other Student_IDs
            // in the posted XML are skipped.
            System.Data.DataTable dtStudent = IEdu.Student_GetList(iClass_ID);
            for (int i = 0; i < xnl.Count; i++)
            {
                int iStudent_ID = int.Parse(xnl[i].Attributes["Student_ID"].Value);
                string szStudentNo = xnl[i].Attributes["NewNo"].Value;
                if (dtStudent.Select("Student_ID=" + iStudent_ID.ToString()).Length > 0)
                    eduUsers.StudentNo_Modify(iStudent_ID, szStudentNo);
            }

            OperateLog.OperateLog_Add(false, 4, "调整了班级" + IEdu.ClassName_Get(iClass_ID) + "的学生学号");

            // An empty string means the numbers were applied.
            return "";
        }
	}
}
