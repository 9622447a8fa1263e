/*
 * Shows one student's number and name plus the list of that student's class records. Page_Load
 * reads the IDs from the query string on every request. On first load it sets the title from the
 * module name, fills the fields with InitInfo and binds the grid with InitDG; both look the
 * student up by the ID field.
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
	/// EduPlate_StudentHistoryMove 的摘要说明。
	/// </summary>
	public class EduPlate_StudentHistoryMove : System.Web.UI.Page
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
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
				//=================================//
				string strTitle = Module.ModuleName_Get(MID);
				// The suffix is added only when the module name is found; otherwise the label
				// keeps its markup text.
				if(strTitle!=null)
					lbTitle.Text = strTitle + "--变动记录";
				InitInfo();
				InitDG();
				//=================================//
			}
		}

		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Label lbStudentNo;
		protected System.Web.UI.WebControls.TextBox tbStudentNo;
		protected System.Web.UI.WebControls.Label lbStudentName;
		protected System.Web.UI.WebControls.TextBox tbStudentName;
		protected System.Web.UI.WebControls.DataGrid dgStudentClassList;
		public int CheckMID = 207;
		private int MID = -1;
		private int OID = -1;
		/// <summary>
		/// Student ID from the query string, -1 when absent; both lookups use it.
		/// </summary>
		public int ID = -1;

		private void InitInfo()
		{
			System.Data.SqlClient.SqlDataReader dr = eduUsers.StudentInfo_GetSingle(ID);
			// When no student row exists, the text boxes and labels keep their defaults.
			if(dr.Read()){
				tbStudentNo.Text = dr["StudentNo"].ToString();
				tbStudentName.Text = dr["StudentName"].ToString();
				//--------------------//
				lbStudentNo.Text = "学 号：" + dr["StudentNo"].ToString();
				lbStudentName.Text = "姓 名：" + dr["StudentName"].ToString();
			}
			dr.Close();
		}

		private void InitDG()
		{
			dgStudentClassList.DataSource = eduUsers.StudentClass_GetList(ID);
			// Rows are keyed by their ID column; paging mode and page size come from the shared
			// interface settings.
			dgStudentClassList.DataKeyField = "ID";
			dgStudentClassList.PagerStyle.Mode = IInterface.PagerMode?PagerMode.NumericPages:PagerMode.NextPrev;
			dgStudentClassList.PageSize = IInterface.PageSize;
			dgStudentClassList.DataBind();
		}
	}
}
