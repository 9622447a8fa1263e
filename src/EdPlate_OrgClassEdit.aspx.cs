/*
 * Serves a form that adds a class under a parent organization or edits an existing one, as chosen
 * by the query string. Page_Load reads MID, PID and ID, then enables the submit button only when
 * the parent grade is not locked and the right check passes. On first load it fills the type and
 * class-number lists before InitInfo, because InitInfo selects values in those lists.
 * lbnSubmit_Click writes the organization record, then the class record, then redirects back to
 * the grade/class list.
 */
using System;
using System.Data.SqlClient;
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
    /// 班级编辑
    /// </summary>
    public partial class EduPlate_OrgClassEdit : System.Web.UI.Page
    {
        public int CheckMID = 104;           //总模块ID

        /// <summary>
        /// MID is only carried through to the redirect URL after a save.
        /// </summary>
        private int MID = -1;

        /// <summary>
        /// PID feeds the lock check and both list sources, and in add mode it also feeds the parent
        /// read in InitInfo; it stays -1 if the query lacks it.
        /// </summary>
        private int PID = -1;                   //父级ID

        /// <summary>
        /// ID stays -1 when absent, which is the add case; InitInfo treats a value above zero as
        /// edit mode.
        /// </summary>
        private int ID = -1;                    //ID

        private string Title = "添加班级";



        /// <summary>
        /// 页面载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                // Each query value must be numeric, since int.Parse throws on anything else before
                // the page does any work.
                MID = int.Parse(Request.QueryString["MID"]);
            }

            if (Request.QueryString["PID"] != null)
            {
                PID = int.Parse(Request.QueryString["PID"]);
            }

            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);

                Title = "编辑班级";
            }

            // This runs on every request, postbacks included, so the button state follows the
            // current lock and right.
            bool GradeLocked = eduOrganization.GradeOrgIsLocked_Get(PID);
            lbnSubmit.Enabled = (!GradeLocked) && BasePlate.ICheck.CheckRight(CheckMID, 2, true);

            if (!IsPostBack)
            {

                // Both lists must be bound before InitInfo, which sets their SelectedValue.
                InitDDL();
                InitDDLClassNo();

                InitInfo();



                lbTitle.Text = Title;
            }
        }

        /// <summary>
        /// 班级类型初始化
        /// </summary>
        private void InitDDL()
        {
            ddlOrgTypeList.DataSource = BasePlate.Organization.ChildType_GetList(PID);
            ddlOrgTypeList.DataValueField = "OrgType_ID";
            ddlOrgTypeList.DataTextField = "OrgTypeName";
            ddlOrgTypeList.DataBind();
        }

        private void InitDDLClassNo()
        {
            ddlClassNo.DataSource = eduOrganization.ClassNo_GetList(PID);
            ddlClassNo.DataValueField = "Value";
            ddlClassNo.DataTextField = "Text";
            ddlClassNo.DataBind();
        }

        private void InitInfo()
        {
            SqlDataReader reader;

            //如果是编辑，初始化信息
            if (ID > 0)
            {
                // Edit mode: the fields come from the class record, and the reader is closed after
                // the branch whether or not a row was found.
                reader = eduOrganization.ClassOrgInfo_GetSingle(ID);
                if (reader.Read())
                {
                    tbClassName.Text = reader["OrganizationName"].ToString();

                    ddlOrgTypeList.SelectedValue = reader["OrgType_ID"].ToString();

                    rblIsVirtual.SelectedValue = (bool)reader["IsVirtual"] ? "1" : "0";

                    // The stored class number is inserted as the first item so it can be selected
                    // even if ClassNo_GetList no longer offers it; for example, a stored "3"
                    // becomes item 0 and is selected.
                    string myClassNo = reader["ClassNo"].ToString();
                    ListItem li = new ListItem(myClassNo, myClassNo);
                    ddlClassNo.Items.Insert(0, li);
                    ddlClassNo.SelectedValue = myClassNo;

                    // When editing, the class number and the virtual flag cannot be changed.
                    ddlClassNo.Enabled = false;
                    rblIsVirtual.Enabled = false;


                    BasePlate.OperateLog.OperateLog_Add(false, 2, "查看了班级\"" + tbClassName.Text + "\"的信息");
                }
                reader.Close();
            }
            else
            {
                // Add mode: a virtual parent forces the new class to be virtual and locks that
                // choice; a non-virtual parent leaves the radio list as the markup sets it.
                reader = BasePlate.Organization.OrgInfo_GetSingle(PID);
                if (reader.Read())
                {

                    bool IsVirtual = bool.Parse(reader["IsVirtual"].ToString());
                    if (IsVirtual)
                    {
                        rblIsVirtual.Enabled = false;
                        rblIsVirtual.SelectedValue = "1";
                    }
                }
                reader.Close();
            }
        }

        /// <summary>
        /// 保存或修改班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            string Name = tbClassName.Text;
            // These selected values come from the lists bound on first load and kept in view
            // state; both type and virtual values must parse as integers.
            int OrgType = int.Parse(ddlOrgTypeList.SelectedItem.Value);
            int IsVirtual = int.Parse(rblIsVirtual.SelectedItem.Value);
            string sClassNo = ddlClassNo.SelectedItem.Value;

            int Unit_ID = BasePlate.ICurrent.Unit_ID;

            // ID keeps its default of -1 without a query value, which selects the add path.
            if (ID < 0)
            {
                // The organization row is created first because the Org_ID it returns keys the
                // class record and the log entry that follow.
                int Org_ID = BasePlate.Organization.Organization_Add(PID, OrgType, Name, Unit_ID, IsVirtual);

                eduOrganization.ClassOrg_Add(Org_ID, PID, Name, sClassNo, Unit_ID);

                BasePlate.OperateLog.OperateLog_Add(false, 3, "添加了班级\"" + Name + "(ID:" + Org_ID.ToString() + ")\"");
            }
            else
            {
                BasePlate.Organization.Organization_Save(ID, OrgType, Name, Unit_ID, IsVirtual);

                eduOrganization.ClassOrg_Save(ID, Name, sClassNo, Unit_ID);

                BasePlate.OperateLog.OperateLog_Add(false, 4, "保存或修改了组织\"" + Name + "(ID:" + ID.ToString() + ")\"");
            }

            // Only MID is carried back to the list page.
            Response.Redirect("OrgGradeClass.aspx?MID=" + MID.ToString());
      
        }

    }
}
