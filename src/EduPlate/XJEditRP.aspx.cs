/*
 * Shows, adds or edits one student's reward or punishment entry, as chosen by query-string values
 * read in Page_Load. On first load it loads the student's name and the entry; RPType in ViewState
 * sets the title wording and is replaced by the stored value when an entry ID is given. With Audit
 * at -1 the fields are read-only, the OK row is hidden and, if a comparison entry CID is given,
 * fields that differ from it are tinted. lbnOK_Click validates three fields, adds a new entry or
 * saves an edited one only when something changed, logs it and returns to the student's log page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EduPlate.EduPlate
{
    public class XJEditRP : System.Web.UI.Page
    {
        #region 控件
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbRPDate;
        protected TextBox tbRPPlace;
        protected TextBox tbDescript;
        protected LinkButton lbnOK;
        protected HtmlTable tbOK;
        #endregion

        #region 属性
        int MID = -1;              // 菜单ID

        int RP_ID = -1;            // 奖惩ID
        int CRP_ID = -1;            // 对照奖惩ID
        int Audit = -1;             // 审核状态 等于-1表示状态只读

        int Student_ID = -1;


        #endregion

        #region 页面
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"].ToString());
            }
            BasePlate.ICheck.CheckModule(this.MID, true);

            if (Request.QueryString["Audit"] != null)
            {
                Audit = int.Parse(Request.QueryString["Audit"].ToString());
            }
            if (Request.QueryString["ID"] != null)
            {
                RP_ID = int.Parse(Request.QueryString["ID"].ToString());
            }
            if (Request.QueryString["CID"] != null)
            {
                CRP_ID = int.Parse(Request.QueryString["CID"].ToString());
            }
            if (Request.QueryString["Student_ID"] != null)
            {
                Student_ID = int.Parse(Request.QueryString["Student_ID"].ToString());
            }
            if (Request.QueryString["RPType"] != null)
            {
                // Stored in ViewState on every request so it survives postbacks; for an existing
                // entry InitInfo overwrites it with the stored value.
                ViewState["RPType"] = Request.QueryString["RPType"].ToString();
            }

            if (!IsPostBack)
            {
                // Defaults to empty so the title and log messages still build when the student
                // lookup returns no row.
                ViewState["StudentName"] = "";
                System.Data.SqlClient.SqlDataReader dr = IEdu.StudentInfo_Get(Student_ID);
                if (dr.Read())
                {
                    ViewState["StudentName"] = dr["StudentName"].ToString();
                }
                dr.Close();

                this.InitInfo();
                // ViewState["RPType"] must be set by now, from the query string or InitInfo, or
                // ToString on null throws; "1" picks the reward wording, anything else the
                // punishment wording.
                lbTitle.Text = (this.ViewState["RPType"].ToString() == "1" ? "所获奖励" : "所受处分") + "信息 -- " + ViewState["StudentName"].ToString();
                if (RP_ID > 0)
                {
                    // Title is the Page.Title property; only viewing an existing entry is logged.
                    BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + Title + "\"");
                }
            }

        }
        private void InitInfo()
        {
            if (RP_ID > 0)
            {
                System.Data.SqlClient.SqlDataReader dr = eduXJ.RPInfo_GetSingle(RP_ID);
                if (dr.Read())
                {
                    // The stored RPType is read as a boolean string: "True" maps to "1", anything
                    // else to "0".
                    this.ViewState["RPType"] = dr["RPType"].ToString() == "True" ? "1" : "0";
                    tbRPDate.Text = dr["RPDate"].ToString();
                    tbRPPlace.Text = dr["RPPlace"].ToString();
                    tbDescript.Text = dr["Descript"].ToString();

                }
                dr.Close();
            }
            // Read-only mode: inputs locked and the OK table hidden, so lbnOK_Click cannot be
            // reached from this view.
            if (Audit == -1)
            {
               tbRPDate.ReadOnly = true;
               tbRPPlace.ReadOnly = true;
               tbDescript.ReadOnly = true;
               tbOK.Visible = false;

               // Compares the loaded texts with the CID entry; each field whose text differs gets
               // a LightYellow background.
               if (CRP_ID > 0)
               {
                   System.Data.SqlClient.SqlDataReader dr = eduXJ.RPInfo_GetSingle(CRP_ID);
                   if (dr.Read())
                   {
                       if (tbRPDate.Text != dr["RPDate"].ToString())
                            tbRPDate.BackColor = System.Drawing.Color.LightYellow;

                       if (tbRPPlace.Text != dr["RPPlace"].ToString())
                            tbRPPlace.BackColor = System.Drawing.Color.LightYellow;

                       if (tbDescript.Text != dr["Descript"].ToString())
                            tbDescript.BackColor = System.Drawing.Color.LightYellow;
                   }
                   dr.Close();
               }
            }

        }
        #endregion

        #region 按钮处理
        protected void lbnOK_Click(object sender, System.EventArgs e)
        {
            string RPDate = tbRPDate.Text.Trim();
            // Each check writes an alert script and returns before saving, so the first empty
            // field stops the submit.
            if (RPDate.Length <= 0)
            {
                Response.Write("<script>alert('请填入时间！');</script>");
                tbRPDate.Focus();
                return;
            }
            string RPPlace = tbRPPlace.Text.Trim();
            if (RPPlace.Length <= 0)
            {
                Response.Write("<script>alert('请填入地点！');</script>");
                tbRPPlace.Focus();
                return;
            }
            string Descript = tbDescript.Text.Trim();
            if (Descript.Length <= 0)
            {
                Response.Write("<script>alert('请填入具体描述！');</script>");
                tbDescript.Focus();
                return;
            }

            // A missing or non-positive ID means a new entry.
            if (RP_ID <= 0)        // 是添加
            {
                int rp_id = eduXJ.RPLog_Add(Student_ID, RPDate, RPPlace, Descript, int.Parse(ViewState["RPType"].ToString()), Audit, BasePlate.ICurrent.User_ID, BasePlate.ICurrent.UserName);
                if (rp_id > 0)
                {
                    BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Add, "添加了学生[" + ViewState["StudentName"].ToString() + "]所受" + (ViewState["RPType"].ToString() == "1" ? "奖励" : "处分") + "信息[RPLog_ID=" + rp_id.ToString() + "]");
                }
                
            }
            else
            {
                bool IsChange = false;
                System.Data.SqlClient.SqlDataReader dr = eduXJ.RPInfo_GetSingle(RP_ID);
                // If the stored entry cannot be read, IsChange stays false and nothing is saved,
                // though the redirect still happens.
                if (dr.Read())
                {
                    // Plain string comparison with the stored text; any one differing field
                    // triggers the save, identical input skips RPLog_Save and its log entry.
                    if (RPDate != dr["RPDate"].ToString()) IsChange = true;
                    if (RPPlace != dr["RPPlace"].ToString()) IsChange = true;
                    if (Descript != dr["Descript"].ToString()) IsChange = true;
                }
                dr.Close();

                if( IsChange )
                {
                    int rp_id = eduXJ.RPLog_Save(Student_ID, RPDate, RPPlace, Descript, int.Parse(ViewState["RPType"].ToString()), Audit, BasePlate.ICurrent.User_ID, BasePlate.ICurrent.UserName, RP_ID);
                    if (rp_id > 0)
                    {
                        BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Modify, "修改了学生[" + ViewState["StudentName"].ToString() + "]所受" + (ViewState["RPType"].ToString() == "1" ? "奖励" : "处分") + "信息[RPLog_ID=" + rp_id.ToString() + "]");
                    }
                }
            }
            // Reached on every path past validation, whether or not anything was written.
            Response.Redirect("XJEditLog.aspx?MID=" + MID.ToString() + "&Student_ID=" + Student_ID.ToString());
        }
        #endregion
    }
}
