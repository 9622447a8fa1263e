/*
 * Lists the current unit's subjects with keyword search, edit, delete and add links. Page_Load
 * reads MID, enables lbnAdd from a right check, sets IsCenter for the center unit, and on first
 * load sets the title, logs the view and binds the grid. The hidden tbKeyWord2 holds the last
 * searched keyword. InitDG always binds from it, so after a delete the grid follows that keyword
 * rather than unsubmitted textbox text.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EduPlate
{
    public class EduPlate_SubjectList : System.Web.UI.Page
    {
        #region 控件
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbKeyWord;
        protected HtmlInputHidden tbKeyWord2;
        protected LinkButton lbnSearch;
        protected DataGrid dgSubjectList;
        protected LinkButton lbnAdd;
        #endregion
 
        #region 属性
        public int CheckMID = 211;
        private int MID = -1;
        private int ID = -1;

        public bool IsUpdateRight = false;
        /// <summary>
        /// Set only when the current unit is the center unit; false otherwise.
        /// </summary>
        public bool IsCenter = false;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            this.IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID, 2, true);
            lbnAdd.Enabled = this.IsUpdateRight;
            if (BasePlate.ICurrent.Unit_ID == BasePlate.Center.CenterUnit_ID)
            {
                IsCenter = true;
            }
            if (!IsPostBack)
            {
                string strModuleName = "";
                string ModuleName = BasePlate.Module.ModuleName_Get(MID);
                if (ModuleName != null) strModuleName = ModuleName;
                lbTitle.Text = strModuleName;
                BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + strModuleName + "\"的学科列表");

                this.InitDG();
            }
        }
        private void InitDG()
        {
            // Copies the last searched keyword back into the textbox, so text typed but not
            // searched is replaced whenever the grid rebinds.
            this.tbKeyWord.Text = this.tbKeyWord2.Value;
            // Each space becomes %, so the keyword "a b" is passed as "a%b".
            this.dgSubjectList.DataSource = eduCourse.Subject_GetList(tbKeyWord.Text.Replace(" ", "%"), BasePlate.ICurrent.Unit_ID);
            this.dgSubjectList.DataKeyField = "Subject_ID";
            this.dgSubjectList.PagerStyle.Mode = BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            this.dgSubjectList.PageSize = BasePlate.IInterface.PageSize;
            this.dgSubjectList.DataBind();
        }

        protected void lbnSearch_Click(object sender, System.EventArgs e)
        {
            string Keystr = this.tbKeyWord.Text;
            // Only a non-blank keyword is logged, but a blank one is still searched, which clears
            // the filter.
            if (Keystr.Trim().Length > 0)
            {
                BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Search, "搜索了\"" + lbTitle.Text + "\"的学科列表(关键字:" + Keystr + ")");
            }
            this.tbKeyWord2.Value = this.tbKeyWord.Text;
            this.InitDG();
        }
        protected void dgSubjectList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Header, footer and pager rows have a negative ItemIndex, so the handler returns
            // before the DataKeys lookup.
            if (e.Item.ItemIndex < 0) return;

            int Subject_ID = int.Parse(this.dgSubjectList.DataKeys[e.Item.ItemIndex].ToString());

            switch (e.CommandName)
            {
                case "Edit":
                    // Response.Redirect(string) ends the request, so the InitDG call below runs
                    // only after Delete or other commands.
                    Response.Redirect("SubjectEdit.aspx?MID=" + MID.ToString() + "&ID=" + Subject_ID.ToString());
                    break;
                case "Delete":
                    string strName = "";
                    Label lbSubjectName = (Label)e.Item.FindControl("lbSubjectName");
                    if (lbSubjectName != null) strName = lbSubjectName.Text;

                    BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Delete, "删除了学科\"" + strName + "\"");

                    // After the delete, InitDG below rebinds the grid so the removed subject
                    // disappears.
                    eduCourse.Subject_Delete(Subject_ID);
                    break;
            }
            this.InitDG();
        }
        protected void lbnAdd_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("SubjectEdit.aspx?MID=" + MID.ToString());
        }
    }
}
