/*
 * Imports student enrolment records into the grade given by ID, using the Import1 control and
 * templates for the uploaded sheet. On first load it sets the title from the grade's organization
 * name. It also loads input.config from the application root, gives each InMarkN column the
 * grade's subject name, and hands that config to Import1. Submit registers any mapped InMark
 * columns as mark columns, then walks every Record in order. For each record it finds or creates
 * the class, matches an existing student by name and birthday or adds a new one, then fills base
 * info, parents and entrance marks only where none exist yet. Records that end with no student ID
 * are listed in lbMessage.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Data.SqlClient;

namespace EduPlate.EduPlate
{
	/// <summary>
	/// XJStudentInput 的摘要说明。
	/// </summary>
	public class XJStudentInput : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form2;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.HtmlControls.HtmlTable tablesubmit;
		protected System.Web.UI.HtmlControls.HtmlTableRow trWait;
		protected System.Web.UI.WebControls.LinkButton lbnSubmit;
		protected System.Web.UI.WebControls.LinkButton lbnCancel;
		protected Welsara.Tools.Import Import1;
		protected System.Web.UI.WebControls.Label lbMessage;

		#region 页面参数
		/// <summary>
		/// Stays -1 unless the query string has ID.
		/// </summary>
		private int Grade_ID = -1;
		private int MID = -1;
		#endregion

		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"].ToString());
			}
			// The module check runs on every request, postbacks included.
			BasePlate.ICheck.CheckModule(MID,true);
			if(Request.QueryString["ID"] != null)
			{
				Grade_ID = int.Parse(Request.QueryString["ID"].ToString());
			}
			if(!IsPostBack)
			{
				//取得标题
				SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
				if(dr.Read())
				{
					lbTitle.Text = "学生学籍信息导入--" + dr["OrganizationName"].ToString();
				}
				dr.Close();

				lbMessage.Text = "";

				//初始化导入设置
				XmlDocument configDoc = new XmlDocument();
				configDoc.Load(Request.PhysicalApplicationPath + "input.config");
				DataTable dtInSubject = eduXJ.XJInSubject_GetList(Grade_ID);
				for(int i=0;i<dtInSubject.Rows.Count;i++)
				{
					int col_id = int.Parse(dtInSubject.Rows[i]["Col_ID"].ToString());
					// Col_ID 3 selects the SelectCol whose ColumnName is InMark3; subjects with no
					// such node in the config are skipped.
					XmlNode node = configDoc.DocumentElement.SelectSingleNode("//SelectCol[@ColumnName='InMark" + col_id.ToString() + "']");
					if(node != null)
					{
						node.Attributes["Text"].Value = dtInSubject.Rows[i]["ColName"].ToString();
					}
				}
				Import1.xdConfig = configDoc;
				Import1.ShowAllCol = 0;
			}

			// The template paths are set on every request, not just the first load.
			Import1.ExcelTemplatePath = BasePlate.ITool.PathApplicationFull_ + "EduPlate/StudentXJ.xls";
			Import1.XmlTemplatePath = BasePlate.ITool.PathApplicationFull_ + "EduPlate/StudentXJ.xml";	
		}
		#endregion

		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			int Unit_ID = BasePlate.ICurrent.Unit_ID;
			string lastClassName = "";
			int Class_ID = 0;			//学生所在的班级
			int ClassNO = 1;			//学生所在班级的序号
			DataTable dtClass = eduOrganization.ClassNo_GetList(Grade_ID);
			if(dtClass.Rows.Count>0)
			{
				// ClassNO numbers any classes this import creates, starting from the first row's
				// Value or 1; it is padded to two digits, so 3 becomes "03" and 12 stays "12".
				ClassNO = int.Parse(dtClass.Rows[0]["Value"].ToString());
			}
			XmlDocument doc = Import1.XDImport;
			bool hasInMark = false;

			//添加中考科目
			XmlNodeList nodeSubList = doc.SelectNodes("//ColHead[@OriginText!='']");
			for(int i=0;i<nodeSubList.Count;i++)
			{
				string colValue = nodeSubList[i].Attributes["Value"].Value;
				// "InMark7" has length 7 and the prefix, so subject column 7 is registered; a
				// plain "InMark" has length 6 and is excluded.
				if(colValue.Length>6 && colValue.Substring(0,6)=="InMark")
				{
					eduXJ.MarkCol_Add(Grade_ID,0,int.Parse(colValue.Substring(6).Trim()),nodeSubList[i].Attributes["OriginText"].Value);
					hasInMark = true;
				}
			}

			//取得班级信息
			dtClass = eduOrganization.ClassOrg_GetList(Grade_ID,Unit_ID);
			// Records with an empty class name are put into this class.
			int vClass_ID = eduOrganization.VClassID_Get(Grade_ID,Unit_ID);		//戴帽班ID

			XmlNodeList nodeList = doc.SelectNodes("//Record");
			string noIn = "";
			for(int i=0;i<nodeList.Count;i++)
			{
				string ClassName = nodeList[i].Attributes["ClassName"].Value;
				//班名处理
				if(ClassName.Length>0)
				{
					// A name such as "3" becomes "3班", and the node is rewritten so the stored
					// value matches.
					if(ClassName.IndexOf("班")<0)
					{
						ClassName = ClassName + "班";
						nodeList[i].Attributes["ClassName"].Value = ClassName;
					}
				}
				else
				{
					ClassName = "V班";
					Class_ID = vClass_ID;
				}

				#region 添加班级
				// The class is looked up only when the name differs from the previous record's, so
				// consecutive records of one class reuse Class_ID. A class seen again later is
				// found by a repeat lookup because dtClass is reloaded after every class is added.
				if(ClassName != lastClassName)
				{
					lastClassName = ClassName;
					if(ClassName != "V班")
					{
						bool hasClass = false;
						for(int j=0;j<dtClass.Rows.Count;j++)
						{
							// The comparison is trimmed and case-insensitive.
							if(dtClass.Rows[j]["OrganizationName"].ToString().Trim().ToLower()==ClassName.Trim().ToLower())
							{
								Class_ID = int.Parse(dtClass.Rows[j]["Organization_ID"].ToString());
								hasClass = true;
								break;
							}
						}
						if(!hasClass)
						{
							// Creates the organization, then the class record with the padded
							// number, advances ClassNO, and reloads dtClass so later records find
							// the new class.
							Class_ID = BasePlate.Organization.Organization_Add(Grade_ID,12,ClassName,Unit_ID,0);
							eduOrganization.ClassOrg_Add(Class_ID,Grade_ID,ClassName,ClassNO.ToString().PadLeft(2,'0'),Unit_ID);
							ClassNO ++;
							dtClass = eduOrganization.ClassOrg_GetList(Grade_ID,Unit_ID);
							BasePlate.OperateLog.OperateLog_Add(false,3,"添加了班级\"" + ClassName + "(ID:" + Class_ID.ToString() + ")\"");
						}
					}
				}
				#endregion

				#region 准备数据
				string studentNo = nodeList[i].Attributes["StudentNo"].Value;
				string studentName = nodeList[i].Attributes["StudentName"].Value;
				string tybh = nodeList[i].Attributes["TYBH"].Value;
				int Sex = 1;
				// Any Sex value other than 女 gives 1.
				if(nodeList[i].Attributes["Sex"].Value == "女") Sex = 2;
				int IsJieDu = 0;
				// Values other than these two leave IsJieDu at 0.
				if(nodeList[i].Attributes["IsJieDu"].Value == "本市借读") IsJieDu = 1;
				if(nodeList[i].Attributes["IsJieDu"].Value == "外省借读") IsJieDu = 2;
				string XJNo = nodeList[i].Attributes["XJNo"].Value;
				string EnrolNo = nodeList[i].Attributes["EnrolNo"].Value;
				string FromSchool = nodeList[i].Attributes["FromSchool"].Value;
				string InMark1 = nodeList[i].Attributes["InMark1"].Value;
				string InMark2 = nodeList[i].Attributes["InMark2"].Value;
				string InMark3 = nodeList[i].Attributes["InMark3"].Value;
				string InMark4 = nodeList[i].Attributes["InMark4"].Value;
				string InMark5 = nodeList[i].Attributes["InMark5"].Value;
				string InMark6 = nodeList[i].Attributes["InMark6"].Value;
				string InMark7 = nodeList[i].Attributes["InMark7"].Value;
				string InMark8 = nodeList[i].Attributes["InMark8"].Value;
				string InMark9 = nodeList[i].Attributes["InMark9"].Value;
				string InMark10 = nodeList[i].Attributes["InMark10"].Value;
				// An empty InMark or InMC gives 0; a non-numeric value throws and stops the loop,
				// leaving earlier records already saved.
				decimal InMark = nodeList[i].Attributes["InMark"].Value.Length>0 ? decimal.Parse(nodeList[i].Attributes["InMark"].Value) : 0;
				int InMC = nodeList[i].Attributes["InMC"].Value.Length>0 ? int.Parse(nodeList[i].Attributes["InMC"].Value) : 0;
				string AddMark = nodeList[i].Attributes["AddMark"].Value;
				int ZZMM_ID = eduXJ.ZZMMID_Get(nodeList[i].Attributes["ZZMMName"].Value);
				// Names that the lookup does not resolve to a positive ID fall back to a fixed
				// default ID; the same applies to nationality and household type below.
				if(ZZMM_ID<=0) ZZMM_ID = 3;
				int NC_ID = eduXJ.NationID_Get(nodeList[i].Attributes["NationName"].Value);
				if(NC_ID<=0) NC_ID = 1;
				string IDNum = nodeList[i].Attributes["IDNum"].Value;
				// The birthday is normalised to yyyy-MM-dd so it can be compared as a string with
				// the stored Birthday below; unparseable text throws.
				string CSRQ = nodeList[i].Attributes["Birthday"].Value.Length>0 ? DateTime.Parse(nodeList[i].Attributes["Birthday"].Value).ToString("yyyy-MM-dd") : "";
				string JGAddress = nodeList[i].Attributes["JG"].Value;
				string HJAddress = nodeList[i].Attributes["HJAddress"].Value;
				string HJJD = nodeList[i].Attributes["HJJD"].Value;
				int HKType_ID = eduXJ.HKTypeID_Get(nodeList[i].Attributes["HKTypeName"].Value);
				if(HKType_ID<=0) HKType_ID = 1;
				string JTAddress = nodeList[i].Attributes["Address"].Value;
				string JTZIP = nodeList[i].Attributes["PostCode"].Value;
				string Tel = nodeList[i].Attributes["Tel"].Value;
				string Tel2 = nodeList[i].Attributes["Tel2"].Value;
				string Tel3 = nodeList[i].Attributes["Tel3"].Value;
				string FatherName = nodeList[i].Attributes["FatherName"].Value;
				string FatherUnit = nodeList[i].Attributes["FatherUnit"].Value;
				string FatherTel = nodeList[i].Attributes["FatherTel"].Value;
				// The attribute names for the mother's fields must match the import template
				// exactly as written.
				string MotherName = nodeList[i].Attributes["MatherName"].Value;
				string MotherUnit = nodeList[i].Attributes["MatherUnit"].Value;
				string MotherTel = nodeList[i].Attributes["MatherTel"].Value;
				string Remark = nodeList[i].Attributes["Remark"].Value;
				#endregion

				#region 在册注册
				int Stu_ID = -1;		//学生ID
				DataTable dtStudent = eduUsers.StudentInfo_Confirm4(Grade_ID,studentName,CSRQ);
				// A match needs the first returned row's Birthday string to equal CSRQ exactly. On
				// a match, the stored student number, IsJieDu and Sex replace the imported values.
				if(dtStudent.Rows.Count>0 && dtStudent.Rows[0]["Birthday"].ToString() == CSRQ)
				{
					//匹配原有的学生
					Stu_ID = int.Parse(dtStudent.Rows[0]["Student_ID"].ToString());
					studentNo = dtStudent.Rows[0]["StudentNo"].ToString();
					IsJieDu = int.Parse(dtStudent.Rows[0]["IsJieDu"].ToString());
					if(dtStudent.Rows[0]["Sex"].ToString().Length>0)
					{
						Sex = int.Parse(dtStudent.Rows[0]["Sex"].ToString());
					}
				}
				else
				{
					//注册学生
					if(vClass_ID == Class_ID)
					{
						//戴帽班级
						studentNo = "";
						Stu_ID = eduUsers.Student_Add(studentNo,studentName,tybh,Sex,CSRQ,IsJieDu,Class_ID,-1,Unit_ID);
						if(Stu_ID>0)
						{
							BasePlate.OperateLog.OperateLog_Add(false,3,"添加了新生\"" + studentName + "\"");
						}
					}
					else if(studentNo.Length>0)
					{
						//普通班级（优先按照学号匹配）
						Stu_ID = eduUsers.Student_Add(studentNo,studentName,tybh,Sex,CSRQ,IsJieDu,Class_ID,-1,Unit_ID);
						if(Stu_ID>0)
						{
							// Only students added to a normal class also get a class-entry record.
							eduUsers.Student_InClass(Stu_ID,studentNo,Class_ID,(int)eduUsers.cInClassType.Init,"");
							BasePlate.OperateLog.OperateLog_Add(false,3,"添加了学生\"" + studentName + "(编号:" + studentNo + ")\"");
						}
					}
				}
				#endregion

				if(Stu_ID>0)
				{
					//添加学生学籍
					SqlDataReader dr = eduXJ.XJStudent_GetSingle(Stu_ID);
					if(dr.Read())
					{
						// Base info is saved only when the student has no detail row yet, so
						// existing details are never overwritten by an import.
						if(dr["StuDetail_ID"].ToString() == "")
						{
							eduXJ.StudentBaseInfo_Save(Stu_ID,studentNo, XJNo, JGAddress, IDNum, JTAddress, JTZIP, "", HJAddress, "", HJJD, Tel, Tel2, Tel3, "", "", "", "", "", "", "", "", "", "", "", Remark, 0, IsJieDu, 0, Sex, 2, 0, NC_ID, ZZMM_ID, HKType_ID, "", 0, BasePlate.ICurrent.User_ID, BasePlate.ICurrent.UserName);
						}
					}
					dr.Close();

					//添加家庭成员
					DataTable dtFamilyMember = eduXJ.FamilyMember_GetList(Stu_ID);
					// Parents are skipped when a family member of the same name already exists;
					// single quotes are doubled so the name is valid inside the Select filter.
					if(FatherName != "" && dtFamilyMember.Select("FMName='" + FatherName.Replace("'","''") + "'").Length<=0)
					{
						eduXJ.FamilyMember_Add(Stu_ID,"父亲",FatherName,1970,13,FatherUnit,"","","","",FatherTel,"","",0,BasePlate.ICurrent.User_ID,BasePlate.ICurrent.UserName);
					}
					if(MotherName != "" && dtFamilyMember.Select("FMName='" + MotherName.Replace("'","''") + "'").Length<=0)
					{
						eduXJ.FamilyMember_Add(Stu_ID,"母亲",MotherName,1970,13,MotherUnit,"","","","",MotherTel,"","",0,BasePlate.ICurrent.User_ID,BasePlate.ICurrent.UserName);
					}

					//添加中考成绩
					if(hasInMark)
					{
						XmlDocument docInInfo = eduXJ.SingleStudent_InInfoGet(Stu_ID);
						// Entrance marks are added only when the student has no existing entrance
						// record.
						if(docInInfo.DocumentElement.ChildNodes.Count<=0)
						{
							//没有原始成绩记录
							eduXJ.StuInInfo_Add(Stu_ID,EnrolNo,FromSchool,InMark,InMC,AddMark,InMark1,InMark2,InMark3,InMark4,InMark5,InMark6,InMark7,InMark8,InMark9,InMark10,0,BasePlate.ICurrent.User_ID,BasePlate.ICurrent.UserName);
						}
					}

					// Logged for every matched or added student, even when every step above was
					// skipped.
					BasePlate.OperateLog.OperateLog_Add(false,4,"修改了学生\"" + studentName + "(编号:" + studentNo + ")\"的学籍信息");
				}
				else
				{
					//无法导入的记录
					noIn = noIn + "<br/>姓名：" + HttpUtility.HtmlEncode(studentName) + ",出生日期：" + HttpUtility.HtmlEncode(CSRQ) + ",学号：" + HttpUtility.HtmlEncode(studentNo);
				}
			}

			if(noIn.Length>0)
			{
				lbMessage.Text = "以下学生信息无法导入：" + noIn;
			}
			// The alert is shown even when some records could not be imported.
			Response.Write("<script>alert('学籍信息已保存！');</script>");
			Import1.ReInitImport();
		}
		#region 取消
		protected void lbnCancel_Click(object sender, System.EventArgs e)
		{
			// Reloads the same URL, discarding the postback state and the pending import.
			Response.Redirect(Request.RawUrl);
		}
		#endregion
	}
}
