/*
 * Shows a student's enrollment record (number, name, TYBH, sex, birthday, IsJieDu) as read-only
 * display. Page_Load reads MID, OID and ID from the query string. On first load it sets the title
 * and calls InitInfo, which reads the student row once, fills the controls and logs the view.
 */
namespace EduPlate
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Web.UI;
	
	using BasePlate;

	/// <summary>
	///		StudentHistoryView 的摘要说明。
	/// </summary>
	public class EduPlate_StudentHistoryView : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbUser_ID;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbStudentNo;
		protected System.Web.UI.WebControls.TextBox tbStudentName;
		protected System.Web.UI.WebControls.TextBox tbTYBH;
		protected System.Web.UI.WebControls.RadioButtonList rblSex;
		protected System.Web.UI.WebControls.TextBox tbBirthday;
		protected System.Web.UI.WebControls.RadioButtonList rblIsJieDu;
		
		public int CheckMID = 207;
		private int MID = -1;
		private int OID = -1;
		/// <summary>
		/// Student key taken from the query string; -1 when it is absent.
		/// </summary>
		public int ID = -1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"]);
			}
			
			if(Request.QueryString["OID"] != null)
			{
				OID = int.Parse(Request.QueryString["OID"]);
			}

			if(Request.QueryString["ID"] != null)
			{
				ID = int.Parse(Request.QueryString["ID"]);
			}

			if(!IsPostBack)
			{
				string Title = BasePlate.Module.ModuleName_Get(MID);
				if(Title != null)
					lbTitle.Text = Title + "--基本信息";

				InitInfo();
			}
		}

		#region 初始化学籍信息
		private void InitInfo()
		{
			// The finally block closes the reader even when filling a control throws.
			SqlDataReader dr = eduUsers.StudentInfo_GetSingle(ID);
			try{
			if(dr.Read())
			{
				string StudentNo = dr["StudentNo"].ToString();
				string StudentName = dr["StudentName"].ToString();

				tbStudentNo.Text = StudentNo;
				tbStudentName.Text = StudentName;
				tbTYBH.Text = dr["TYBH"].ToString();
				// Setting SelectedValue to a value that is not in the list throws
				// ArgumentOutOfRangeException, which then runs the finally block.
				rblSex.SelectedValue = dr["Sex"].ToString();
				tbBirthday.Text = dr["Birthday"].ToString();
				rblIsJieDu.SelectedValue = dr["IsJieDu"].ToString();
				// Keeps the linked user account ID in a hidden field.
				tbUser_ID.Value = dr["User_ID"].ToString();

				// The view is logged only when a student row was found.
				OperateLog.OperateLog_Add(false,2,"查看了学生\"" + StudentName + "(ID:" + ID.ToString() + "学号:" + StudentNo + ")\"的学籍信息");
			}
			}finally{ dr.Close(); }
		}
		#endregion
	}
}
