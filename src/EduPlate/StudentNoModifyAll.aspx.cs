/*
 * Changes the student numbers of a whole grade using a one-character prefix. The ID query value
 * names a class; on first load its grade is looked up and kept in view state. The OK button then
 * passes that grade and the prefix to eduUsers.StudentNo_ModifyAll and returns to the
 * StudentNoGenarate page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace EduPlate.EduPlate
{
    public class StudentNoModifyAll : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbPrefix;
        protected Label lbErrorMessage;
        protected LinkButton lbnOK;
        protected LinkButton lbnBack;

        private int MID = -1;
        private int ID = -1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"].ToString());
            }

            BasePlate.ICheck.CheckModule(MID, true);

            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"].ToString());
            }

            if (!IsPostBack)
            {
                // If the class has no grade (Grade_ID <= 0), a message is written and Response.End
                // stops the request, so nothing below it runs.
                int Grade_ID = IEdu.ClassGradeID_Get(ID);
                if (Grade_ID <= 0)
                {
                    Response.Write("对不起！找不到指定年级的信息！");
                    Response.End();
                }
                // Stored as a string, so the OK postback can read the grade without another
                // lookup.
                ViewState["Grade_ID"] = Grade_ID.ToString();

                lbTitle.Text = "更改【" + IEdu.GradeName_Get(Grade_ID) + "】全年级学生学号";
            }
        }

        protected void lbnOK_Click(object sender, EventArgs e)
        {
            string strPrefix = tbPrefix.Text.Trim();
            // After trimming, the prefix must be exactly one character and pass
            // BasePlate.ITool.IsLoginID; e.g. "AB" or an empty box is refused with the error
            // label.
            if (strPrefix.Length != 1 || !BasePlate.ITool.IsLoginID(strPrefix))
            {
                lbErrorMessage.Text = "请填入一个合适的字符！";
            }
            else
            {
                lbErrorMessage.Text = "";

                eduUsers.StudentNo_ModifyAll(int.Parse(ViewState["Grade_ID"].ToString()), strPrefix);
                // lbTitle.Text, restored from view state on postback, supplies the grade name for
                // the log entry.
                BasePlate.OperateLog.OperateLog_Add(false, 4, lbTitle.Text + "(前缀为'" + strPrefix + "')");
                Response.Redirect("StudentNoGenarate.aspx?MID=" + MID.ToString() + "&ID=" + ID.ToString());
            }
        }

        protected void lbnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("StudentNoGenarate.aspx?MID=" + MID.ToString() + "&ID=" + ID.ToString());
        }
    }
}
