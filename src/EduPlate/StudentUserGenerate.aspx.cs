/*
 * Creates or resets login accounts in bulk for the students of one grade or class, and optionally
 * for their parents. Each login ID is a unit prefix plus a character slice of the student's
 * number. On first load the page fills the grade list, then the class list for the chosen grade,
 * then calls InitInfo to preview the resulting IDs. The order matters because each step reads the
 * selection the step before it set. ViewState["RXNF"] carries the grade value from InitInfo into
 * the click handlers across postbacks, and both handlers use the same begin/end slice rule as the
 * preview.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BasePlate;

namespace EduPlate.EduPlate
{
	/// <summary>
	/// StudentUserGenerate 的摘要说明。
	/// </summary>
	public class StudentUserGenerate : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlGrade;
		protected System.Web.UI.WebControls.DropDownList ddlClass;
		protected System.Web.UI.WebControls.TextBox tbMM;
		protected System.Web.UI.WebControls.TextBox tbStudentUnitID;
		protected System.Web.UI.WebControls.TextBox tbParentUnitID;
		protected System.Web.UI.WebControls.DropDownList ddlNo;
		protected System.Web.UI.WebControls.CheckBox cbResetStudent;
		protected System.Web.UI.WebControls.CheckBox cbResetParent;
		protected System.Web.UI.WebControls.LinkButton lbnStudent;
		protected System.Web.UI.WebControls.LinkButton lbnParent;
		protected System.Web.UI.WebControls.TextBox tbBegin;
		protected System.Web.UI.WebControls.TextBox tbEnd;
		protected System.Web.UI.WebControls.Label lbExample;
		protected System.Web.UI.WebControls.Label lbExampleP;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbStudentNo;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbTYBH;
		protected System.Web.UI.HtmlControls.HtmlTableRow trParent;
		protected System.Web.UI.WebControls.LinkButton lbnNoLogin;
		/// <summary>
		/// Module ID taken from the query string, -1 when absent; it is passed to the permission
		/// checks and to the no-login redirect.
		/// </summary>
		public int MID = -1;
		/// <summary>
		/// Lengths of the sample numbers found by InitInfo. Page instances are rebuilt per request,
		/// so these are 0 until InitInfo runs in that request, and they are only read right after
		/// it sets them.
		/// </summary>
		private int NoLength = 0;
		private int TYBHLength = 0;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MID"] != null){
				MID = int.Parse(Request.QueryString["MID"]);
			}

			// The module and right checks run on every request, postbacks included, so the
			// buttons' enabled state is recomputed each time; InitDDLClass may later override it.
			ICheck.CheckModule(MID,true);
			lbnStudent.Enabled = ICheck.CheckRight(MID,2,true);
			lbnParent.Enabled = ICheck.CheckRight(MID,2,true);

			if(!IsPostBack)
			{
				// Seeded with an empty string so the handlers' ViewState["RXNF"].ToString() still
				// works when InitInfo finds no grade info or no classes.
				this.ViewState["RXNF"] = "";
				InitDDLGrade();
				bool blnAddParent = false;
				// A missing or non-boolean AddParent setting makes bool.Parse throw; the catch
				// falls back to false and keeps the parent row hidden.
				try{blnAddParent = bool.Parse(DefaultConfig.GetSetting("UserAdd","AddParent"));}catch{blnAddParent=false;}
				if(blnAddParent){
					trParent.Visible = true;
				}
				// tbMM holds the password given to every created or reset account; it is prefilled
				// only on first load.
				tbMM.Text = "666666";
				// Prefixes for the generated login IDs. The parent prefix adds a P, so parent and
				// student IDs built from the same number differ.
				tbStudentUnitID.Text = ICurrent.UnitID + "_";
				tbParentUnitID.Text = ICurrent.UnitID + "_P";
				// InitDDLClass needs the grade that InitDDLGrade just selected, and InitInfo needs
				// the class list that InitDDLClass builds.
				InitDDLClass();
				InitInfo();
			}
		}

		private void InitDDLGrade()
		{
			ddlGrade.DataSource = IEdu.Grade_GetList(ICurrent.Unit_ID);
			ddlGrade.DataValueField = "Organization_ID";
			ddlGrade.DataTextField = "OrganizationName";
			ddlGrade.DataBind();
			if(ddlGrade.Items.Count>0){
				// Selects the last grade in the list; nothing is selected when the unit has no
				// grades.
				ddlGrade.SelectedIndex = ddlGrade.Items.Count-1;
			}
		}

		private void InitDDLClass()
		{
			int Grade_ID = -1;
			if(ddlGrade.Items.Count > 0){
				Grade_ID = int.Parse(ddlGrade.SelectedValue);
				ddlClass.DataSource = IEdu.Class_GetList(Grade_ID,ICurrent.Unit_ID);
				ddlClass.DataValueField = "Organization_ID";
				ddlClass.DataTextField = "OrganizationName";
				ddlClass.DataBind();
				if(ddlClass.Items.Count > 0){
					// The all-classes entry (value 0) is inserted only when real classes exist. A
					// non-empty list therefore has it at index 0 and the first real class at index
					// 1, which InitInfo and the click handlers rely on.
					ListItem li = new ListItem("所有班级","0");
					ddlClass.Items.Insert(0,li);
				}
				// With both grades and classes present, the buttons follow the right check again;
				// with no classes they are disabled. When there are no grades this whole block is
				// skipped and the Page_Load settings stand.
				if(ddlGrade.Items.Count>0 && ddlClass.Items.Count>0){
					lbnParent.Enabled = ICheck.CheckRight(MID,2,false);
					lbnStudent.Enabled = ICheck.CheckRight(MID,2,false);
					lbnNoLogin.Enabled = true;
				}else{
					lbnParent.Enabled = false;
					lbnStudent.Enabled = false;
					lbnNoLogin.Enabled = false;
				}
			}
		}

		private void InitInfo()
		{
			int Grade_ID = -1;
			if(ddlGrade.Items.Count > 0){
				Grade_ID = int.Parse(ddlGrade.SelectedValue);
				// More than one item means the all-classes entry plus at least one real class.
				if(ddlClass.Items.Count > 1){
					string strStudentNo = "";
					string strTYBH = "";
					string strRXNF = "";
					// The grade's RXNF value is stored in ViewState so that later postbacks use
					// the same prefix for both the preview and the generated IDs.
					System.Data.SqlClient.SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
					if(dr.Read()){
						strRXNF = dr["RXNF"].ToString();
						this.ViewState["RXNF"] = strRXNF;
					}
					dr.Close();

					// The sample comes from the first student of the first real class; with no
					// students, both sample numbers stay empty.
					DataTable dt = IEdu.Student_GetList2(int.Parse(ddlClass.Items[1].Value));
					if(dt.Rows.Count > 0){
						dr = IEdu.StudentInfo_Get(int.Parse(dt.Rows[0]["Student_ID"].ToString()));
						if(dr.Read()){
							strStudentNo = dr["StudentNo"].ToString();
							strTYBH = dr["TYBH"].ToString();
						}
						dr.Close();
					}
					// tbStudentNo and tbTYBH are hidden fields holding the two full sample
					// numbers. For example, RXNF 2015 and StudentNo 0312 give 20150312, with
					// NoLength 8.
					tbStudentNo.Value = strRXNF + strStudentNo;
					tbTYBH.Value = strTYBH;
					NoLength = tbStudentNo.Value.Length;
					TYBHLength = strTYBH.Length;
					//------------------------------//
					if(tbBegin.Text.Length <= 0){
						tbBegin.Text = "1";
					}
					if(tbEnd.Text.Length <= 0){
						tbEnd.Text = (ddlNo.SelectedValue == "StudentNo" ? NoLength : TYBHLength).ToString();
					}
					//-----------------------------//
					string strTmpNo = "";
					int begin = int.Parse(tbBegin.Text);
					int end = int.Parse(tbEnd.Text);
					// begin and end are 1-based inclusive positions. PadRight(end) lengthens short
					// values so Substring cannot run past the end, and TrimEnd drops the padding.
					// With 20150312, begin 5 and end 8 give 0312; with the 7-character 2015031 and
					// end 8, the padded slice trims back to 2015031.
					if(ddlNo.SelectedValue == "StudentNo")
						strTmpNo = tbStudentNo.Value.PadRight(end).Substring(begin-1,end-begin+1).TrimEnd();
					else
						strTmpNo = tbTYBH.Value.PadRight(end).Substring(begin-1,end-begin+1).TrimEnd();
					// The examples show the unit prefix plus the slice, built exactly as the
					// handlers will build them.
					lbExample.Text = tbStudentUnitID.Text + strTmpNo;
					lbExampleP.Text = tbParentUnitID.Text + strTmpNo;
				}
			}
		}

		protected void lbnStudent_Click(object sender, System.EventArgs e)
		{
			// An empty or whitespace-only password stops the run with a browser alert.
			if(tbMM.Text.Trim().Length <= 0){
				Response.Write("<script>alert('默认密码不能为空！请输入默认密码！');</script>");
				return;
			}
			
			int Grade_ID = -1;
			int Class_ID = -1;
			bool blnReset = cbResetStudent.Checked;

			if(ddlGrade.Items.Count > 0){
				Grade_ID = int.Parse(ddlGrade.SelectedValue);
				// A locked grade stops the run before any account is touched.
				if(eduOrganization.GradeOrgIsLocked_Get(Grade_ID)){
					Response.Write("<script>alert('对不起！选中的年级已被锁定！');</script>");
					return;
				}
				if(ddlClass.Items.Count > 0 ){
					Class_ID = int.Parse(ddlClass.SelectedValue);
					// begin and end are read from the text boxes again, so edits made since the
					// last preview apply here.
					int begin = int.Parse(tbBegin.Text.Trim());
					int end = int.Parse(tbEnd.Text.Trim());
					// Reloads the grade's classes. When a specific class is selected (value above
					// 0), every other row is removed; the all-classes value 0 keeps them all.
					DataTable dtClass = IEdu.Class_GetList(Grade_ID);
					if(dtClass.Rows.Count <= 0)
						return;
					if(Class_ID > 0){
						// Iterating backwards keeps the indexes of rows not yet visited valid
						// after RemoveAt.
						for(int r=dtClass.Rows.Count-1;r>=0;r--){
							if(dtClass.Rows[r]["Organization_ID"].ToString() != Class_ID.ToString()){
								dtClass.Rows.RemoveAt(r);
								dtClass.AcceptChanges();
							}
						}
					}
					for(int c=0;c<dtClass.Rows.Count;c++){
						int Organization_ID = int.Parse(dtClass.Rows[c]["Organization_ID"].ToString());
						DataTable dtStudent = eduUsers.Student_GetList(Organization_ID,"",ICurrent.Unit_ID);
						for(int s=0;s<dtStudent.Rows.Count;s++){
							int User_ID = -1;
							// An empty User_ID column means the student has no account and leaves
							// User_ID at -1.
							if(dtStudent.Rows[s]["User_ID"].ToString().Length>0)
								User_ID = int.Parse(dtStudent.Rows[s]["User_ID"].ToString());
							// Without the reset box, students who already have an account are
							// skipped, so only missing accounts are created.
							if(!blnReset && User_ID > 0 )
								continue;

							int Student_ID = int.Parse(dtStudent.Rows[s]["Student_ID"].ToString());
							string StudentNo = dtStudent.Rows[s]["StudentNo"].ToString();
							string StudentName = dtStudent.Rows[s]["StudentName"].ToString();
							string strStudentID = "";
							// Builds the login ID with the same slice rule as InitInfo. Student
							// numbers are prefixed with RXNF from ViewState; the TYBH branch uses
							// the number alone.
							if(ddlNo.SelectedValue == "StudentNo")
								strStudentID = tbStudentUnitID.Text + (this.ViewState["RXNF"].ToString() + dtStudent.Rows[s]["StudentNo"].ToString()).PadRight(end).Substring(begin-1,end-begin+1).TrimEnd();
							else
								strStudentID = tbStudentUnitID.Text + dtStudent.Rows[s]["TYBH"].ToString().PadRight(end).Substring(begin-1,end-begin+1).TrimEnd();

							// New accounts are added with user type 5. A positive ID means
							// success: the password is then set to the MD5 of tbMM, the account is
							// linked to the student record, and the action is logged. Otherwise
							// nothing further happens for that student.
							if(User_ID <= 0){
								int newUser_ID = Users.User_Add(strStudentID,StudentName,StudentNo,5,1,1,Organization_ID,ICurrent.Unit_ID);
								if(newUser_ID > 0){
									Users.User_ChangePassWord(newUser_ID,ITool.MD5(tbMM.Text));
									eduUsers.WebUser_SaveS(Student_ID,newUser_ID);
									OperateLog.OperateLog_Add(false,3,"添加了学生"+StudentName+"的用户信息(账号："+strStudentID+")");
								}
							}else if(blnReset){
								int tmpUser_ID = int.Parse(dtStudent.Rows[s]["User_ID"].ToString());
								Users.User_ModifyLoginID(tmpUser_ID,strStudentID);
								Users.User_ChangePassWord(tmpUser_ID,ITool.MD5(tbMM.Text));
								OperateLog.OperateLog_Add(false,4,"修改了学生用户\"" + StudentName + "\"的登录信息");
							}
						}
					}
					// Refreshes the preview once all selected classes are processed.
					InitInfo();
				}
			}

		}

		protected void lbnParent_Click(object sender, System.EventArgs e)
		{
			// Same password and grade-lock checks as the student handler, applied before any
			// parent account is touched.
			if(tbMM.Text.Trim().Length <= 0){
				Response.Write("<script>alert('默认密码不能为空！请输入默认密码！');</script>");
				return;
			}
			
			int Grade_ID = -1;
			int Class_ID = -1;
			bool blnReset = cbResetParent.Checked;

			if(ddlGrade.Items.Count > 0){
				Grade_ID = int.Parse(ddlGrade.SelectedValue);
				if(eduOrganization.GradeOrgIsLocked_Get(Grade_ID)){
					Response.Write("<script>alert('对不起！选中的年级已被锁定！');</script>");
					return;
				}
				if(ddlClass.Items.Count > 0 ){
					Class_ID = int.Parse(ddlClass.SelectedValue);
					int begin = int.Parse(tbBegin.Text.Trim());
					int end = int.Parse(tbEnd.Text.Trim());
					DataTable dtClass = IEdu.Class_GetList(Grade_ID);
					if(dtClass.Rows.Count <= 0)
						return;
					if(Class_ID > 0){
						for(int r=dtClass.Rows.Count-1;r>=0;r--){
							if(dtClass.Rows[r]["Organization_ID"].ToString() != Class_ID.ToString()){
								dtClass.Rows.RemoveAt(r);
								dtClass.AcceptChanges();
							}
						}
					}
					for(int c=0;c<dtClass.Rows.Count;c++){
						int Organization_ID = int.Parse(dtClass.Rows[c]["Organization_ID"].ToString());
						DataTable dtStudent = eduUsers.Student_GetList(Organization_ID,"",ICurrent.Unit_ID);
						if(dtStudent.Rows.Count > 0){
							for(int s=0;s<dtStudent.Rows.Count;s++){
								int User_ID = -1;
								if(dtStudent.Rows[s]["User_ID"].ToString().Length>0)
									User_ID = int.Parse(dtStudent.Rows[s]["User_ID"].ToString());
								// Students without their own account are skipped whether or not
								// reset is on, because the parent is linked to the student's user
								// ID.
								if(User_ID <= 0)
									continue;
								// Without reset, students who already have a parent account are
								// skipped; with reset, both new and existing parent accounts are
								// handled.
								if(!blnReset && dtStudent.Rows[s]["Parent_ID"].ToString().Length > 0)
									continue;
								int Student_ID = int.Parse(dtStudent.Rows[s]["Student_ID"].ToString());
								string StudentNo = dtStudent.Rows[s]["StudentNo"].ToString();
								string StudentName = dtStudent.Rows[s]["StudentName"].ToString();
								string strParentID = "";
								if(ddlNo.SelectedValue == "StudentNo")
									strParentID = tbParentUnitID.Text + (this.ViewState["RXNF"].ToString() + dtStudent.Rows[s]["StudentNo"].ToString()).PadRight(end).Substring(begin-1,end-begin+1).TrimEnd();
								else
									strParentID = tbParentUnitID.Text + dtStudent.Rows[s]["TYBH"].ToString().PadRight(end).Substring(begin-1,end-begin+1).TrimEnd();

								// A student with no Parent_ID gets a type-6 account named after
								// the student. On success the password is set and the parent is
								// linked to the student's user ID through ParentChild_Save, with
								// one log entry for the account and one for the link.
								if(dtStudent.Rows[s]["Parent_ID"].ToString() == ""){
									int Parent_ID = Users.User_Add(strParentID,StudentName+"家长",StudentNo,6,1,1,Organization_ID,ICurrent.Unit_ID);
									if(Parent_ID > 0){
										OperateLog.OperateLog_Add(false,3,"添加了"+StudentName+"家长的用户信息(账号："+strParentID+")");
										Users.User_ChangePassWord(Parent_ID,ITool.MD5(tbMM.Text));
										eduUsers.ParentChild_Save(Parent_ID,User_ID);
										OperateLog.OperateLog_Add(false,3,"添加了学生\""+StudentName+"\"和家长\""+StudentName+"家长\"的关系");
									}
								}else if(blnReset){
									int tmpParent_ID = int.Parse(dtStudent.Rows[s]["Parent_ID"].ToString());
									Users.User_ModifyLoginID(tmpParent_ID,strParentID);
									Users.User_ChangePassWord(tmpParent_ID,ITool.MD5(tbMM.Text));
									OperateLog.OperateLog_Add(false,4,"修改了家长用户\"" + dtStudent.Rows[s]["ParentName"].ToString() +  "\"的登录信息");
								}
							}
						}
					}
					InitInfo();
				}
			}
		}

		protected void ddlGrade_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			InitDDLClass();
			// Clearing begin and end makes InitInfo recompute their defaults from the new grade's
			// sample rather than keep the old range.
			tbBegin.Text = "";
			tbEnd.Text = "";
			InitInfo();
		}

		protected void lbnNoLogin_Click(object sender, System.EventArgs e)
		{
			// Passes MID on so the target page works under the same module.
			Response.Redirect("NoLoginList.aspx?MID=" + MID.ToString());
		}
	}
}
