/*
 * Wraps the subject and course stored procedures in static methods. Each method builds an object
 * array with null first and then its arguments in procedure order, and passes it to the Database
 * helper. IndentCourse_GetList merges the subject and course lists into one ID/PID/Text table.
 * SubjectTree_Get tags the returned XML root with the names of the key and label fields.
 * Course_Add returns the new ID by reading it back out of its own parameter array after the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Database;
using System.Xml;
using BasePlate;

namespace EduPlate
{
	/// <summary>
	/// Course 的摘要说明
	/// </summary>
	public class eduCourse
	{
		public eduCourse()
		{
		}
		#region 科目
		public static DataTable Subject_GetList(string KeyWord, int Unit_ID)//获得科目列表
		{
			object[] myparam={null,KeyWord,Unit_ID};
			return Database.ExeProcDataTable("p_edu_eduCourse_SubjectGetList",myparam);
		}
		/// <summary>
		/// Passes an empty keyword to the three-argument overload.
		/// </summary>
		public static DataTable Subject_GetList(int Unit_ID)//获得科目列表
		{
			return eduCourse.Subject_GetList("",Unit_ID);
		}
		/// <summary>
		/// Builds a two-level list in one table. Subject rows get ID = -Subject_ID and PID 0;
		/// course rows get their Course_ID and PID = -Subject_ID. Negating the subject IDs keeps
		/// them apart from course IDs in the same column. Example: subject 5 with course 12 gives
		/// (-5, 0, name) and (12, -5, "--name[term]").
		/// </summary>
		public static DataTable IndentCourse_GetList(int Unit_ID)//获得缩进式科目列表
		{
			#region 表格构建
			DataTable dt=new DataTable();
			dt.Columns.Add("ID",typeof(int));
			dt.Columns.Add("PID",typeof(int));
			dt.Columns.Add("Text",typeof(string));

			DataTable dtSubject=eduCourse.Subject_GetList(Unit_ID);
			for(int i=0;i<dtSubject.Rows.Count;i++)
			{
				int SubjectID=int.Parse(dtSubject.Rows[i]["Subject_ID"].ToString());
				object[] data={-SubjectID,0,dtSubject.Rows[i]["SubjectName"]};
				dt.Rows.Add(data);
				// Each course row points back to the negated row ID used for the subject itself.
				DataTable dtCourse=eduCourse.Course_GetList(SubjectID,"",Unit_ID);
				for(int j=0;j<dtCourse.Rows.Count;j++)
				{
					string CourseName="--"+dtCourse.Rows[j]["CourseName"].ToString();
					// If the course table has no MinTermName column, the DataRow indexer throws.
					// The label then falls back to the parity of STerm_ID: 3 gives 上学期 and 4 gives
					// 下学期.
					try
					{
						CourseName+="["+dtCourse.Rows[j]["MinTermName"].ToString()+"]";
					}
					catch
					{
						CourseName+="["+(int.Parse(dtCourse.Rows[j]["STerm_ID"].ToString())%2==1?"上学期":"下学期")+"]";
					}

					object[] data2={dtCourse.Rows[j]["Course_ID"],-SubjectID,CourseName};
					dt.Rows.Add(data2);
				}
			}
			#endregion
			return dt;
		}
		public static XmlDocument SubjectTree_Get(int Unit_ID)//获取树形科目列表
		{
			object[] myparam={null,Unit_ID};
			XmlDocument xd=Database.ExeProcXmlDocument("p_edu_eduCourse_SubjectTreeGet",myparam);
			// Adds ID and NAME attributes to the /Goodo root, naming the fields that hold each
			// node's key and label. The root element must exist, or xn is null.
			XmlNode xn=xd.SelectSingleNode("/Goodo");
			XmlAttribute xa;
			xa=xd.CreateAttribute("ID");
			xa.Value="Subject_ID";
			xn.Attributes.Append(xa);
			xa=xd.CreateAttribute("NAME");
			xa.Value="SubjectName";
			xn.Attributes.Append(xa);
			return xd;
		}
		public static void Subject_Delete(int Subject_ID)//删除科目
		{
			object[] myparam={null,Subject_ID};
			Database.ExeProcNonQuery("p_edu_eduCourse_SubjectDelete",myparam);
		}

		public static DataTable SubjectID_GetList()//获得科目ID
		{
			object[] myparam={null};
			return Database.ExeProcDataTable("p_edu_eduCourse_SubjectIDGetList",myparam);
		}
		/// <summary>
		/// The caller supplies Subject_ID; it is not generated here.
		/// </summary>
		public static void Subject_Add(int Subject_ID,string SubjectName,bool IsMain,
			decimal QZ,int Unit_ID)//添加科目
		{
			object[] myparam={null,Subject_ID,SubjectName,IsMain,QZ,Unit_ID};
			Database.ExeProcNonQuery("p_edu_eduCourse_SubjectAdd",myparam);
		}
		public static SqlDataReader Subject_GetSingle(int Subject_ID)
		{
			object[] myparam={null,Subject_ID};
			return Database.ExeProcDataReader("p_edu_eduCourse_SubjectGetSingle",myparam);
		}
		public static void Subject_Save(int Subject_ID,string SubjectName,bool IsMain,decimal QZ)//保存科目
		{
			object[] myparam={null,Subject_ID,SubjectName,IsMain,QZ};
			Database.ExeProcNonQuery("p_edu_eduCourse_SubjectSave",myparam);
		}
		#endregion
		#region 课程
		public static DataTable Course_GetList(int Subject_ID, string KeyWord, int Unit_ID)//获得课程列表
		{
			object[] myparam={null,Subject_ID,KeyWord,Unit_ID};
			return Database.ExeProcDataTable("p_edu_eduCourse_CourseGetList",myparam);
		}
		/// <summary>
		/// Lists by term and unit through a separate procedure from the subject/keyword overload.
		/// </summary>
		public static DataTable Course_GetList(int STerm_ID, int Unit_ID)//获得课程列表
		{
			object[] myparam={null,STerm_ID,Unit_ID};
			return Database.ExeProcDataTable("p_edu_eduCourse_CourseGetList2",myparam);
		}
		public static void Course_Delete(int Course_ID)//删除课程
		{
			object[] myparam={null,Course_ID};
			Database.ExeProcNonQuery("p_edu_eduCourse_CourseDelete",myparam);
		}
		public static SqlDataReader Course_GetSingle(int Course_ID)
		{
			object[] myparam={null,Course_ID};
			return Database.ExeProcDataReader("p_edu_eduCourse_CourseGetSingle",myparam);
		}
		/// <summary>
		/// 添加课程
		/// </summary>
		/// <param name="CourseName">课程名字</param>
		/// <param name="Subject_ID">科目ID</param>
		/// <param name="STerm_ID">学期ID，学期、上下学期、年</param>
		/// <param name="Unit_ID">所属单位ID</param>
		/// <returns>课程ID</returns>
		public static int Course_Add(string CourseName, int Subject_ID, int STerm_ID,
			int Unit_ID)
		{
			// The new ID is read from slot 1 of the same array after the call, where Course_ID's 0
			// was placed. The (int) cast needs that slot to hold an int.
			int Course_ID=0;
			object[] myparam={null,Course_ID,CourseName,Subject_ID,STerm_ID,Unit_ID};
			Database.ExeProcNonQuery("p_edu_eduCourse_CourseAdd",myparam);
			return (int)myparam[1];
		}
		/// <summary>
		/// 保存课程
		/// </summary>
		/// <param name="CourseName">课程名字</param>
		/// <param name="Subject_ID">科目ID</param>
		/// <param name="STerm_ID">学期ID，学期、上下学期、年</param>
		public static void Course_Save(int Course_ID,string CourseName, 
			int Subject_ID, int STerm_ID)
		{
			object[] myparam={null,Course_ID,CourseName,Subject_ID,STerm_ID};
			Database.ExeProcNonQuery("p_edu_eduCourse_CourseSave",myparam);
		}

		public static int CourseID_Get(int Subject_ID, int STerm_ID, int Unit_ID)
		{
			object[] myparam={null,Subject_ID,STerm_ID,Unit_ID};
			object value=Database.ExeProcScalar("p_edu_eduCourse_CourseIDGet",myparam);
			// A null scalar, meaning no matching course, is returned as -1.
			if(value!=null)
				return Convert.ToInt32(value);
			else
				return -1;
		}
		#endregion

	}
}
