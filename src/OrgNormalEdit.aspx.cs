/*
 * Adds or edits an ordinary organization under a parent. The query string supplies MID (whose
 * module name heads the title), PID (the parent organization) and, optionally, ID (the
 * organization being edited). A present ID switches the title to edit mode. On first load the type
 * list is bound for the parent before InitInfo runs, because InitInfo selects a value in that
 * list. Submitting adds or saves the record, logs it and redirects to the parent's list.
 */
using BasePlate;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Welsara.Tools;

namespace EduPlate
{
    public partial class EduPlate_OrgNormalEdit : System.Web.UI.Page
    {
        /// <summary>
        /// Rights are checked against this fixed module ID; the MID from the query string only
        /// feeds the title and the return link.
        /// </summary>
        public int CheckMID = 102;//权限模块ID
        private int MID = -1;
        private int PID = -1;
        private int ID = -1;//要编辑的组织ID
        private string Title = "--添加";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["PID"] != null)
            {
                PID = int.Parse(Request.QueryString["PID"]);
            }
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
                Title = "--编辑";
            }

            //权限验证
            lbnSubmit.Enabled = ICheck.CheckRight(CheckMID, 2, true);

            if (!IsPostBack)
            {
                //添加组织类型下拉列表
                InitDDL();

                // This must follow InitDDL, because when editing InitInfo sets SelectedValue on
                // the freshly bound type list.
                InitInfo();

                //初始化标题
                string Module_Name = Module.ModuleName_Get(MID);
                if (Module_Name != null)
                    lbTitle.Text = Module_Name + Title;
            }
        }

        private void InitDDL()
        {
            ddlOrgTypeList.DataSource = eduOrganization.NormalOrgChildType_GetList(PID);
            ddlOrgTypeList.DataValueField = "OrgType_ID";
            ddlOrgTypeList.DataTextField = "OrgTypeName";
            ddlOrgTypeList.DataBind();
        }

        private void InitInfo()
        {
            SqlDataReader myReader;
            //编辑时，获取信息
            if (ID > 0)
            {
                // In edit mode the form is filled from the organization itself, and the virtual
                // flag is shown but locked on this page.
                myReader = Organization.OrgInfo_GetSingle(ID);
                if (myReader.Read())
                {
                    tbOrgName.Text = myReader["OrganizationName"].ToString();
                    ddlOrgTypeList.SelectedValue = myReader["OrgType_ID"].ToString();
                    rblIsVirtual.Enabled = false;
                    // IsVirtual is read as text, such as "True", parsed to bool and mapped to the
                    // radio values "1" or "0".
                    rblIsVirtual.SelectedValue = bool.Parse(myReader["IsVirtual"].ToString()) ? "1" : "0";

                    //记录日志
                    OperateLog.OperateLog_Add(false, EnumOperate_Sort.查.GetHashCode(), "查看了组织\"" + tbOrgName.Text + "\"的信息");
                }
                myReader.Close();
            }
            else
            {
                // In add mode a child of a virtual parent is forced to be virtual, while a
                // non-virtual parent leaves the choice open.
                myReader = Organization.OrgInfo_GetSingle(PID);
                if (myReader.Read())
                {
                    bool IsVirtual = bool.Parse(myReader["IsVirtual"].ToString());
                    if (IsVirtual)
                    {
                        this.rblIsVirtual.Enabled = false;
                        this.rblIsVirtual.SelectedValue = "1";
                    }
                }
                myReader.Close();
            }
        }

        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            //数据检验已由在线控件完成

            string OrgName = tbOrgName.Text;
            int OrgTypeID = int.Parse(ddlOrgTypeList.SelectedItem.Value);
            int Unit_ID = BasePlate.ICurrent.Unit_ID;
            // The radio value "1" or "0" becomes the IsVirtual integer passed to the add or save
            // call.
            int IsVirtual = int.Parse(rblIsVirtual.SelectedItem.Value);

            //检查记录再执行新建或修改
            //添加记录
            if (ID < 0)
            {
                Organization.Organization_Add(PID, OrgTypeID, OrgName, Unit_ID, IsVirtual);

                //记录日志
                bool CheckAdmin = false;
                int Operate_SortID = EnumOperate_Sort.增.GetHashCode();
                OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "添加了组织\"" + OrgName + "\"");
            }
            //修改记录
            else
            {
                Organization.Organization_Save(ID, OrgTypeID, OrgName, Unit_ID, IsVirtual);

                //记录日志
                bool CheckAdmin = false;
                int Operate_SortID = EnumOperate_Sort.改.GetHashCode();
                OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "保存或修改了组织\"" + OrgName + "(ID:" + ID.ToString() + ")\"");
            }

            // Returns to the parent's list, with the parent PID passed as that page's ID.
            Response.Redirect("OrgNormal.aspx?MID=" + MID.ToString() + "&ID=" + PID.ToString());
        }
    }
}
