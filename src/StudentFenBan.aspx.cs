/*
 * Runs a page for splitting a grade's students into classes: it lists students waiting in a
 * holding class, lets the user assign them by hand, by imported marks, by an imported class list
 * or by an automatic alternating spread, and finally commits the moves, new student numbers and
 * account changes. Page_Load and the grade list decide between the start state and the working
 * state through InputState. The hidden fields tbGrade_ID, tbVClass_ID and tbSplitClassIDs carry
 * the chosen grade, the holding class and the split classes across postbacks. Most handlers change
 * data through stored procedures and then call InitDG to rebind both lists from the database.
 */
namespace EduPlate
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Xml;
	using Goodo.Tools;
	using System.Database;
	using GOODOCJGL;
	using BasePlate;

	/// <summary>
	/// Handlers after the first load read the grade and holding class from the hidden inputs rather
	/// than from ddlGrade, so those inputs must be filled before InitDDLExam, InitDG or any list
	/// handler runs.
	/// </summary>
	public class EduPlate_StudentFenban : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DataGrid dgStudent;
		protected System.Web.UI.WebControls.LinkButton lbnSubmit;
		protected System.Web.UI.WebControls.Label lbMessage;
		protected System.Web.UI.WebControls.DropDownList ddlExam;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbVClass_ID;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbMark0;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbMark1;
		protected System.Web.UI.HtmlControls.HtmlInputRadioButton rbMark2;
		protected System.Web.UI.WebControls.DropDownList ddlGrade;
		protected System.Web.UI.WebControls.LinkButton lbnOK;
		protected System.Web.UI.WebControls.LinkButton lbnCancel;
		protected Goodo.Tools.Import Import1;
		protected System.Web.UI.WebControls.DataList dlClassList;
		protected System.Web.UI.HtmlControls.HtmlTable tableStudent;
		protected System.Web.UI.WebControls.LinkButton lbnOut;
		protected System.Web.UI.WebControls.LinkButton lbnMark;
		protected System.Web.UI.WebControls.LinkButton lbnFenBan;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbSplitClassIDs;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbGrade_ID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbIsInput;
		protected System.Web.UI.WebControls.LinkButton lbnImport1OK;
		protected System.Web.UI.WebControls.LinkButton lbnImport1Cancel;
		protected Goodo.Tools.Import Import2;
		protected System.Web.UI.WebControls.LinkButton lbnImport2OK;
		protected System.Web.UI.WebControls.LinkButton lbnImport2Cancel;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbImport2;
		protected System.Web.UI.WebControls.LinkButton lbnCheck;
		/// <summary>
		/// Defaults to -1 when the query string has no MID; it is reparsed on every request and
		/// goes into the module check, the title lookup and every redirect URL.
		/// </summary>
		int MID = -1;
		/// <summary>
		/// An ordinary field, so it is empty on every request except those that assign it: the
		/// first load, lbnOK and a grade change that finds split data.
		/// </summary>
		public string GradeName = "";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The module check runs on postbacks as well, so every handler is covered, not just
			// the first render.
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"]);
			}
			//检查权限
			ICheck.CheckModule(MID,true);

			if(!this.IsPostBack)
			{
				// Default title, replaced by the module name when Module.ModuleName_Get returns
				// non-null.
				string strTitle = "分班工具";

				string strModuleName = Module.ModuleName_Get(MID);
				if(strModuleName!=null)
					strTitle = strModuleName;
				lbTitle.Text = strTitle;

				// Both import controls are configured only on the first load; they are given their
				// XML mapping and their Excel template path from the application root.
				XmlDocument xdConfig = new XmlDocument();
				xdConfig.Load(Request.PhysicalApplicationPath + "inputFenBanMark.config");
				Import1.xdConfig = xdConfig;
				Import1.StyleLeftPad = "10px";
				Import1.ExcelTemplatePath = ITool.PathApplicationFull_ +"EduPlate/StudentFenBanMark.xls";

				xdConfig = new XmlDocument();
				xdConfig.Load(Request.PhysicalApplicationPath + "inputFenBan.config");
				Import2.xdConfig = xdConfig;
				Import2.StyleLeftPad = "10px";
				Import2.ExcelTemplatePath = ITool.PathApplicationFull_ +"EduPlate/StudentFenBan.xls";

				InitDDLGrade();

				if(ddlGrade.Items.Count > 0)
				{
					//设置年级
					if(Request.QueryString["Grade_ID"] != null)
					{
						ddlGrade.SelectedValue = Request.QueryString["Grade_ID"].ToString();
					}
					else
					{
						// Without a Grade_ID in the query string, the last grade in the list is
						// selected.
						ddlGrade.SelectedIndex = ddlGrade.Items.Count-1;
					}

					int iGrade_ID = int.Parse(ddlGrade.SelectedValue);

					//检查是否已分班
					object objFenBan = Database.ExecuteScalar("select count(*) from eduFenBan where Grade_ID="+iGrade_ID.ToString()+" and Unit_ID="+ICurrent.Unit_ID.ToString());
					// The count of split rows for this grade and unit picks the mode: 0 gives the
					// start state, and any positive count gives the working state.
					InputState((int)objFenBan);

					// With no split rows, the hidden fields stay empty and nothing is bound until
					// lbnOK starts a split.
					if((int)objFenBan>0)
					{
						//取得年级信息 - Grade_ID
						GradeName = ddlGrade.SelectedItem.Text;

						//取得新班VClass_ID
						tbVClass_ID.Value = eduOrganization.VClassID_Get(iGrade_ID,ICurrent.Unit_ID).ToString();

						//保存年级信息
						tbGrade_ID.Value = iGrade_ID.ToString();
						// The split class list is kept in configuration under a key built from the
						// grade id, so it survives between sessions until it is reset after submit
						// or cancel.
						tbSplitClassIDs.Value = IConfig.GetConfigStr("SplitClassIDs"+iGrade_ID.ToString(),65,"");

						lbMessage.Text = "";

						// tbGrade_ID must already be set, because InitDDLExam and InitDG both
						// parse it.
						InitDDLExam();

						InitDG();
					}
				}
				else
				{
					// With no grades at all, the page writes a message and ends the response, so
					// nothing else renders.
					Response.Write("对不起！当前没有可供选择的年级，请返回\"年级班级\"模块进行设置！");
					Response.End();
				}
			}
		}

		/// <summary>
		/// 输入状态控制
		/// </summary>
		/// <param name="IsInput">状态 =0 可进行输入 =1 已进行输入 不可修改</param>
		private void InputState(int IsInput)
		{
			// Only 0 selects the start state; any other value, such as a count of 5, gives the
			// working state. Both branches reset the radio selection to rbMark0.
			if(IsInput==0)
			{
				lbnOK.Enabled = true;
				lbnCancel.Enabled=false;

				tbIsInput.Value = "0";

				tableStudent.Visible = false;
				dlClassList.Visible = false;
				lbnOut.Enabled = false;
				lbnSubmit.Enabled = false;
				lbnCheck.Enabled = false;

				rbMark0.Disabled=true;
				rbMark1.Disabled=true;
				rbMark2.Disabled=true;
				rbMark0.Checked = true;
				rbMark1.Checked = false;
				rbMark2.Checked = false;
			}
			else
			{
				lbnOK.Enabled = false;
				lbnCancel.Enabled=true;

				tbIsInput.Value = "1";

				tableStudent.Visible = true;
				dlClassList.Visible = true;

				rbMark0.Disabled=false;
				rbMark1.Disabled=false;
				rbMark2.Disabled=false;
				rbMark0.Checked = true;
				rbMark1.Checked = false;
				rbMark2.Checked = false;

				lbnOut.Enabled = true;
				lbnSubmit.Enabled = true;
				lbnCheck.Enabled = true;
			}
		}

		/// <summary>
		/// 获取年级列表
		/// </summary>
		private void InitDDLGrade()
		{
			ddlGrade.DataSource = IEdu.Grade_GetList(ICurrent.Unit_ID);
			ddlGrade.DataTextField="FullGradeName";
			ddlGrade.DataValueField="Organization_ID";
			ddlGrade.DataBind();
		}
		/// <summary>
		/// 获取考试列表
		/// </summary>
		private void InitDDLExam()
		{
			int iGrade_ID = int.Parse(tbGrade_ID.Value);

			if(lcc.LCCheckSubPlate(13))
			{
				// Exams are loaded only when LCCheckSubPlate(13) passes; otherwise the list can
				// hold only the entrance-mark entry added below.
				DataTable dt = eduExam.ExamsAll_GetList(iGrade_ID,-1,ICurrent.Unit_ID);

				// Walks backwards so that RemoveAt does not shift rows that are still to be
				// checked. A row is dropped when CheckSingleExamAllInputed returns a non-empty
				// string.
				for(int i=dt.Rows.Count-1;i >= 0;i--)
				{
					if(cjAnalyze.CheckSingleExamAllInputed(int.Parse(dt.Rows[i]["Exams_ID"].ToString())).Length>0)
					{
						dt.Rows.RemoveAt(i);
						dt.AcceptChanges();
					}
				}

				ddlExam.DataSource = dt;
				ddlExam.DataTextField = "ExamName";
				ddlExam.DataValueField = "Exams_ID";
				ddlExam.DataBind();

			}

			//获取年级入学景象信
			if(eduXJ.XJInSubject_GetList(iGrade_ID).Rows.Count>0)
			{
				// The value "0" marks entrance marks; lbnMark_Click treats any id that is not
				// positive as this choice.
				ddlExam.Items.Add(new ListItem("入学成绩","0"));
			}

			// rbMark1 is usable only when there is at least one exam or the entrance-mark entry to
			// pick.
			if(ddlExam.Items.Count>0)
			{
				rbMark1.Disabled = false;
			}
			else
			{
				rbMark1.Disabled = true;
			}
		}

		/// <summary>
		/// 初始化显示
		/// </summary>
		private void InitDG()
		{
			int iGrade_ID = int.Parse(tbGrade_ID.Value);
			int iVClass_ID = int.Parse(tbVClass_ID.Value);

			//绑定待分班学生
			DataTable dt = eduUsers.FenBanStudent_GetList(iVClass_ID);
			// Num is a 1-based row counter for display, so the third waiting student shows 3.
			dt.Columns.Add("Num",typeof(int));
			for(int i=0;i<dt.Rows.Count;i++)
			{
				dt.Rows[i]["Num"] = (i+1).ToString();
			}
			// The waiting list must be bound before dlClassList, because dlClassList_ItemDataBound
			// reads dgStudent.Items.Count to enable each class's Add button.
			dgStudent.DataSource = dt;
			dgStudent.DataKeyField="Student_ID";
			dgStudent.DataBind();

			//绑定班级列表
			dlClassList.DataSource = IEdu.Class_GetList(iGrade_ID,ICurrent.Unit_ID);
			dlClassList.DataKeyField = "Organization_ID";
			dlClassList.DataBind();

			// Automatic splitting needs both students waiting and classes to receive them. The
			// message is set only for the missing-classes case.
			if(dgStudent.Items.Count>0 && dlClassList.Items.Count>0)
			{
				lbnFenBan.Enabled = true;
			}
			else
			{
				lbnFenBan.Enabled = false;
				if(dlClassList.Items.Count<=0)
				{
					lbMessage.Text = "尚未设置班级，无法进行分班！请返回\"年级班级\"模块进行设置！";
				}
			}
		}

		/// <summary>
		/// 确定开始分班
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnOK_Click(object sender, System.EventArgs e)
		{
			//取得当前选择的年级
			int iGrade_ID = int.Parse(ddlGrade.SelectedValue);

			//取得年级信息 - Grade_ID
			GradeName = ddlGrade.SelectedItem.Text;

			//取得新班VClass_ID
			tbVClass_ID.Value = eduOrganization.VClassID_Get(iGrade_ID,ICurrent.Unit_ID).ToString();

			//保存年级信息
			tbGrade_ID.Value = iGrade_ID.ToString();
			tbSplitClassIDs.Value = IConfig.GetConfigStr("SplitClassIDs"+iGrade_ID.ToString(),65,"");

			object[] objS = {
								null,
								iGrade_ID,
								ICurrent.Unit_ID
							};
			// Creates the split data for the grade and unit. InitDG later lists the holding
			// class's students from that data.
			Database.ExeProcNonQuery("p_edu_eduUsers_FenBanStudentInput",objS);

			// The working state must be shown before binding, so that tableStudent and dlClassList
			// are visible.
			InputState(1);

			InitDDLExam();
			InitDG();
		}

		/// <summary>
		/// 导入学生成绩
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnMark_Click(object sender, System.EventArgs e)
		{
			int iGrade_ID = int.Parse(tbGrade_ID.Value);

			XmlDocument xd = new XmlDocument();
			xd.LoadXml("<Goodo/>");
			XmlElement xe;

			int iExams_ID = -1;
			DataTable dt = new DataTable();
			// SelectedValue is the exam id, or 0 for entrance marks.
			iExams_ID = int.Parse(ddlExam.SelectedValue);
			if(iExams_ID>0)
			{
				int iTerm_ID = 0;
				string strCourseIDs = "";
				SqlDataReader dr = eduExam.Exams_GetSingle(iExams_ID);
				if(dr.Read())
				{
					// Integer division: an STerm_ID of 125 gives a term id of 12. If the exam row
					// is missing, the term id stays 0.
					iTerm_ID = int.Parse(dr["STerm_ID"].ToString())/10;
				}
				dr.Close();

				DataTable dtCourse = eduExam.ECCCourse_GetList(iExams_ID,1);
				for(int i=0;i<dtCourse.Rows.Count;i++)
				{
					strCourseIDs +="," + dtCourse.Rows[i]["Course_ID"].ToString();
				}
				// Drops the leading comma, so ",3,7" becomes "3,7"; an exam with no courses leaves
				// an empty string.
				if(strCourseIDs.Length>0) strCourseIDs = strCourseIDs.Substring(1);

				//获取年级总分成绩
				dt = cjAnalyze.MultiCourseGradeZF_GetList(iGrade_ID,iTerm_ID,iExams_ID,strCourseIDs,dtCourse.Rows.Count,0,ICurrent.Unit_ID,0,0);
			}
			else
			{
				//获取学生入学成绩
				dt = eduXJ.StudentInInfo_GetList(iGrade_ID,ICurrent.Unit_ID);
			}

			//遍历当年级全部学生，组织保存字符串
			for(int i=0;i<dt.Rows.Count;i++)
			{
				int iStudent_ID = int.Parse(dt.Rows[i]["Student_ID"].ToString());
				// Students with an empty entrance mark get 0, and a negative entrance mark is
				// raised to 0; exam totals are parsed as they come.
				decimal dMark = 0;
				if(iExams_ID>0)
				{
					dMark = decimal.Parse(dt.Rows[i]["ZF"].ToString());
				}
				else
				{
					if(dt.Rows[i]["InMark"].ToString().Length>0)
					{
						dMark = decimal.Parse(dt.Rows[i]["InMark"].ToString());
						if(dMark<0) dMark=0;
					}
				}

				// Builds one Record element per student, holding Student_ID and Mark, under a
				// single root element. The whole document goes to the stored procedure as one
				// string.
				xe = xd.CreateElement("Record");
				xe.SetAttribute("Student_ID",iStudent_ID.ToString());
				xe.SetAttribute("Mark",dMark.ToString());
				xd.DocumentElement.AppendChild(xe);
			}

			object[] objS = {
								null,
								iGrade_ID,
								ICurrent.Unit_ID,
								xd.OuterXml
							};
			Database.ExeProcNonQuery("p_edu_eduUsers_StudentFenBanSetMark",objS);

			// Rebinding shows the waiting list again after the marks are stored.
			InitDG();
		}

		/// <summary>
		/// 放弃分班，删除原分班结果
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnCancel_Click(object sender, System.EventArgs e)
		{
			int iGrade_ID = int.Parse(ddlGrade.SelectedValue);

			//删除eduFenBan
			object[] objS = {
								null,
								iGrade_ID,
								ICurrent.Unit_ID
							};
			// Removes the grade's split data, then empties the stored split class list so the next
			// split starts clean.
			Database.ExeProcNonQuery("p_edu_eduUsers_FenBanClear",objS);

			//初始化年级班级
			IConfig.SetConfigStr("SplitClassIDs"+iGrade_ID.ToString(),"",65);

			// Redirects with the grade in the query string, so Page_Load reselects the grade and
			// finds no split rows, giving the start state.
			this.Response.Redirect("StudentFenBan.aspx?MID="+MID.ToString()+"&Grade_ID="+ddlGrade.SelectedValue);
		}

		/// <summary>
		/// 班级列表绑定数据事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void dlClassList_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
		{
			//取得班级ID
			int iOrg_ID = int.Parse(dlClassList.DataKeys[e.Item.ItemIndex].ToString());

			//取得班级列表
			DataGrid dg = (DataGrid)e.Item.FindControl("dgStudent");
			// If the item template has no nested grid, the class is left unbound.
			if(dg!=null)
			{
				//取得班级编号
				string strClassNo = "";
				SqlDataReader dr = IEdu.ClassInfo_Get(iOrg_ID);
				if(dr.Read())
				{
					strClassNo = dr["ClassNo"].ToString();
				}
				dr.Close();

				DataTable dt = eduUsers.FenBanStudent_GetList(iOrg_ID);
				dt.Columns.Add("NewStudentNo",typeof(string));
				// New student numbers are the class number plus a 1-based position padded to two
				// digits. For ClassNo "0301", row 3 gives "030103"; PadLeft does not truncate, so
				// row 120 gives "0301120". lbnOut_Click repeats this rule and lbnSubmit_Click
				// saves the numbers shown here, so the three must stay in step.
				for(int i=1;i<=dt.Rows.Count;i++)
				{
					dt.Rows[i-1]["NewStudentNo"] = strClassNo + i.ToString().PadLeft(2,'0');
				}
				dg.DataSource = dt;
				dg.DataKeyField="Student_ID";
				dg.DataBind();

				//对于没有学生的班级 删除按钮不可用
				if(dg.Items.Count>0)
				{
					((LinkButton)e.Item.FindControl("lbnDelete")).Enabled = true;
				}
				else
				{
					((LinkButton)e.Item.FindControl("lbnDelete")).Enabled = false;
				}

				//对于学生或班级一个人没有的班级 加入按钮不可用
				if(dgStudent.Items.Count>0)
				{
					((LinkButton)e.Item.FindControl("lbnAdd")).Enabled = true;
				}
				else
				{
					((LinkButton)e.Item.FindControl("lbnAdd")).Enabled = false;
				}
			}
		}

		/// <summary>
		/// 进入 加入 和 拆班
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void dlClassList_ItemCommand(object sender, System.Web.UI.WebControls.DataListCommandEventArgs e)
		{
			// Only real data items carry a class key; a negative index is skipped.
			if(e.Item.ItemIndex>=0)
			{
				int iOrg_ID = int.Parse(dlClassList.DataKeys[e.Item.ItemIndex].ToString());
				int iVClass_ID = int.Parse(tbVClass_ID.Value);

				DataGrid dgThis = (DataGrid)e.Item.FindControl("dgStudent");
				XmlDocument xd = new XmlDocument();
				xd.LoadXml("<Goodo/>");
				XmlElement xe;

				switch(e.CommandName)
				{
					// Add sends each checked waiting student to this class.
					case "Add":
						//添加已分配班级
						for(int i=0;i<dgStudent.Items.Count;i++)
						{
							HtmlInputCheckBox cbThis = (HtmlInputCheckBox)dgStudent.Items[i].FindControl("cbChoose");
							if(cbThis!=null && cbThis.Checked)
							{
								xe = xd.CreateElement("Record");
								xe.SetAttribute("Student_ID",dgStudent.DataKeys[i].ToString());
								xe.SetAttribute("Class_ID",iOrg_ID.ToString());
								xd.DocumentElement.AppendChild(xe);
							}
						}
						break;
					// Delete sends each checked student in this class back to the holding class.
					case "Delete":
						//移出已分配班级
						for(int i=0;i<dgThis.Items.Count;i++)
						{
							HtmlInputCheckBox cbThis = (HtmlInputCheckBox)dgThis.Items[i].FindControl("cbChoose");
							if(cbThis!=null && cbThis.Checked)
							{
								xe = xd.CreateElement("Record");
								xe.SetAttribute("Student_ID",dgThis.DataKeys[i].ToString());
								xe.SetAttribute("Class_ID",iVClass_ID.ToString());
								xd.DocumentElement.AppendChild(xe);
							}
						}
						break;
					// Split appends ",id" to the list, so it always starts with a comma, for
					// example ",12,15". Every student in the class is then moved to the holding
					// class, checked or not.
					case "Split":
						//记录班级编号
						tbSplitClassIDs.Value = tbSplitClassIDs.Value + "," + iOrg_ID.ToString();
						// The list is also saved to configuration, so a reload through Page_Load
						// restores it.
						IConfig.SetConfigStr("SplitClassIDs"+tbGrade_ID.Value,tbSplitClassIDs.Value,65);

						//对已分配班级拆班
						for(int i=0;i<dgThis.Items.Count;i++)
						{
							xe = xd.CreateElement("Record");
							xe.SetAttribute("Student_ID",dgThis.DataKeys[i].ToString());
							xe.SetAttribute("Class_ID",iVClass_ID.ToString());
							xd.DocumentElement.AppendChild(xe);
						}
						break;
				}

				object[] objS = {
									null,
									xd.OuterXml
								};
				// The same procedure serves all three commands: each Record pairs a student with
				// the class it should now belong to. With nothing checked, an empty root is sent.
				Database.ExeProcNonQuery("p_edu_eduUsers_StudentFenBanSet",objS);

				// Rebinding also clears every checkbox.
				InitDG();
			}
		}

		/// <summary>
		/// 重新选择年级 显示或是重新进行分班
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ddlGrade_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//取得当前选择的年级
			int iGrade_ID = int.Parse(ddlGrade.SelectedValue);

			//检查是否已分班
			object objFenBan = Database.ExecuteScalar("select count(*) from eduFenBan where Grade_ID="+iGrade_ID.ToString()+" and Unit_ID="+ICurrent.Unit_ID.ToString());
			// Switching to a grade with no split data shows the start state but leaves the hidden
			// fields from the previous grade untouched.
			InputState((int)objFenBan);

			if((int)objFenBan>0)
			{
				//取得年级信息 - Grade_ID
				GradeName = ddlGrade.SelectedItem.Text;

				//取得新班VClass_ID
				tbVClass_ID.Value = eduOrganization.VClassID_Get(iGrade_ID,ICurrent.Unit_ID).ToString();

				//保存年级信息
				tbGrade_ID.Value = iGrade_ID.ToString();
				tbSplitClassIDs.Value = IConfig.GetConfigStr("SplitClassIDs"+iGrade_ID.ToString(),65,"");

				InitDDLExam();
				InitDG();
			}
		}

		/// <summary>
		/// 确定自动分班
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnFenBan_Click(object sender, System.EventArgs e)
		{
			// Only checked waiting students are placed; unchecked ones stay in the holding class.
			int iGrade_ID = int.Parse(tbGrade_ID.Value);

			//取得班级列表
			DataTable dtClass = IEdu.Class_GetList(iGrade_ID,ICurrent.Unit_ID);

			//预处理拆班班级
			string strSplitClassID = tbSplitClassIDs.Value;
			// A trailing comma is added so every id is wrapped in commas. ",12,15," contains
			// ",15," but not ",1,", which avoids matching 1 inside 12 or 15.
			if(strSplitClassID.Length>0)
			{
				strSplitClassID = strSplitClassID + ",";
				// Walks backwards so that RemoveAt does not skip rows. Split classes get no
				// students in the automatic split.
				for(int i=dtClass.Rows.Count-1;i>=0;i--)
				{
					if(strSplitClassID.IndexOf(","+dtClass.Rows[i]["Organization_ID"].ToString()+",")>=0)
					{
						dtClass.Rows.RemoveAt(i);
						dtClass.AcceptChanges();
					}
				}
			}

			//当班级数量大于0 可以进行分班
			if(dtClass.Rows.Count>0)
			{
				//三角形分班班级循序生成
				int iNoSeq = dtClass.Rows.Count * 2;
				int[] iSeq = new int[iNoSeq];
				for(int i=0;i<dtClass.Rows.Count;i++)
				{
					int iOrg_ID = int.Parse(dtClass.Rows[i]["Organization_ID"].ToString());
					iSeq[i] = iOrg_ID;
					iSeq[iNoSeq-1-i] = iOrg_ID;
				}

				//序列化复选中的记录
				XmlDocument xd = new XmlDocument();
				xd.LoadXml("<Goodo/>");
				XmlElement xe;
				int iChosen = 0;
				for(int i=0;i<dgStudent.Items.Count;i++)
				{
					HtmlInputCheckBox cbThis = (HtmlInputCheckBox)dgStudent.Items[i].FindControl("cbChoose");
					if(cbThis!=null && cbThis.Checked)
					{
						xe = xd.CreateElement("Record");
						xe.SetAttribute("Student_ID",dgStudent.DataKeys[i].ToString());
						// Each checked student takes the next slot, wrapping with modulo. The 1st
						// to 6th students go to A,B,C,C,B,A and the 7th goes to A again. Because
						// the order follows the waiting grid, each class gets a similar mix of the
						// list.
						xe.SetAttribute("Class_ID",iSeq[iChosen++%iNoSeq].ToString());
						xd.DocumentElement.AppendChild(xe);
					}
				}

				object[] objS = {
									null,
									xd.OuterXml
								};
				Database.ExeProcNonQuery("p_edu_eduUsers_StudentFenBanSet",objS);

				InitDG();
			}
		}

		/// <summary>
		/// 保存分班结果Student_ID Class_ID
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			// Commits what the grids currently show: the class grids first, then the waiting grid,
			// then the split data is removed and each split class is processed. The redirect at
			// the end reloads the page in the start state.
			int iGrade_ID = int.Parse(tbGrade_ID.Value);
			int iVClass_ID = int.Parse(tbVClass_ID.Value);
			
			//保存各班级的学生
			for(int iClassIndex=0;iClassIndex<dlClassList.Items.Count;iClassIndex++)
			{
				//取得班级ID
				int iOrg_ID = int.Parse(dlClassList.DataKeys[iClassIndex].ToString());
				//取得班级名称
				string strFullClassName = ((Label)dlClassList.Items[iClassIndex].FindControl("lbFullClassName")).Text;

				//取得班级列表
				DataGrid dg = (DataGrid)dlClassList.Items[iClassIndex].FindControl("dgStudent");
				// Every student in every class gets the new number shown in its grid, including
				// students who stay in their old class.
				for(int iStudentIndex=0;iStudentIndex<dg.Items.Count;iStudentIndex++)
				{
					//取得学生ID
					int iStudent_ID = int.Parse(dg.DataKeys[iStudentIndex].ToString());

					//取得学生新学号
					string strNewStudentNo = ((Label)dg.Items[iStudentIndex].FindControl("lbNewStudentNo")).Text;
					eduUsers.StudentNo_Modify(iStudent_ID,strNewStudentNo);

					//取得学生姓名
					string strStudentName = ((Label)dg.Items[iStudentIndex].FindControl("lbStudentName")).Text;

					//取得学生原班级ID
					int iOrgClass_ID = int.Parse(((Label)dg.Items[iStudentIndex].FindControl("lbOClass_ID")).Text);
					string strFullOClassName = IEdu.ClassName_Get(iOrgClass_ID);

					//不做调整
					if(iOrgClass_ID==iOrg_ID)
					{
					}
					else
					{
						//取得学生帐号
						int iUser_ID = -1;
						string strUser_ID = ((Label)dg.Items[iStudentIndex].FindControl("lbUser_ID")).Text;
						// An empty user label leaves the id at -1, and that value is passed to the
						// parent lookup and the account calls.
						if(strUser_ID.Length>0) iUser_ID = int.Parse(strUser_ID);
						int iParent_ID = IEdu.ParentID_Get(iUser_ID);

						// A student arriving from the holding class is entered with code 4, and
						// the accounts of both student and parent are moved and have their state
						// changed. A student moving from another real class is first taken out of
						// that class and entered with code 1, and only the account organisation is
						// changed.
						if(iOrgClass_ID==iVClass_ID)
						{
							//进入班级
							eduUsers.Student_InClass(iStudent_ID,strNewStudentNo,iOrg_ID,4,"");

							//更改学生帐号归属班级
							Users.User_ChangeOrg(iUser_ID,iOrg_ID);
							//更改家长帐号归属班级
							Users.User_ChangeOrg(iParent_ID,iOrg_ID);
							//更改学生帐号状态
							Users.User_ChangeState(iUser_ID);
							//更改家长帐号状态
							Users.User_ChangeState(iParent_ID);

							OperateLog.OperateLog_Add(false,4,"对学生\"" + strStudentName + "(ID:" + iStudent_ID.ToString() + "学号:" + strNewStudentNo + ")\"执行了分班操作(分至" + strFullClassName + ")");
						}
						else
						{
							//移出班级
							eduUsers.Student_OutClass(iStudent_ID,iOrgClass_ID,1,"分班");

							//进入班级
							eduUsers.Student_InClass(iStudent_ID,strNewStudentNo,iOrg_ID,1,"");

							//更改学生帐号归属班级
							Users.User_ChangeOrg(iUser_ID,iOrg_ID);
							//更改家长帐号归属班级
							Users.User_ChangeOrg(iParent_ID,iOrg_ID);

							OperateLog.OperateLog_Add(false,4,"对学生\"" + strStudentName + "(ID:" + iStudent_ID.ToString() + "学号:" + strNewStudentNo + ")\"执行了分班操作(从" + strFullOClassName + "分至" + strFullClassName + ")");
						}
					}
				}
			}

			//保存待分班信息
			for(int iStudentIndex=0;iStudentIndex<dgStudent.Items.Count;iStudentIndex++)
			{
				//取得学生原班级ID
				int iOrgClass_ID = int.Parse(((Label)dgStudent.Items[iStudentIndex].FindControl("lbOClass_ID")).Text);
				//如果学生原班级是新班主任虚拟班则不做调整
				if(iOrgClass_ID==iVClass_ID)
				{
				}
				else
				{
					//取得学生ID
					int iStudent_ID = int.Parse(dgStudent.DataKeys[iStudentIndex].ToString());
					//删除学生学籍和学号
					eduUsers.StudentNo_Modify(iStudent_ID,"");

					//取得学生原班级名称
					string strFullOClassName = IEdu.ClassName_Get(iOrgClass_ID);

					//取得学生姓名
					string strStudentName = ((Label)dgStudent.Items[iStudentIndex].FindControl("lbStudentName")).Text;

					//取得学生帐号
					int iUser_ID = -1;
					string strUser_ID = ((Label)dgStudent.Items[iStudentIndex].FindControl("lbUser_ID")).Text;
					if(strUser_ID.Length>0) iUser_ID = int.Parse(strUser_ID);
					int iParent_ID = IEdu.ParentID_Get(iUser_ID);

					//移出班级
					eduUsers.Student_OutClass(iStudent_ID,iOrgClass_ID,1,"分班");
					//设定学生当前班级为新班主任班
					object[] objInVClass = {
										null,
										iStudent_ID,
										iVClass_ID
									};
					Database.ExeProcNonQuery("p_edu_eduUsers_StudentInVClass",objInVClass);

					//修正学生帐号归属班级
					Users.User_ChangeOrg(iUser_ID,iVClass_ID);
					//修正家长帐号归属班级
					Users.User_ChangeOrg(iParent_ID,iVClass_ID);
					//更改学生帐号状态
					Users.User_ChangeState(iUser_ID);
					//更改家长帐号状态
					Users.User_ChangeState(iParent_ID);

					OperateLog.OperateLog_Add(false,4,"将学生\"" + strStudentName + "(ID:" + iStudent_ID.ToString() + ")\"调离" + strFullOClassName + ",进入待分班列表");
				}
			}

			//删除eduFenBan
			object[] objS = {
								null,
								iGrade_ID,
								ICurrent.Unit_ID
							};
			// This must follow both loops, which read the current grids.
			Database.ExeProcNonQuery("p_edu_eduUsers_FenBanClear",objS);

			//最后的对拆班班级处理
			string strClass_IDs = tbSplitClassIDs.Value;
			if(strClass_IDs.Length>0)
			{
				// Drops the leading comma before splitting, so ",12,15" yields "12" and "15". Each
				// id is passed to the procedure in turn.
				strClass_IDs = strClass_IDs.Substring(1);
				string[] strArrClass_ID = strClass_IDs.Split(new char[]{','});
				for(int i=0;i<strArrClass_ID.Length;i++)
				{
					objS = new object[]{
										   null,
										   strArrClass_ID[i]
									   };
					Database.ExeProcNonQuery("p_edu_eduUsers_SplitClassSet",objS);
				}
			}
			//初始化年级班级
			IConfig.SetConfigStr("SplitClassIDs"+iGrade_ID.ToString(),"",65);

			Response.Redirect("StudentFenBan.aspx?MID="+MID.ToString()+"&Grade_ID="+iGrade_ID.ToString());
		}

		/// <summary>
		/// 导出分班信息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnOut_Click(object sender, System.EventArgs e)
		{
			int iGrade_ID = int.Parse(tbGrade_ID.Value);
			string strGradeName = IEdu.GradeName_Get(iGrade_ID);
			int iVClass_ID = int.Parse(tbVClass_ID.Value);

			// Builds one CSV row per student: first every class in list order, then the waiting
			// students.
			DataTable dtOut = new DataTable();
			dtOut.Columns.Add("ClassNo",typeof(string));
			dtOut.Columns.Add("StudentName",typeof(string));
			dtOut.Columns.Add("Mark",typeof(string));
			dtOut.Columns.Add("Sex",typeof(string));
			dtOut.Columns.Add("Birthday",typeof(string));
			dtOut.Columns.Add("ZaiJi",typeof(string));
			dtOut.Columns.Add("StudentNo",typeof(string));
			dtOut.Columns.Add("NewStudentNo",typeof(string));

			//取得班级列表
			DataTable dtClass = IEdu.Class_GetList(iGrade_ID,ICurrent.Unit_ID);

			//遍历班级
			for(int i=0;i<dtClass.Rows.Count;i++)
			{
				//取得班级ID
				int iOrg_ID = int.Parse(dtClass.Rows[i]["Organization_ID"].ToString());
				//取得班级编号
				string strClassNo = "";
				SqlDataReader dr = IEdu.ClassInfo_Get(iOrg_ID);
				if(dr.Read())
				{
					strClassNo = dr["ClassNo"].ToString();
				}
				dr.Close();

				DataTable dt = eduUsers.FenBanStudent_GetList(iOrg_ID);
				dt.Columns.Add("NewStudentNo",typeof(string));
				for(int j=1;j<=dt.Rows.Count;j++)
				{
					// Same numbering rule as dlClassList_ItemDataBound, so the export matches the
					// numbers that submit saves.
					dt.Rows[j-1]["NewStudentNo"] = strClassNo + j.ToString().PadLeft(2,'0');
				}
				for(int j=0;j<dt.Rows.Count;j++)
				{
					DataRow dtrow = dtOut.NewRow();
					dtrow["ClassNo"] = strClassNo;
					dtrow["StudentName"] = dt.Rows[j]["StudentName"].ToString();
					dtrow["Mark"] = dt.Rows[j]["Mark"].ToString();
					// Sex "2" maps to one label and any other value, including empty, maps to the
					// other; IsZJ "1" maps to yes and anything else to no.
					dtrow["Sex"] = (dt.Rows[j]["Sex"].ToString()=="2")?"女":"男";
					dtrow["Birthday"] = dt.Rows[j]["Birthday"].ToString();
					dtrow["ZaiJi"] = (dt.Rows[j]["IsZJ"].ToString()=="1")?"是":"否";
					dtrow["StudentNo"] = dt.Rows[j]["StudentNo"].ToString();
					dtrow["NewStudentNo"] = dt.Rows[j]["NewStudentNo"].ToString();
					dtOut.Rows.Add(dtrow);
				}
			}

			//统计待分班学生
			DataTable dtFenBanStudent = eduUsers.FenBanStudent_GetList(iVClass_ID);
			for(int j=0;j<dtFenBanStudent.Rows.Count;j++)
			{
				DataRow dtrow = dtOut.NewRow();
				// Waiting students are labelled in place of a class number and get no new number.
				dtrow["ClassNo"] = "待分班";
				dtrow["StudentName"] = dtFenBanStudent.Rows[j]["StudentName"].ToString();
				dtrow["Mark"] = dtFenBanStudent.Rows[j]["Mark"].ToString();
				dtrow["Sex"] = (dtFenBanStudent.Rows[j]["Sex"].ToString()=="2")?"女":"男";
				dtrow["Birthday"] = dtFenBanStudent.Rows[j]["Birthday"].ToString();
				dtrow["ZaiJi"] = (dtFenBanStudent.Rows[j]["IsZJ"].ToString()=="1")?"是":"否";
				dtrow["StudentNo"] = dtFenBanStudent.Rows[j]["StudentNo"].ToString();
				dtrow["NewStudentNo"] = "";
				dtOut.Rows.Add(dtrow);
			}

			//输出Csv
			ITool.OutCsv(dtOut);

			// Hides the page so its own markup is not rendered after the CSV written by
			// ITool.OutCsv.
			Page.Visible = false;
		}

		/// <summary>
		/// 选择成绩方式导入确定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnImport1OK_Click(object sender, System.EventArgs e)
		{
			int iGrade_ID = int.Parse(tbGrade_ID.Value);

			XmlDocument xd = Import1.XDImport;

			XmlDocument xd_Goodo = new XmlDocument();
			xd_Goodo.LoadXml("<Goodo/>");
			XmlElement xe;

			XmlNodeList xnl = xd.SelectNodes("//Record");

			//用于记录没有确定下学生的学生信息
			string strNoConfirm = "";

			// Each imported row is matched by name and birthday within the grade. When several
			// students match, the first one is used.
			for(int k=0;k<xnl.Count;k++)
			{
				string strStudentName = xnl[k].Attributes["StudentName"].Value;
				string strBirthday = xnl[k].Attributes["Birthday"].Value;
				decimal dMark = decimal.Parse(xnl[k].Attributes["Mark"].Value);
				DataTable dt = eduUsers.StudentInfo_Confirm4(iGrade_ID,strStudentName,strBirthday);
				if(dt.Rows.Count>0)
				{
					int iStudent_ID = int.Parse(dt.Rows[0]["Student_ID"].ToString());
					xe = xd_Goodo.CreateElement("Record");
					xe.SetAttribute("Student_ID",iStudent_ID.ToString());
					xe.SetAttribute("Mark",dMark.ToString());
					xd_Goodo.DocumentElement.AppendChild(xe);
				}
				else
				{
					// Rows with no match are HTML-encoded before they join the message, because
					// lbMessage renders them as markup after the line breaks.
					strNoConfirm = strNoConfirm + "<br/>" + HttpUtility.HtmlEncode(strStudentName+ "," + strBirthday + "," + dMark.ToString());
				}
			}

			//导入相应学生分数
			object[] objS = {
								null,
								iGrade_ID,
								ICurrent.Unit_ID,
								xd_Goodo.OuterXml
							};
			// Only matched students are sent; an empty root is sent when none match.
			Database.ExeProcNonQuery("p_edu_eduUsers_StudentFenBanSetMark",objS);

			if(strNoConfirm.Length>0)
			{
				lbMessage.Text = "以下信息无法确定学生，成绩默认为0："+strNoConfirm;
			}

			// Resets the import control so it is ready for the next file, then rebinds.
			Import1.ReInitImport();
			InitDG();
		}

		/// <summary>
		/// 选择成绩方式导入取消
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnImport1Cancel_Click(object sender, System.EventArgs e)
		{
			Import1.ReInitImport();
		}

		/// <summary>
		/// 选择班级方式导入学生名单确定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnImport2OK_Click(object sender, System.EventArgs e)
		{
			int iGrade_ID = int.Parse(tbGrade_ID.Value);

			XmlDocument xd = Import2.XDImport;

			XmlDocument xd_Goodo = new XmlDocument();
			xd_Goodo.LoadXml("<Goodo/>");
			XmlElement xe;

			XmlNodeList xnl = xd.SelectNodes("//Record");

			//用于记录没有确定下学生的学生信息
			string strNoConfirm = "";

			// This lookup passes only the grade id, unlike the unit-scoped lookups elsewhere.
			DataTable dtClass = IEdu.Class_GetList(iGrade_ID);

			//获取学生信息
			for(int k=0;k<xnl.Count;k++)
			{
				string strStudentName = xnl[k].Attributes["StudentName"].Value;
				string strBirthday = xnl[k].Attributes["Birthday"].Value;

				// The imported class number is parsed as an integer and matched against class
				// names made of that number plus a fixed suffix, so "03" and "3" both find the
				// class named with 3.
				int iClassNo = int.Parse(xnl[k].Attributes["ClassNo"].Value);
				DataRow[] dr = dtClass.Select("OrganizationName='"+iClassNo.ToString()+"班'");

				DataTable dt = eduUsers.StudentInfo_Confirm4(iGrade_ID,strStudentName,strBirthday);
				// A row is used only when both the student and the class are found; otherwise it
				// is reported.
				if(dt.Rows.Count>0 && dr.Length>0)
				{
					int iStudent_ID = int.Parse(dt.Rows[0]["Student_ID"].ToString());

					xe = xd_Goodo.CreateElement("Record");
					xe.SetAttribute("Student_ID",iStudent_ID.ToString());
					xe.SetAttribute("Class_ID",dr[0]["Organization_ID"].ToString());
					xd_Goodo.DocumentElement.AppendChild(xe);
				}
				else
				{
					strNoConfirm = strNoConfirm + "<br/>" + HttpUtility.HtmlEncode(strStudentName+ "," + strBirthday + "," + iClassNo.ToString());
				}
			}

			int iVClass_ID = int.Parse(tbVClass_ID.Value);
			//分班修正
			object[] objS = {
								null,
								iVClass_ID,
								iGrade_ID,
								ICurrent.Unit_ID,
								xd_Goodo.OuterXml
							};
			// Unlike the other split calls, this one also receives the holding class, grade and
			// unit along with the records.
			Database.ExeProcNonQuery("p_edu_eduUsers_StudentFenBanSet2",objS);

			if(strNoConfirm.Length>0)
			{
				lbMessage.Text = "以下信息无法确定学生或班级，默认为待分班："+strNoConfirm;
			}

			Import2.ReInitImport();
			InitDG();
		}

		/// <summary>
		/// 选择班级方式导入学生名单取消
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnImport2Cancel_Click(object sender, System.EventArgs e)
		{
			// Cancel reloads the page for the current grade rather than only resetting the import
			// control.
			this.Response.Redirect("StudentFenBan.aspx?MID="+MID.ToString()+"&Grade_ID="+tbGrade_ID.Value);
		}

		/// <summary>
		/// Fills each class's lbCM label from the FenBanCMCheck procedure run for that class.
		/// </summary>
		protected void lbnCheck_Click(object sender, System.EventArgs e)
		{
			//遍历班级
			for(int i=0;i<dlClassList.Items.Count;i++)
			{
				DataGrid dg = (DataGrid)dlClassList.Items[i].FindControl("dgStudent");
				Label lbCM = (Label)dlClassList.Items[i].FindControl("lbCM");
				if(dg!=null && lbCM!=null)
				{
					object[] objS ={
									   null,
									   dlClassList.DataKeys[i].ToString()
								   };

					DataTable dt = Database.ExeProcDataTable("p_edu_eduUsers_FenBanCMCheck",objS);
					string strCM = "";
					if(dt.Rows.Count>0)
					{
						for(int j=0;j<dt.Rows.Count;j++)
						{
							// Joins the rows as name(Num), each part HTML-encoded, so two rows
							// give "[A(2),B(3)]". With no rows the fixed no-duplicates label is
							// shown.
							strCM = strCM + "," + HttpUtility.HtmlEncode(dt.Rows[j]["StudentName"].ToString())+"("+HttpUtility.HtmlEncode(dt.Rows[j]["Num"].ToString())+")";
						}
						strCM = "["+strCM.Substring(1)+"]";
					}
					else
					{
						strCM = "[无重名]";
					}
					lbCM.Text = strCM;
				}
			}
		}
	}
}
