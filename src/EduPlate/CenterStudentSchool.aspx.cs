/*
 * Lists the students of one grade organization, taken from the ID query value, across all its
 * classes for a chosen unit. From there the user can search, page, edit, delete, add or export the
 * students as CSV. Page_Load checks module access, builds the title, fills the unit list, and
 * enables the buttons by whether any unit exists and whether the grade is locked. StudentGetList
 * feeds both the grid and the export: it merges one student table per class into a single table
 * with a ClassName column. The hidden tbKeyWord2 field holds the last searched keyword, so paging,
 * commands and export reuse it rather than unsubmitted edits in the text box.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BasePlate;

namespace EduPlate.EduPlate
{
	public class CenterStudentSchool : System.Web.UI.Page
	{
		protected HtmlHead Head1;
		protected HtmlLink colorstyle;
		protected HtmlLink titlestyle;
		protected HtmlLink textstyle;
		protected HtmlForm form1;
		protected Label lbTitle;
		protected TextBox tbKeyWord;
		protected HtmlInputHidden tbKeyWord2;
		protected DropDownList ddlUnitList;
		protected LinkButton lbnSearch;
		protected DataGrid dgUserList;
		protected LinkButton lbnAdd;
		protected LinkButton lbnOut;

		/// <summary>
		/// Defaults used when the query string lacks MID or ID.
		/// </summary>
		private int MID = -1;
		private int ID = -1;
		private int CenterUnit_ID = -1;

		/// <summary>
		/// IsLocked is assigned only during the first load; on postbacks it keeps its false
		/// default.
		/// </summary>
		public bool IsUpdateRight = false;
		public bool IsLocked = false;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"]);
			}
			ICheck.CheckModule(MID, true); 

			if(Request.QueryString["ID"] != null)
			{
				ID = int.Parse(Request.QueryString["ID"]);
			}     

			// Read on every request; InitDDLUnit compares it with the user's unit to decide
			// whether to filter the unit list.
			CenterUnit_ID = Center.CenterUnit_ID;

			if (!IsPostBack)
			{
                string szTitle = "";

				//取得模块名称
				string szModuleName = Module.ModuleName_Get(MID);

                //取得年级名称
				string szGradeName = "";
				// Only the first row is read; if none exists the grade name stays empty.
				System.Data.SqlClient.SqlDataReader drOrginfo = Organization.OrgInfo_GetSingle(ID);
				if(drOrginfo.Read())
				{
					szGradeName = drOrginfo["OrganizationName"].ToString();
				}
				drOrginfo.Close();

				if(szModuleName != null && szGradeName != null)
					szTitle = szModuleName + "--" + szGradeName;
					
				lbTitle.Text = szTitle;

				OperateLog.OperateLog_Add(false, 0, "查看了\"" + szTitle + "\"的学生列表");

                //生成校区列表
				InitDDLUnit();

                // With no units the three buttons are disabled, but the grid is still bound, using
                // unit id -1.
                if (ddlUnitList.Items.Count > 0)
                {
                    //用户是否可以修改
                    IsLocked = eduOrganization.GradeOrgIsLocked_Get(ID);
                    
                    lbnSearch.Enabled = true;
                    lbnAdd.Enabled = !IsLocked;
                    lbnOut.Enabled = !IsLocked;

                    // UID restores a previously chosen unit, such as the one this page passes to
                    // StudentAdd.
                    if (Request.QueryString["UID"] != null)
                    {
                        ddlUnitList.SelectedValue = Request.QueryString["UID"].ToString();
                    }
                }
                else
                {
                    lbnSearch.Enabled = false;
                    lbnAdd.Enabled = false;
                    lbnOut.Enabled = false;
                }
				
				//生成学生列表				
				InitDG();
			}
		}

		private void InitDDLUnit()
		{
            // Stays 0 if the grade organization row is not found.
            int iSGrade_ID = 0;
			System.Data.SqlClient.SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(ID);
			if(dr.Read())
			{
				iSGrade_ID = System.Convert.ToInt32(dr["SGrade_ID"]);
			}
			dr.Close();

            int iCurrentUnit_ID = ICurrent.Unit_ID;

            System.Data.DataTable dt = eduCenter.CenterUnit_GetListBySGrade("", iSGrade_ID);


            // A user whose unit is not the center unit sees only their own unit's row; a center
            // unit user sees every unit offered for the grade.
            if (iCurrentUnit_ID != CenterUnit_ID)
            {
                // Walking from the last row down means RemoveAt never shifts rows not yet checked.
                // For rows [A,B,C], removing C and then B leaves A at index 0.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    if (dt.Rows[i]["Unit_ID"].ToString() != iCurrentUnit_ID.ToString())
                    {
                        dt.Rows.RemoveAt(i);
                        dt.AcceptChanges();
                    }
                }
            }

			ddlUnitList.DataSource = dt;
			ddlUnitList.DataValueField = "Unit_ID";
			ddlUnitList.DataTextField = "UnitName";

			ddlUnitList.DataBind();
		}

        private System.Data.DataTable StudentGetList()
        {
            // Restores the last searched keyword into the text box, so the list reflects the
            // search actually run.
            tbKeyWord.Text = tbKeyWord2.Value;

            System.Data.DataTable dt = new System.Data.DataTable();

            // Stays -1 when the unit list is empty, and is passed on as such.
            int iUnit_ID = -1;
            if (ddlUnitList.Items.Count > 0)
                iUnit_ID = System.Convert.ToInt32(ddlUnitList.SelectedItem.Value);

            System.Data.DataTable dtClass = eduOrganization.ClassOrg_GetList(ID, iUnit_ID);

            //生成学生表
            if (dtClass.Rows.Count > 0)
            {
                int iOrg_ID = System.Convert.ToInt32(dtClass.Rows[0]["Organization_ID"]);
                string szClassName = dtClass.Rows[0]["OrganizationName"].ToString();
                // Spaces in the keyword become %, so "li ming" is sent as "li%ming".
                dt = eduUsers.Student_GetList(iOrg_ID, tbKeyWord.Text.Replace(" ", "%"), iUnit_ID);
                dt.Columns.Add("ClassName", System.Type.GetType("System.String"));
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["ClassName"] = szClassName;
                }
            }
            // Starts at 1 because row 0 already seeded the result table.
            for (int i = 1; i < dtClass.Rows.Count; i++)
            {
                int iOrg_ID = System.Convert.ToInt32(dtClass.Rows[i]["Organization_ID"]);
                string szClassName = dtClass.Rows[i]["OrganizationName"].ToString();
                System.Data.DataTable dtStu = eduUsers.Student_GetList(iOrg_ID, tbKeyWord.Text.Replace(" ", "%"), iUnit_ID);
                dtStu.Columns.Add("ClassName", System.Type.GetType("System.String"));
                for (int j = 0; j < dtStu.Rows.Count; j++)
                {
                    dtStu.Rows[j]["ClassName"] = szClassName;
                }

                foreach (System.Data.DataRow dtRow in dtStu.Rows)
                {
                    // ItemArray copies values by position. This depends on each class table having
                    // the same column order, with ClassName added last.
                    dt.Rows.Add(dtRow.ItemArray);
                }
            }

            return dt;
        }

		private void InitDG()
		{
            dgUserList.DataSource = StudentGetList();
			dgUserList.DataKeyField = "Student_ID";
			
			// IInterface.PagerMode chooses numeric page links over next/previous links.
			dgUserList.PagerStyle.Mode = (BasePlate.IInterface.PagerMode) ? PagerMode.NumericPages : PagerMode.NextPrev;
			dgUserList.PageSize = BasePlate.IInterface.PageSize;

			dgUserList.DataBind();
		}

        protected void lbnSearch_Click(object sender, System.EventArgs e)
        {
            string szKeyWord = tbKeyWord.Text;

            // Only a non-blank keyword is logged.
            if (szKeyWord.Trim().Length > 0)
            {
                OperateLog.OperateLog_Add(false, 1, "搜索了\"" + lbTitle.Text + "\"的学生列表(关键字:" + szKeyWord + ")");
            }

            tbKeyWord2.Value = tbKeyWord.Text;
            // Resets to page 0 so that a shorter result is not requested at a page index that no
            // longer exists.
            dgUserList.CurrentPageIndex = 0;
            InitDG();
        }

		protected void dgUserList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			// The grid holds no data across postbacks, so every page change rebinds it from
			// StudentGetList.
			dgUserList.CurrentPageIndex = e.NewPageIndex; 
			InitDG();
		}

		protected void dgUserList_ItemCommand(object source, DataGridCommandEventArgs e)
		{            
            // Header, footer and pager items have a negative ItemIndex, so commands from them are
            // ignored.
            if (e.Item.ItemIndex < 0)
                return;

			int iID = int.Parse(dgUserList.DataKeys[e.Item.ItemIndex].ToString());

            int iClass_ID = -1;
            // Stays -1 when the row has no lbClass_ID label or its text is empty.
            Label lbClass_ID = (Label)dgUserList.Items[e.Item.ItemIndex].FindControl("lbClass_ID");
            if (lbClass_ID != null)
            {
                if (lbClass_ID.Text.Length > 0)
                    iClass_ID = int.Parse(lbClass_ID.Text);
            }
    
			switch(e.CommandName)
			{
				case "Edit":
					Response.Redirect("StudentEdit.aspx?MID=" + MID.ToString() + "&OID=" + iClass_ID.ToString() + "&ID=" + iID.ToString());
					break;
				case "Delete":

                    //取得学生编号
                    string szStudentNo = "";
                    Label lbStudentNo = (Label)e.Item.FindControl("lbStudentNo");
                    if (lbStudentNo != null)
                        szStudentNo = lbStudentNo.Text;

					string szStudentName = "";
					Label lbStudentName = (Label)e.Item.FindControl("lbStudentName");
					if (lbStudentName != null)
						szStudentName = lbStudentName.Text;

					OperateLog.OperateLog_Add(false, 5, "删除了学生\"" + szStudentName + "(ID:" + iID.ToString() + "编号:" + szStudentNo + ")\"");

					bool bDelParentPage = false;
					// Deleting the only row of the last page, when that page is not the first,
					// moves back one page. For example, with 3 pages, index 2 holding 1 item
					// becomes index 1, so the rebind does not land on a removed page.
					if(dgUserList.CurrentPageIndex > 0 && dgUserList.CurrentPageIndex == dgUserList.PageCount - 1)
					{
						bDelParentPage = true;
					}

					if(bDelParentPage && e.Item.ItemIndex == 0 && dgUserList.Items.Count == 1)
					{
						dgUserList.CurrentPageIndex = dgUserList.CurrentPageIndex - 1;
					}

					//删除学生
                    eduUsers.Student_Delete(iID);
					
					//删除学生用户
					CheckBox cbDelUser = (CheckBox)e.Item.FindControl("cbDelUser");
					// User accounts are deleted only when the row's checkbox is ticked and
					// lbUser_ID holds a non-blank id.
					if(cbDelUser != null)
					{
						if(cbDelUser.Checked)
						{
							Label lbUser_ID =  (Label)e.Item.FindControl("lbUser_ID");
							if(lbUser_ID != null)
							{
								if(lbUser_ID.Text.Trim().Length > 0)
								{
									int iUser_ID = int.Parse(lbUser_ID.Text);
                                    // Parent_Get is called before User_Delete(iUser_ID), while the
                                    // student's user still exists, and that parent is deleted
                                    // first.
                                    Users.User_Delete(eduUsers.Parent_Get(iUser_ID));
									Users.User_Delete(iUser_ID);
								}
							}
						}
					}

					break;
			}
			// Runs after Delete and after any unmatched command; the Edit case never reaches it,
			// because Response.Redirect ends the response.
			InitDG();
		}

		protected void lbnAdd_Click(object sender, System.EventArgs e)
		{
            // Sends the grade id and the chosen unit as UID, so the list can be restored to that
            // unit.
            Response.Redirect("StudentAdd.aspx?MID=" + MID.ToString() + "&Grade_ID=" + ID.ToString() + "&UID=" + ddlUnitList.SelectedItem.Value);
		}

		protected void lbnOut_Click(object sender, System.EventArgs e)
		{
            // Only these columns are kept in the export.
            string[] szCols = new string[]{ "StudentNo", 
                                            "StudentName", 
                                            "ClassName"};

            System.Data.DataTable dt = StudentGetList();

            // Columns are removed from the end so that RemoveAt does not shift columns still to be
            // checked.
            for (int i = dt.Columns.Count - 1; i >= 0; i--)
            {
                bool bRemove = true;
                string szColumn = dt.Columns[i].ColumnName;
                foreach (string szCol in szCols)
                {
                    if (szColumn == szCol)
                    {
                        bRemove = false;
                        break;
                    }
                }
                if (bRemove)
                {
                    dt.Columns.RemoveAt(i);
                }
            }

            ITool.OutCsv(dt);
        
			// Hiding the page stops its controls from rendering after the CSV output.
			this.Page.Visible = false;
		}
	}
}
