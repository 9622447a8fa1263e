/*
 * Lists the teachers under the organization given by ID, with keyword search, an option to include
 * child organizations, and paging. It also offers edit, move and delete commands and a link to add
 * a teacher. The last submitted search is kept in tbKeyWord2 and cbListChild2. InitDG copies those
 * values back into the visible controls before querying, so paging and commands reuse the
 * committed search rather than unsubmitted edits. Edit, move and add redirect with MID, the
 * organization as OID, and the teacher ID.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace EduPlate
{
	/// <summary>
	/// EduPlate_UserTeacher 的摘要说明。
	/// </summary>
	public class EduPlate_UserTeacher : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbKeyWord;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbKeyWord2;
		protected System.Web.UI.WebControls.LinkButton lbnSearch;
		protected System.Web.UI.WebControls.DataGrid dgUserList;
		protected System.Web.UI.WebControls.LinkButton lbnAdd;
		protected System.Web.UI.WebControls.CheckBox cbListChild;
		protected System.Web.UI.WebControls.CheckBox cbListChild2;

		

		#region 页面参数
		public int CheckMID = 201;			//权限ID
		
		private int MID = -1;	//模块ID
		private int ID = -1;	//父ID
		public bool IsUpdateRight = false;	//是否有修改权限
		#endregion

		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//权限判断
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"]);
			}
			if(Request.QueryString["ID"] != null)
			{
				ID = int.Parse(Request.QueryString["ID"]);
			}
			// The right is checked against CheckMID, not the page's MID, and its result also
			// enables the add button.
			this.IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID,2,true);
			this.lbnAdd.Enabled = this.IsUpdateRight;
			if(!IsPostBack)
			{
				//取得标题
				string Hint = "";
				string menuzone = BasePlate.Module.ModuleName_Get(MID);
				if(menuzone!=null)
					Hint = menuzone;
				SqlDataReader dr = BasePlate.Organization.OrgInfo_GetSingle(ID);
				if(dr.Read())
				{
					Hint = Hint + "--" + dr["OrganizationName"].ToString();
				}
				dr.Close();
				lbTitle.Text = Hint;
				BasePlate.OperateLog.OperateLog_Add(false,0,"查看了\"" + Hint + "\"的教师列表");
				InitDG();
			}

		}
		#endregion

		#region 初始化DataGrid
		private void InitDG()
		{
			this.tbKeyWord.Text = this.tbKeyWord2.Value;
			this.cbListChild.Checked = this.cbListChild2.Checked;
			// Every space in the keyword becomes %, so "li ming" is passed as "li%ming".
			dgUserList.DataSource = eduUsers.Teacher_GetList(ID,this.tbKeyWord.Text.Replace(" ","%"),BasePlate.ICurrent.Unit_ID,this.cbListChild.Checked?1:0);
			dgUserList.DataKeyField = "Teacher_ID";
			dgUserList.PagerStyle.Mode = BasePlate.IInterface.PagerMode?PagerMode.NumericPages:PagerMode.NextPrev;
			dgUserList.PageSize = BasePlate.IInterface.PageSize;
			dgUserList.DataBind();
		}
		#endregion

		#region 搜索
		protected void lbnSearch_Click(object sender, System.EventArgs e)
		{
			string KeyWord = this.tbKeyWord.Text;
			if(KeyWord.Trim().Length>0)
			{
				BasePlate.OperateLog.OperateLog_Add(false,1,"搜索了\"" + lbTitle.Text + "\"的教师列表(关键字:" + KeyWord + ")");
			}

			// Commits the typed search so later rebinds from paging or commands reuse it.
			this.tbKeyWord2.Value = this.tbKeyWord.Text;
			this.cbListChild2.Checked = this.cbListChild.Checked;
			// A new search always starts from the first page.
			dgUserList.CurrentPageIndex = 0;
			InitDG();
		}
		#endregion

		#region DataGrid页码更改事件
		protected void dgUserList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgUserList.CurrentPageIndex = e.NewPageIndex;
			InitDG();
		}
		#endregion

		#region DataGrid的ItemCommand事件
		protected void dgUserList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Header, footer and pager rows have ItemIndex -1 and carry no data key.
			if(e.Item.ItemIndex==-1)
				return;
			// This local ID is the teacher; this.ID is still the parent organization used in the
			// redirects.
			int ID = int.Parse(dgUserList.DataKeys[e.Item.ItemIndex].ToString());
			switch (e.CommandName)
			{
				case "Edit":
					//编辑
					Response.Redirect("UserTeacherEdit.aspx?MID=" + MID.ToString() + "&OID=" + this.ID.ToString() + "&ID=" + ID.ToString());
					break;
				case "Move":
					//异动
					Response.Redirect("UserTeacherMove.aspx?MID=" + MID.ToString() + "&OID=" + this.ID.ToString() + "&ID=" + ID.ToString());
					break;
				case "Delete":
					//取得编号以及姓名做日志
					string TeacherNo = "";
					string TeacherName = "";
					Label lbTeacherNo = (Label)e.Item.FindControl("lbTeacherNo");
					if(lbTeacherNo!=null)
						TeacherNo = lbTeacherNo.Text;
					Label lbTeacherName = (Label)e.Item.FindControl("lbTeacherName");
					if(lbTeacherName!=null)
						TeacherName = lbTeacherName.Text;
					//写日志
					BasePlate.OperateLog.OperateLog_Add(false,5,"删除了教师\"" + TeacherName + "(ID:" + ID.ToString() + "编号:" + TeacherNo + ")\"");
					//如果是最后一页需要调整ItemIndex
					bool IsDgRefresh = false;
					// When the last page beyond the first holds only the deleted row, the grid
					// steps back one page. For example, 21 rows at page size 10 leave one row on
					// page index 2, so after the delete the grid shows page index 1 instead of an
					// empty page.
					if(dgUserList.CurrentPageIndex>0 && dgUserList.CurrentPageIndex == dgUserList.PageCount - 1)
					{
						IsDgRefresh = true;
					}
					if(IsDgRefresh && e.Item.ItemIndex == 0 && e.Item.ItemIndex == dgUserList.Items.Count - 1)
					{
						dgUserList.CurrentPageIndex = dgUserList.CurrentPageIndex - 1;
					}
					// The teacher is deleted first; the linked user is deleted only when the row's
					// checkbox is ticked and its user-ID label is non-empty.
					eduUsers.Teacher_Delete(ID);

					//删除用户
					CheckBox cbDelUser = (CheckBox)e.Item.FindControl("cbDelUser");
					if(cbDelUser!=null)
					{
						if(cbDelUser.Checked)
						{
							Label lbUser_ID = (Label)e.Item.FindControl("lbUser_ID");
							if(lbUser_ID!=null)
							{
								if(lbUser_ID.Text.Trim().Length>0)
								{
									BasePlate.Users.User_Delete(int.Parse(lbUser_ID.Text));
								}
							}
						}
					}
						
					break;
			}
			// Reached after a delete; the edit and move cases redirect before this line.
			InitDG();
		}
		#endregion

		#region 添加
		protected void lbnAdd_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("UserTeacherAdd.aspx?MID=" + MID.ToString() + "&OID=" + this.ID.ToString());
		}
		#endregion
	}
}
