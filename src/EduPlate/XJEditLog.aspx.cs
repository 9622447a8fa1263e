/*
 * Lists edit log entries for student records, either for one student or for the wider scope the
 * current user may see, and lets some users delete entries singly or in bulk. On first load
 * Page_Load picks a viewing mode and keeps it in ViewState["nType"], with the student's class id
 * in ViewState["Class_ID"]. InitDG reads that mode to fetch and bind rows, and the paging,
 * row-command and bulk-delete handlers call it again so the grid reflects each change.
 * lbnBack_Click builds the link back to the record view from MID, Student_ID and the stored class
 * id.
 */
namespace EduPlate.EduPlate
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class XJEditLog : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DataGrid dgList;
		
		private int Student_ID = 0;
		protected int MID = 0;
		protected int User_ID = BasePlate.ICurrent.User_ID;
		protected System.Web.UI.HtmlControls.HtmlTableRow trSelect;
		protected System.Web.UI.WebControls.LinkButton lbnSomeDel;
		protected System.Web.UI.HtmlControls.HtmlTable tbSomeDel;
		protected System.Web.UI.HtmlControls.HtmlTable tbBack;
		protected System.Web.UI.WebControls.LinkButton lbnBack;
			
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// MID and Student_ID are read from the query string on every request, postbacks
			// included, because the handlers need them. A non-numeric value makes int.Parse throw.
			if(Request.QueryString["MID"] != null)
			{
				this.MID = int.Parse(Request.QueryString["MID"]);
			}
			BasePlate.ICheck.CheckModule(this.MID,true);

			if(Request.QueryString["Student_ID"] != null)
			{
				this.Student_ID = int.Parse(Request.QueryString["Student_ID"]);
			}

			if(!IsPostBack)
			{
				// Modes: 0 is one student's log, 1 is the list for the current user id, and 2 is
				// the list for the current unit. The -1 value stays when no branch below picks a
				// mode.
				ViewState["nType"] = "-1";
				string sTitle = "学籍修改记录";
		
				if(this.Student_ID > 0)
				{
					ViewState["nType"] = "0";

					// The default of "-1" means lbnBack_Click still finds a class id when the
					// student row is missing.
					ViewState["Class_ID"] = "-1";
					SqlDataReader dr = IEdu.StudentInfo_Get(this.Student_ID);
					if(dr.Read())
					{
						sTitle = sTitle + " -- " +dr["StudentName"].ToString();
						ViewState["Class_ID"] = dr["Class_ID"].ToString();
					}
					dr.Close();
				}
				else
				{
					tbBack.Visible = false;
					// The right check is tried before the module check, so a user who passes both
					// gets mode 2.
					if(BasePlate.ICheck.CheckRight(206,2,false))
						ViewState["nType"] = "2";
					else if(BasePlate.ICheck.CheckModule(16641,false))
						ViewState["nType"] = "1";
				}
				this.lbTitle.Text = sTitle;
		
				// Mode -1 writes a message and ends the response, so the grid is never bound.
				if(int.Parse(ViewState["nType"].ToString()) < 0)
				{
					Response.Write("对不起！没有可供您查看的学籍更新记录！");
					Response.End();
				}

				InitDG();

				//修改权限的 班级审核 禁用checkbox
				if(((int.Parse(ViewState["nType"].ToString()) == 2)  ||  (int.Parse(ViewState["nType"].ToString()) == 1 && BasePlate.IConfig.GetConfigInt("XJClassAudit",0) == 0)))
				{
					// Reached in mode 2, or in mode 1 while XJClassAudit is 0: the checkbox column
					// 0, column 10 and the bulk-delete controls are hidden. Every other mode shows
					// the checkbox column and bulk delete.
					this.dgList.Columns[0].Visible = false;
					this.dgList.Columns[10].Visible = false;
					tbSomeDel.Visible = false;
					trSelect.Visible = false;
				}
				else
				{
					int iIsAudit = 0;//班级审批是否开启

					if(iIsAudit == 0)
					{
						this.dgList.Columns[0].Visible = true;
						this.dgList.Columns[10].Visible = false;
						tbSomeDel.Visible = true;
						trSelect.Visible = true;
					}
					else if(iIsAudit == 1)
					{
						this.dgList.Columns[0].Visible = false;
						this.dgList.Columns[10].Visible = true;
						tbSomeDel.Visible = false;
						trSelect.Visible = false;
					}
				}

				BasePlate.OperateLog.OperateLog_Add(false,1,"查看了[" + sTitle + "]的信息");

			}
		}
		/// <summary>
		/// Binds the grid from the mode stored in ViewState, so postbacks can rebind without
		/// repeating the checks in Page_Load.
		/// </summary>
		private void InitDG()
		{
			DataTable dt = new DataTable();
			int nType = int.Parse(ViewState["nType"].ToString());
			if(nType == 1)
			{
				dt = eduXJ.XJEditLog_GetList(BasePlate.ICurrent.User_ID);
			}
			else if(nType == 0)
			{
				dt = eduXJ.StudentXJEditLog_Get(this.Student_ID);
			}
			else if(nType ==2 )		//管理员
			{
				dt = eduXJ.XJEditLog_GetList2(BasePlate.ICurrent.Unit_ID);
			}
			
			int pageSize = BasePlate.IInterface.PageSize;
			// This is ceiling division. With page size 20 and 45 rows, 45 % 20 = 5 > 0, which
			// gives 45 / 20 + 1 = 3 pages.
			int pageCount = dt.Rows.Count%pageSize>0?dt.Rows.Count/pageSize+1:dt.Rows.Count/pageSize;

			// A deletion can leave the current page past the end. With 41 rows on page index 2 and
			// one row deleted, 40 rows give 2 pages, so index 2 moves back to 1. The index only
			// ever steps back one page.
			if(this.dgList.CurrentPageIndex > pageCount - 1 && this.dgList.CurrentPageIndex>0)
			{
				this.dgList.CurrentPageIndex -= 1;
			}
			
			this.dgList.DataSource = dt;
			this.dgList.DataKeyField = "Edit_ID";
			this.dgList.PagerStyle.Mode = (BasePlate.IInterface.PagerMode) ? PagerMode.NumericPages : PagerMode.NextPrev;
			this.dgList.PageSize = pageSize;
			this.dgList.DataBind();

			if(dgList.Items.Count > 0)
			{}
			else
			{
				this.lbnSomeDel.Enabled = false;
			}
		}


		protected void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgList.CurrentPageIndex = e.NewPageIndex;
			this.InitDG();
		}
		protected void dgList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if(e.Item.ItemIndex < 0)return;
			
			int iID = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			// Cell 11 holds the student id passed to the delete, and cell 2 supplies the name
			// written to the operation log.
			int iStudent_ID = int.Parse(this.dgList.Items[e.Item.ItemIndex].Cells[11].Text);

			switch (e.CommandName)
			{
				case "Del":
					eduXJ.XJEditLog_Delete(iID,iStudent_ID);
					//添加日志
					bool bIsCritical = false;
					BasePlate.OperateLog.OperateLog_Add(bIsCritical,6,"删除了学生[" + e.Item.Cells[2].Text  + "]的学籍修改记录[ID=" + iID.ToString() + "]");
					break;
			}

			this.InitDG();	
		}
		protected void lbnSomeDel_Click(object sender, System.EventArgs e)
		{
			// Walks every row on the current page. DataKeys and Items share indexes, so the key at
			// i belongs to the row at i. Rows whose checkbox is missing or unchecked are skipped.
			if(this.dgList.Items.Count > 0)
			{
				for(int i=0; i<this.dgList.Items.Count; i++)
				{
					CheckBox cbox = (CheckBox)this.dgList.Items[i].FindControl("cbCheck");
					int iID = int.Parse(this.dgList.DataKeys[i].ToString());
					int iStudent_ID = int.Parse(this.dgList.Items[i].Cells[11].Text);

					if(cbox != null)
					{
						if(cbox.Checked)
						{
							eduXJ.XJEditLog_Delete(iID,iStudent_ID);
							//添加日志
							bool bIsCritical = false;
							BasePlate.OperateLog.OperateLog_Add(bIsCritical,6,"删除了学生[" + this.dgList.Items[i].Cells[2].Text  + "]的学籍修改记录[ID=" + iID.ToString() + "]");
						}
					
					}
				}
				this.InitDG();
			}
		}

		protected void lbnBack_Click(object sender, System.EventArgs e)
		{
		
			// For these two module ids the link carries only MID. Any other module id also passes
			// the student and class ids.
			if(this.MID == 16640 || this.MID == 16641)
			{
				Response.Redirect("XJView.aspx?MID=" + this.MID.ToString());
			}
			else
			{
				Response.Redirect("XJView.aspx?MID=" + this.MID.ToString() + "&Student_ID=" + this.Student_ID.ToString() + "&Class_ID=" + ViewState["Class_ID"].ToString());
			}	
		}
	}
}
