/*
 * Lists historical teacher records for the unit, filtered by a year and optional month parsed from
 * the ID query value and by a keyword. Page_Load checks the right and parses MID and ID, then on
 * first load builds the title and binds the grid. The searched keyword is kept in the hidden field
 * tbKeyWord2, and InitDG copies it into the text box before every query. As a result, paging and
 * row commands reuse the last searched keyword rather than text typed but not submitted.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Goodo.Utils;


namespace EduPlate
{
    /// <summary>
    /// 教师列表
    /// </summary>
    public partial class EduPlate_UserTeacherHistory : System.Web.UI.Page
    {
        public int CheckMID = 203;           //总模块ID

        private int MID = -1;

        /// <summary>
        /// Year and Month stay -1 when ID is absent or has no month part, and the title adds each
        /// one only when it is positive.
        /// </summary>
        private int Year = -1;
        private int Month = -1;

        /// <summary>
        /// 页面载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            BasePlate.ICheck.CheckRight(CheckMID, true);

            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }

            if (Request.QueryString["ID"] != null)
            {
                string tmpTerm = Request.QueryString["ID"];

                if (tmpTerm.Length > 0)
                {
                    // A leading minus sign is dropped; for example, ID "-12347" becomes "12347",
                    // which gives Year 1234 and month text "7".
                    if (tmpTerm.Substring(0, 1) == "-") tmpTerm = tmpTerm.Substring(1);
                }

                // At least four characters must remain after the sign; the first four are parsed
                // as the year, and the rest, if any, as the month.
                Year = int.Parse(tmpTerm.Substring(0, 4));
                string tmpMonth = tmpTerm.Substring(4);

                if (tmpMonth.Length > 0)
                {
                    // One leading zero is removed before parsing; for example, "07" becomes "7".
                    if (tmpMonth.Substring(0, 1) == "0") tmpMonth = tmpMonth.Substring(1);
                    Month = int.Parse(tmpMonth);
                }
            }


            if (!IsPostBack)
            {
                string Title = "";
                string ModuleName= BasePlate.Module.ModuleName_Get(MID);
                if (ModuleName != null) Title = ModuleName;

                if (Year > 0) Title += " -- " + Year.ToString() + "年";
                if (Month > 0) Title += Month.ToString() + "月";

                lbTitle.Text = Title;
                BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + Title + "\"的教师列表");

                InitDG();
            }
        }

        private void InitDG()
        {
            // Restores the last searched keyword from the hidden field, overwriting any text typed
            // since.
            tbKeyWord.Text = tbKeyWord2.Value;

            // Spaces in the keyword are replaced by %, so "a b" is passed as "a%b".
            dgUserList.DataSource = eduUsers.TeacherHistory_GetList2(Year,Month,tbKeyWord.Text.Replace(" ", "%"), BasePlate.ICurrent.Unit_ID);
            dgUserList.DataKeyField = "Teacher_ID";

            dgUserList.PagerStyle.Mode = (BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev);

            dgUserList.PageSize = BasePlate.IInterface.PageSize;

            dgUserList.DataBind();
        }



        /// <summary>
        /// lbnSearch按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnSearch_Click(object sender, EventArgs e)
        {
            string tempKeyWord = tbKeyWord.Text;
            if (tempKeyWord.Trim().Length > 0)
            {
                BasePlate.OperateLog.OperateLog_Add(false, 1, "搜索了\"" + lbTitle.Text + "\"的教师列表(关键字:" + tempKeyWord + ")");
            }

            // The keyword is saved for later InitDG calls, and paging restarts at page 0 because a
            // new filter can return fewer pages.
            tbKeyWord2.Value = tbKeyWord.Text;
            dgUserList.CurrentPageIndex = 0;
            InitDG();
        }

        /// <summary>
        /// dgUserList
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgUserList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // The grid is rebound with the new index because its data is queried again on each
            // bind.
            dgUserList.CurrentPageIndex = e.NewPageIndex;
            InitDG();
        }

        /// <summary>
        /// dgUserList
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgUserList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.Item.ItemIndex < 0) return;

            int ID = int.Parse(dgUserList.DataKeys[e.Item.ItemIndex].ToString());

            // OID comes from the row's lbOrganization label and must be numeric; it stays -1 if
            // the row has no such label.
            int OID = -1;
            Label lbOID = (Label)e.Item.FindControl("lbOrganization");
            if (lbOID != null) OID = int.Parse(lbOID.Text);
            switch (e.CommandName)
            {
                case "View":
                    // Response.Redirect ends the request by default, so the InitDG below runs only
                    // for other command names.
                    Response.Redirect("UserTeacherHistoryView.aspx?MID=" + MID + "&OID=" + OID.ToString() + "&ID=" + ID.ToString());
                    break;
                case "Move":
                    Response.Redirect("UserTeacherHistoryMove.aspx?MID=" + MID + "&OID=" + OID.ToString() + "&ID=" + ID.ToString());
                    break;
            }
            InitDG();
        }


    }
}
