/*
 * Adds or edits a subject. Without an ID query value the page is in add mode. With one, it loads
 * the subject, fills the name, main flag and QZ, and locks the subject id list on the stored id.
 * Submit parses the form, maps the center unit to 0, calls Subject_Add or Subject_Save depending
 * on whether ID is negative, then logs and returns to the subject list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BasePlate;

namespace EduPlate
{
	public class EduPlate_SubjectEdit : System.Web.UI.Page
	{
		protected HtmlHead Head1;
		protected HtmlLink colorstyle;
		protected HtmlLink titlestyle;
		protected HtmlLink textstyle;
		protected HtmlForm form1;
		protected Label lbTitle;
		protected DropDownList ddlSubjectIDList;
		protected TextBox tbSubjectName;
		protected RequiredFieldValidator rfvSubjectName;
		protected CheckBox cbIsMain;
		protected LinkButton lbnSubmit;
		protected TextBox tbQZ;

        public int CheckMID = 211;

		private int MID = -1;
		private int ID = -1;			

		/// <summary>
		/// Title suffix for add mode; it is replaced by the edit suffix when an ID is supplied.
		/// </summary>
		private string Title = "--添加";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			
			// 在此处放置用户代码以初始化页面
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"]);
			}
			
			if(Request.QueryString["ID"] != null)
			{
				ID = int.Parse(Request.QueryString["ID"]);
				Title = "--编辑";
			}

            // Checked on every request, so submit stays disabled on postbacks without the right.
            lbnSubmit.Enabled = ICheck.CheckRight(CheckMID, 2, true);

			if(!IsPostBack)
			{
				// 生成科目列表
                InitDDLSubjectID();				

				//取得模块名称
				string szModuleName = Module.ModuleName_Get(MID);

				if(szModuleName != null)
					lbTitle.Text = szModuleName + Title;

				if(ID > 0)
				{
					System.Data.SqlClient.SqlDataReader dr = eduCourse.Subject_GetSingle(ID);
					if(dr.Read())
					{
                        tbSubjectName.Text = dr["SubjectName"].ToString();
						cbIsMain.Checked = (bool)dr["IsMain"];
                        tbQZ.Text = dr["QZ"].ToString();

                        string szID = dr["Subject_ID"].ToString();
                        // The stored id is inserted as the first item before it is selected, so
                        // SelectedValue finds a match whatever the bound list holds.
                        ListItem li = new ListItem(szID, szID);
                        ddlSubjectIDList.Items.Insert(0, li);
                        ddlSubjectIDList.SelectedValue = szID;

                        tbQZ.Text = dr["QZ"].ToString();

                        ddlSubjectIDList.Enabled = false;

						OperateLog.OperateLog_Add(false, 2, "查看了学科\"" + tbSubjectName.Text + "\"的信息");
					}
					dr.Close();
				}
			}
		}

        private void InitDDLSubjectID()
        {
            ddlSubjectIDList.DataSource = eduCourse.SubjectID_GetList();
            ddlSubjectIDList.DataValueField = "Value";
            ddlSubjectIDList.DataTextField = "Text";
            ddlSubjectIDList.DataBind();
        }

		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			string szSubjectName = tbSubjectName.Text.Trim();
            int iSubject_ID = int.Parse(ddlSubjectIDList.SelectedItem.Value);
			bool bIsMain = cbIsMain.Checked;
            // decimal.Parse follows the current culture and throws on blank or non-numeric text.
            decimal dQZ = decimal.Parse(tbQZ.Text);
            int iUnit_ID = ICurrent.Unit_ID;
            // A user of the center unit saves new subjects under unit 0; any other user saves them
            // under their own unit.
            if (iUnit_ID == Center.CenterUnit_ID)
            {
                iUnit_ID = 0;
            }

			// A page opened without an ID keeps -1 and takes the add branch.
			if(ID < 0)
			{
                eduCourse.Subject_Add(iSubject_ID, szSubjectName, bIsMain, dQZ, iUnit_ID);
				OperateLog.OperateLog_Add(false, 3, "添加了学科\"" + szSubjectName + "(ID:"+ iSubject_ID.ToString() + ")\"");
			}
			else
			{
                // The save uses the locked id from the drop-down, and no unit is passed.
                eduCourse.Subject_Save(iSubject_ID, szSubjectName, bIsMain, dQZ);
				OperateLog.OperateLog_Add(false, 4, "保存或修改了学科\"" + szSubjectName + "(ID:"+ iSubject_ID.ToString() + ")\"");
			}
			Response.Redirect("SubjectList.aspx?MID=" + MID.ToString());
		}
	}
}
