/*
 * Shows a teacher's stored details. After the right check for CheckMID, Page_Load reads the query
 * IDs, and on first load it sets the title and fills the fields from the teacher row found by ID.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BasePlate;

namespace EduPlate
{
	/// <summary>
	/// EduPlate_UserTeacherHistoryView 的摘要说明。
	/// </summary>
	public class EduPlate_UserTeacherHistoryView : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbTeacherNo;
		protected System.Web.UI.WebControls.TextBox tbTeacherName;
		protected System.Web.UI.WebControls.RadioButtonList rblSex;
		protected System.Web.UI.WebControls.TextBox tbTitle;
		protected System.Web.UI.WebControls.TextBox tbSGradeName;
		protected System.Web.UI.WebControls.TextBox tbSubjectName;
		public int CheckMID = 203;
		private int MID = -1;
		private int OID = -1;
		public int ID = -1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The right check runs before the query string is read, and on postbacks too.
			BasePlate.ICheck.CheckRight(CheckMID, true);
			// 在此处放置用户代码以初始化页面
			if(Request.QueryString["MID"] != null){
				MID = int.Parse(Request.QueryString["MID"]);
			}
			if(Request.QueryString["OID"] != null){
				OID = int.Parse(Request.QueryString["OID"]);
			}
			if(Request.QueryString["ID"] != null){
				ID = int.Parse(Request.QueryString["ID"]);
			}
			if(!IsPostBack){
				//============================//
				string strTitle = Module.ModuleName_Get(MID);
				if(strTitle!=null)
					lbTitle.Text = strTitle + "--基本信息";
				InitInfo();
				//============================//
			}
		}

		private void InitInfo()
		{
			System.Data.SqlClient.SqlDataReader dr = eduUsers.TeacherInfo_GetSingle(ID);
			// finally closes the reader even if filling a field throws.
			try{
			if(dr.Read()){
				tbTeacherNo.Text = dr["TeacherNo"].ToString();
				tbTeacherName.Text = dr["TeacherName"].ToString();
				string strSex = dr["Sex"].ToString();
				// A blank Sex value leaves the radio list's default selection untouched instead of
				// assigning an empty value.
				if(strSex.Trim().Length > 0)
					rblSex.SelectedValue = strSex;
				tbTitle.Text = dr["Title"].ToString();
				// Subject and grade names are trimmed; the other fields are shown as stored.
				tbSubjectName.Text = dr["SubjectName"].ToString().Trim();
				tbSGradeName.Text = dr["SGradeName"].ToString().Trim();
			}
			}finally{ dr.Close(); }
		}
	}
}
