/*
 * Student search page for the module whose ID arrives as MID. Users pick a grade, or the -1 "all
 * grades" entry, and a keyword, and the search runs within the current unit and fills a paged
 * DataGrid. Row commands redirect to the edit, move-log or view pages and pass along the grade and
 * keyword. When both Keyword and Grade_ID are in the query string, the first load runs the search
 * at once and restores the previous results.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welsara;

namespace EduPlate.EduPlate
{
    public class XJQuery : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbKeyword;
        protected Button btSearch;
        protected Label lbMessage;
        protected HtmlTable tableView;
        protected DataGrid dgStudent;
        protected DropDownList ddlGrade;

        private int MID = -1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                // MID stays -1 without a query value. It is also used as the module to check and
                // the title source.
                MID = Int32.Parse(Request.QueryString["MID"]);
            }
            BasePlate.ICheck.CheckModule(MID, true);

            if (!IsPostBack)
            {
                //删除导入信息权限控制
                if (!BasePlate.lcc.LCCheckSubPlate(65))
                {
                    // Column 7 is hidden when the subplate 65 check fails, so this depends on the
                    // column order in the markup.
                    dgStudent.Columns[7].Visible = false;
                }

                lbTitle.Text = BasePlate.Module.ModuleName_Get(MID);

                InitDDLGrade();

                // With no grades, search is disabled. With grades but without both query values,
                // nothing is listed until the button is pressed.
                if (ddlGrade.Items.Count > 0)
                {
                    if (Request.QueryString["Keyword"] != null && Request.QueryString["Grade_ID"] != null)
                    {
                        tbKeyword.Text = Request.QueryString["Keyword"].ToString();
                        // Setting SelectedValue to a value that is not in the list throws
                        // ArgumentOutOfRangeException.
                        ddlGrade.SelectedValue = Request.QueryString["Grade_ID"].ToString();
                        InitDG();
                    }
                }
                else
                {
                    btSearch.Enabled = false;
                }
            }
        }


        private void InitDDLGrade()
        {
            ddlGrade.DataSource = IEdu.Grade_GetList();
            ddlGrade.DataTextField = "FullGradeName";
            ddlGrade.DataValueField = "Organization_ID";
            ddlGrade.DataBind();

            if (ddlGrade.Items.Count > 0)
            {
                // The "all grades" entry with value -1 is added only when real grades exist, so an
                // empty list stays empty and Page_Load can still disable search.
                ddlGrade.Items.Insert(0, new ListItem("所有年级", "-1"));
            }
        }

        /// <summary>
        /// Requeries the database on each call and rebinds. The grid shows the page set in
        /// CurrentPageIndex by the caller, and either the grid or the no-result message is shown.
        /// </summary>
        private void InitDG()
        {
            int Grade_ID = int.Parse(ddlGrade.SelectedValue);

            dgStudent.PagerStyle.Mode = (BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev);
            dgStudent.PageSize = BasePlate.IInterface.PageSize;
            dgStudent.DataSource = eduUsers.StudentSearch_GetList(Grade_ID, tbKeyword.Text.Trim(), BasePlate.ICurrent.Unit_ID);
            dgStudent.DataKeyField = "Student_ID";
            dgStudent.DataBind();

            if (dgStudent.Items.Count > 0)
            {
                lbMessage.Visible = false;
                tableView.Visible = true;
            }
            else
            {
                lbMessage.Text = "对不起！查不到符合要求的学生！";
                lbMessage.Visible = true;
                tableView.Visible = false;
            }
            
        }

        protected void btSearch_Click(object sender, EventArgs e)
        {
            // A blank keyword does nothing, with no log entry and no search, and the grid keeps
            // its last state.
            if (tbKeyword.Text.Trim().Length > 0)
            {
                BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + lbTitle.Text + "\"的学生列表[关键字：" + tbKeyword.Text.Trim() + "]");
                InitDG();
            }
        }

        protected void dgStudent_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            dgStudent.CurrentPageIndex = e.NewPageIndex;
            InitDG();
        }

        protected void dgStudent_ItemCommand(object sender, DataGridCommandEventArgs e)
        {
            // Header, footer and pager items have a negative ItemIndex and carry no student.
            if (e.Item.ItemIndex < 0)
                return;

            // The student ID comes from DataKeys and the class ID from the row's lbClass_ID label.
            // OID stays -1 when the label is missing, and an empty label makes int.Parse throw.
            int MyID = int.Parse(dgStudent.DataKeys[e.Item.ItemIndex].ToString());
            int OID = -1;
            Label lbClass_ID = (Label)dgStudent.Items[e.Item.ItemIndex].FindControl("lbClass_ID");
            if (lbClass_ID != null)
            {
                OID = int.Parse(lbClass_ID.Text);
            }
            switch (e.CommandName)
            {
                case "Edit":
                    // The keyword is URL-encoded, while the grade value is appended as is.
                    // Commands other than the three below do nothing.
                    Response.Redirect("StudentEdit.aspx?MID=" + MID.ToString() + "&OID=" + OID.ToString() + "&ID=" + MyID.ToString() + "&Grade_ID=" + ddlGrade.SelectedValue+"&Keyword="+Server.UrlEncode(tbKeyword.Text.Trim()));
                    break;
                case "Move":
                    Response.Redirect("StudentMoveLog.aspx?MID=" + MID.ToString() + "&OID=" + OID.ToString() + "&ID=" + MyID.ToString());
                    break;
                case "View":
                    Response.Redirect("XJView.aspx?MID=" + MID.ToString() + "&Student_ID=" + MyID.ToString() + "&Class_ID=" + OID.ToString() + "&Grade_ID=" + ddlGrade.SelectedValue + "&Keyword=" + Server.UrlEncode(tbKeyword.Text.Trim()));
                    break;
            }
        }
    }
}
