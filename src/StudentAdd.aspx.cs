/*
 * Runs the form for adding one student to a class. Page_Load reads the module, class, unit and
 * grade IDs from the query string and checks module access and the add right. On first load it
 * fills the in-class-type list and, when a unit ID is given, a class list; submit is disabled when
 * the grade is locked or that class list is empty. Submit validates the input, checks that the
 * student number is not already used, adds the student, sets the in-class data and logs the
 * action. Submit and Back both redirect to a list page chosen from the referrer stored in
 * ViewState on first load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Database;

namespace EduPlate
{
	public class EduPlate_StudentAdd : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbStudentNo;
		protected System.Web.UI.WebControls.TextBox tbStudentName;
		protected System.Web.UI.WebControls.TextBox tbTYBH;
		protected System.Web.UI.WebControls.RadioButtonList rblSex;
		protected System.Web.UI.WebControls.TextBox tbBirthday;
		protected System.Web.UI.WebControls.RadioButtonList rblIsJieDu;
		protected System.Web.UI.WebControls.DropDownList ddlInClassType;
		protected System.Web.UI.WebControls.Label lbError;
		protected System.Web.UI.WebControls.LinkButton lbnSubmit;
		protected System.Web.UI.WebControls.LinkButton lbnBack;
        #region 程序代码
        /// <summary>
        /// Each ID stays -1 when its query-string parameter is absent. A positive UID means the
        /// class is picked from ddlClass on submit; otherwise OID comes only from the query string.
        /// </summary>
        private int MID = -1;
		private int OID = -1;
        private int UID = -1;
        private int Grade_ID = -1;
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MID"]!=null)
			{
				this.MID=int.Parse(Request.QueryString["MID"]);
			}
            // This runs right after MID is parsed and before the other parameters are read, so it
            // sees -1 when MID is missing from the query string.
            BasePlate.ICheck.CheckModule(this.MID,true);
			if(Request.QueryString["OID"]!=null)
			{
				this.OID=int.Parse(Request.QueryString["OID"]);
			}
			if(Request.QueryString["UID"]!=null)
			{
				this.UID=int.Parse(Request.QueryString["UID"]);
			}
			if(Request.QueryString["Grade_ID"]!=null)
			{
				this.Grade_ID=int.Parse(Request.QueryString["Grade_ID"]);
			}
			// This is set on every request, postbacks included. The lock and class-count checks
			// below run only on first load and can only switch it off.
			lbnSubmit.Enabled=BasePlate.ICheck.CheckRight(this.MID,BasePlate.RightType.Add,true);
			if(!IsPostBack)
			{
                // The trZJ row is shown only when sub-plate 65 is reported present.
                bool has65=BasePlate.lcc.LCCheckSubPlate(65);
                if (!has65)
                    this.trZJ.Visible=false;

				// Without a referring page the stored referrer is empty.
				this.ViewState["UrlRefer"]=Request.UrlReferrer==null?"":Request.UrlReferrer.ToString();

                //是否锁定当前年级
                bool IsLock = eduOrganization.GradeOrgIsLocked_Get(this.Grade_ID);
                // A locked grade disables submit even for a user who has the add right.
                lbnSubmit.Enabled = lbnSubmit.Enabled && (!IsLock);
				
				string ModuleName=BasePlate.Module.ModuleName_Get(this.MID);
				if(ModuleName!=null)
					lbTitle.Text=ModuleName+"--添加";

				InitInClassType();
                if (this.UID > 0)
                {
                    this.InitDDLClass();
                    this.trClass.Visible = true;
                    // An empty class list leaves nothing to put in OID on submit, so submit is
                    // turned off.
                    if (this.ddlClass.Items.Count <= 0)
                    {
                        lbnSubmit.Enabled = false;
                    }
                }
                else
                    this.trClass.Visible = false;
			}

		}

        /// <summary>
        /// Lists the classes of Grade_ID within unit UID. The item value is Organization_ID, which
        /// submit parses into OID.
        /// </summary>
        private void InitDDLClass()//初始化班级
        {
            ddlClass.DataSource = eduOrganization.ClassOrg_GetList(this.Grade_ID, this.UID);
            ddlClass.DataValueField = "Organization_ID";
            ddlClass.DataTextField = "OrganizationName";
            ddlClass.DataBind();
        }

		/// <summary>
		/// Binds all in-class types, then removes those with an ID below 3.
		/// </summary>
		private void InitInClassType()//初始化学生在班类型
		{
			ddlInClassType.DataSource=eduUsers.InClassType_GetList();
			ddlInClassType.DataValueField="InClassType_ID";
			ddlInClassType.DataTextField="InClassTypeName";
			ddlInClassType.DataBind();
			for(int i=0;i<ddlInClassType.Items.Count;i++)
			{
				if(int.Parse(ddlInClassType.Items[i].Value)<3)
				{
					ddlInClassType.Items.RemoveAt(i);
					// Stepping i back after RemoveAt keeps the item that shifted into slot i from
					// being skipped. Example: values 1,2,3 remove 1 at slot 0, recheck slot 0 and
					// remove 2, then keep 3.
					i--;
				}
			}
		}

		/// <summary>
		/// Checks run in this order: name, number, birthday format, duplicate number. The first one
		/// that fails writes its message to lbError and nothing is saved.
		/// </summary>
		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			string StudentName=tbStudentName.Text.Trim();
			string StudentNo=tbStudentNo.Text.Trim();
			if(StudentName.Length<=0)//姓名为空
			{
				lbError.Text="姓名不能为空！";
				lbError.Visible=true;
			}
			else if(StudentNo.Length<=0)//学号为空
			{
				lbError.Text="学号不能为空！";
				lbError.Visible=true;
			}
			else
			{
				string TYBH=tbTYBH.Text.Trim();
				// The radio values must parse as integers. SelectedItem must be non-null, so each
				// list needs a selection.
				int IsGirl=int.Parse(rblSex.SelectedItem.Value);//是否女生
				string Birthday=tbBirthday.Text.Trim();//出生日期
				int IsJieDu=int.Parse(rblIsJieDu.SelectedItem.Value);
				int IsZJ=int.Parse(rblIsZJ.SelectedValue);
                // With a unit given, the class comes from the drop-down. Otherwise UID is replaced
                // by the current user's unit and OID keeps its query-string value.
                if (this.UID > 0)
                    this.OID=int.Parse(this.ddlClass.SelectedValue);
                else
					this.UID=BasePlate.ICurrent.Unit_ID;

				try//验证日期格式
				{
					// The parse serves only as a format check. The trimmed text itself is what
					// gets stored. An empty birthday fails this check.
					DateTime.Parse(Birthday);
				}
				catch
				{
					lbError.Text="日期格式不正确！";
					lbError.Visible=true;
					return;
				}
				// Any row returned for this grade, number and unit means the number is taken. The
				// reader is closed on both branches before anything else runs.
				SqlDataReader dr=IEdu.StudentInfo_Get(this.Grade_ID,StudentNo,UID);
				if(dr.Read())//验证学号重复
				{
					dr.Close();
					lbError.Text="与已有学号重复！";
					lbError.Visible=true;
				}
				else//验证通过
				{
					dr.Close();
					int InClassType_ID=int.Parse(ddlInClassType.SelectedItem.Value);
                    // The -1 argument is passed as is. A returned ID above zero is what gates the
                    // follow-up calls below.
                    int Student_ID = eduUsers.Student_Add(StudentNo, StudentName, TYBH, IsGirl, Birthday, IsJieDu, this.OID,-1,UID);
					if(Student_ID>0)
					{
                    	// These calls need the new Student_ID, so they run only after a successful
                    	// add.
                    	eduUsers.Student_SetIsZJ(Student_ID,IsZJ);
						eduUsers.Student_InClass(Student_ID,StudentNo,OID,InClassType_ID,"");
						BasePlate.OperateLog.OperateLog_Add(false,3,"添加了学生\""+StudentName+"(编号:"+StudentNo+")\"");
					}
                    // The redirect happens whether or not the add succeeded.
                    // Response.Redirect(string) ends the response, so the last redirect is reached
                    // only when no referrer was stored.
                    if (this.ViewState["UrlRefer"].ToString().Length > 0)
                    {
                        if (this.ViewState["UrlRefer"].ToString().IndexOf("CenterStudentSchool.aspx") >= 0)
                        {
                            // Going back to the centre list passes the grade as ID along with the
                            // unit, which may have been replaced above.
                            Response.Redirect("CenterStudentSchool.aspx?MID=" + this.MID.ToString() + "&ID=" +
                                this.Grade_ID.ToString() + "&UID=" + this.UID.ToString());
                        }
                        else 
                        {
                            Response.Redirect("StudentSchool.aspx?MID=" + this.MID.ToString() + "&ID=" + this.OID.ToString());
                        }
                    }
					Response.Redirect("StudentSchool.aspx?MID="+this.MID.ToString()+"&ID="+this.OID.ToString());
				}
			}
		}

        /// <summary>
        /// Uses the same redirect choice as submit, except that the centre-list link carries no
        /// UID.
        /// </summary>
        protected void lbnBack_Click(object sender, System.EventArgs e)
        {
            if (this.ViewState["UrlRefer"].ToString().Length > 0)
            {
                if (this.ViewState["UrlRefer"].ToString().IndexOf("CenterStudentSchool.aspx") >= 0)
                {
                    Response.Redirect("CenterStudentSchool.aspx?MID=" + this.MID.ToString() + "&ID=" +
                        this.Grade_ID.ToString());
                }
                else 
                {
                    Response.Redirect("StudentSchool.aspx?MID=" + this.MID.ToString() + "&ID=" + this.OID.ToString());
                }
            }
            Response.Redirect("StudentSchool.aspx?MID=" + this.MID.ToString() + "&ID=" + this.OID.ToString());
        }
		#endregion

        protected System.Web.UI.WebControls.DropDownList ddlClass;
        protected System.Web.UI.HtmlControls.HtmlTableRow trClass;
        protected System.Web.UI.HtmlControls.HtmlTableRow trZJ;
        protected System.Web.UI.WebControls.RadioButtonList rblIsZJ;

	}
}
