/*
 * Edits a teacher group. On the first request it fills the organisation-type, grade and subject
 * lists. When an ID is in the query string, it then loads that group and its main and deputy
 * leaders into the form and ViewState. A group is either a lesson-preparation group with one grade
 * and one subject (type 2), or a comprehensive group with comma-separated grade and subject lists
 * (type 1), and the form switches between drop-downs and checkbox lists to match. Saving,
 * assigning leaders and removing leaders each end with a redirect back to this page, so the next
 * request reloads everything from the database.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace EduPlate
{
	public class EduPlate_OrgTeacherEdit : System.Web.UI.Page
	{
		protected HtmlHead Head1;
		protected HtmlLink colorstyle;
		protected HtmlLink titlestyle;
		protected HtmlLink textstyle;
		protected HtmlForm form1;
		protected Label lbTitle;
		protected RadioButtonList rblType;
		protected DropDownList ddlSubjectList;
		protected CheckBoxList cblSubjectList;
		protected DropDownList ddlSGradeList;
		protected RadioButtonList rblIsAllSGrade;
		protected CheckBoxList cblSGradeList;
		protected TextBox tbOrgName;
		protected DropDownList ddlOrgTypeList;
		protected RadioButtonList rblIsVirtual;
		protected HtmlTableRow trLeader;
		protected Label lbLeaderName;
		protected LinkButton lbnSetLeader;
		protected LinkButton lbnLeave;
		protected Label lbLeaderName2;
		protected LinkButton lbnSetLeader2;
		protected LinkButton lbnLeave2;
		protected LinkButton lbnSubmit;
		protected LinkButton lbnBack;
		protected HtmlTable tableAdd;
		protected DropDownList ddlDeptList;
		protected DropDownList ddlUserList;
		protected HtmlInputHidden hdIsMain;
		protected LinkButton lbnAdd;

		/// <summary>
		/// Module number passed to both ICheck calls in Page_Load.
		/// </summary>
		public int CheckMID = 103;
		/// <summary>
		/// MID and ID stay -1 when the query string omits them. An ID below zero means the page
		/// adds a new group, and lbnSubmit_Click replaces it with the new organisation's ID.
		/// </summary>
		private int MID = -1;
		private int ID = -1;
		private string Title = " -- 添加";
		/// <summary>
		/// Recomputed on every request before any handler runs, so InitDDLUser can rely on it
		/// during postbacks too.
		/// </summary>
		private bool IsAdmin = false;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Values are parsed with int.Parse, so a non-numeric MID or ID throws.
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"]);
			}
			if(Request.QueryString["ID"] != null)
			{
				ID = int.Parse(Request.QueryString["ID"]);
				Title = " -- 编辑";
			}

			BasePlate.ICheck.CheckModule(CheckMID, true);

			// Right 2 of the module decides whether the submit and add buttons are enabled.
			IsAdmin = BasePlate.ICheck.CheckRight(CheckMID, 2, false);

			// Lists are filled only on the first request; on postbacks the controls keep their
			// items through ViewState. InitInfo must run after the three Init calls because it
			// selects values in the lists they fill.
			if (!IsPostBack)
			{
				lbnSubmit.Enabled = IsAdmin;
				lbnAdd.Enabled = IsAdmin;

				InitDDL();
				InitDDLSGrade();
				InitDDLSubject();
				InitInfo();
				
				string strModuleName = BasePlate.Module.ModuleName_Get(MID);
				// A null module name leaves lbTitle unchanged.
				if(strModuleName != null)
					lbTitle.Text = strModuleName + Title;
			}
		}
		private void InitDDL()
		{
			ddlOrgTypeList.DataSource = eduOrganization.TeacherOrgType_GetList();
			ddlOrgTypeList.DataValueField = "OrgType_ID";
			ddlOrgTypeList.DataTextField = "OrgTypeName";
			ddlOrgTypeList.DataBind();
		}
		private void InitDDLSGrade()
		{
			// One table feeds both the single-grade drop-down and the grade checkbox list, so
			// their items and values match.
			DataTable dt = eduOrganization.SGrade_GetList(0);
			ddlSGradeList.DataSource = dt;
			ddlSGradeList.DataValueField = "SGrade_ID";
			ddlSGradeList.DataTextField = "SGradeName";
			ddlSGradeList.DataBind();

			cblSGradeList.DataSource = dt;
			cblSGradeList.DataTextField = "SGradeName";
			cblSGradeList.DataValueField = "SGrade_ID";
			cblSGradeList.DataBind();
		}

		private void InitDDLSubject()
		{
			DataTable dt = eduCourse.Subject_GetList(BasePlate.ICurrent.Unit_ID);
			ddlSubjectList.DataSource = dt;
			ddlSubjectList.DataValueField = "Subject_ID";
			ddlSubjectList.DataTextField = "SubjectName";
			ddlSubjectList.DataBind();

			cblSubjectList.DataSource = dt;
			cblSubjectList.DataTextField = "SubjectName";
			cblSubjectList.DataValueField = "Subject_ID";
			cblSubjectList.DataBind();
		}

		private void InitInfo()
		{
			// The assign table appears only through the set-leader buttons, and the leader row
			// only when editing an existing group.
			tableAdd.Visible = false;//教师添加部件设定
			trLeader.Visible = false;//教师正副职组长分配
			if(ID > 0)
			{
				trLeader.Visible = true;
				SqlDataReader dr = eduOrganization.TeacherOrgInfo_GetSingle(ID);
				// The reader is closed in finally, even when Read or a parse throws.
				try{
				if(dr.Read())
				{
					//教师组基本信息初始化
					ViewState["TrGroupName"] = dr["OrganizationName"].ToString();
					tbOrgName.Text = dr["OrganizationName"].ToString();
					ddlOrgTypeList.SelectedValue = dr["OrgType_ID"].ToString();
					rblIsVirtual.Enabled = false;
					// IsVirtual is parsed as a bool and mapped to radio value 1 or 0; the list is
					// disabled, so it cannot change while editing.
					rblIsVirtual.SelectedValue = bool.Parse(dr["IsVirtual"].ToString()) ? "1" : "0";

					//教师组类型信息初始化

					if(dr["SGrade_ID"].ToString().Length > 0 && dr["Subject_ID"].ToString().Length > 0)//备课组
					{
						rblType.SelectedValue = "2";
						ddlSGradeList.SelectedValue = dr["SGrade_ID"].ToString();
						ddlSGradeList.Visible = true;
						rblIsAllSGrade.Visible = false;

						ddlSubjectList.SelectedValue = dr["Subject_ID"].ToString();
						ddlSubjectList.Visible = true;
						cblSubjectList.Visible = false;
					}
					else
					{
						rblType.SelectedValue = "1";//综合组
						// An empty SGradeIDs or the value 0 means all grades (radio 1), matching
						// the 0 that lbnSubmit_Click stores for that choice.
						if(dr["SGradeIDs"].ToString().Length <= 0 || dr["SGradeIDs"].ToString() == "0")
						{
							rblIsAllSGrade.SelectedValue = "1";
							rblIsAllSGrade.Visible = true;
							ddlSGradeList.Visible = false;
						}
						else
						{
							rblIsAllSGrade.SelectedValue = "2";
							rblIsAllSGrade.Visible = true;
							ddlSGradeList.Visible = false;
							// Wrapping the list in commas makes each ID match whole. For example,
							// with SGradeIDs "3,12", item 1 seeks ",1," in ",3,12," and fails,
							// while item 12 finds ",12,".
							string sgradeids = "," + dr["SGradeIDs"].ToString() + ",";
							for(int i=0; i<cblSGradeList.Items.Count; i++)
							{
								if(sgradeids.IndexOf("," + cblSGradeList.Items[i].Value + ",")>=0)
									cblSGradeList.Items[i].Selected = true;
							}
						}

						ddlSubjectList.Visible = false;
						cblSubjectList.Visible = true;
						if(dr["SubjectIDs"].ToString().Length > 0)
						{
							string subjectids = "," + dr["SubjectIDs"].ToString() + ",";
							for(int i=0; i<cblSubjectList.Items.Count; i++)
							{
								if(subjectids.IndexOf("," + cblSubjectList.Items[i].Value + ",")>=0)
									cblSubjectList.Items[i].Selected = true;
							}
						}
					}
					// Kept so lbnSubmit_Click can detect a type change and swap the leader roles.
					ViewState["TrGroupType"] = rblType.SelectedValue;

					//教师组正副职组长对象设置

					string lblIDs = "";
					string lblName = "";
					string lblName2 = "";
					// Leaders of both roles go into LeaderIDs. The IsMain flag, not the role,
					// decides which label shows each name.
					for(int r=62; r<=63; r++)//62：正职；63：副职
					{						
						DataTable dtLeader = BasePlate.Organization.OrgLeader_ListGet(ID, r, true);
						for(int k=0; k<dtLeader.Rows.Count; k++)
						{
							lblIDs += "," + dtLeader.Rows[k]["User_ID"];
							//教师组正职领导分配信息初始化
							if(dtLeader.Rows[k]["IsMain"].ToString() == "1")
								lblName += "," + dtLeader.Rows[k]["UserName"];
							else
								lblName2 += "," + dtLeader.Rows[k]["UserName"];
						}
					}
					// Ends comma-wrapped, for example ",5,9,", so InitDDLUser can search for
					// ",id,"; with no leaders it is just ",".
					ViewState["LeaderIDs"] = lblIDs + ",";
					// Substring(1) drops the leading comma. An empty result shows the placeholder
					// text and hides the matching leave button.
					lbLeaderName.Text = (lblName.Length>0) ? lblName.Substring(1) : "暂无";
					lbLeaderName2.Text = (lblName2.Length>0) ? lblName2.Substring(1) : "暂无";
					lbnLeave.Visible = (lblName.Length>0) ? true : false;
					lbnLeave2.Visible = (lblName2.Length>0) ? true : false;

					BasePlate.OperateLog.OperateLog_Add(false, 2, "查看了组织\"" + tbOrgName.Text + "\"的信息");
				}
				}finally{ dr.Close(); }
			}
		}

		//设定正职组长
		protected void lbnSetLeader_Click(object sender, System.EventArgs e)
		{
			// hdIsMain tells lbnAdd_Click which kind of leader to assign: 1 here for main, 0 in
			// the deputy handler.
			tableAdd.Visible = true;
			InitDDLDept();
			InitDDLUser();
			hdIsMain.Value = "1";
			lbnAdd.Text = "正职组长设定";
		}
		//设定副职组长
		protected void lbnSetLeader2_Click(object sender, System.EventArgs e)
		{
			tableAdd.Visible = true;
			InitDDLDept();
			InitDDLUser();
			hdIsMain.Value = "0";
			lbnAdd.Text = "副职组长设定";
		}
		//卸任组长
		private void OrgLeaderLeave(int IsMain)
		{
			// Both roles are scanned because either kind of leader may sit under either role.
			// Select keeps only rows whose IsMain equals the given 0 or 1, and each matching user
			// is removed from this group.
			for(int r=62; r<=63; r++)
			{					
				DataTable dtLeader = BasePlate.Organization.OrgLeader_ListGet(ID, r, true);
				DataRow[] drLeaders = dtLeader.Select("IsMain=" + IsMain);
				for(int i=0; i<drLeaders.Length; i++)
				{
					BasePlate.Organization.OrgLeader_Leave(int.Parse(drLeaders[i]["User_ID"].ToString()), ID, r);
				}
			}
		}
		
		protected void lbnLeave_Click(object sender, System.EventArgs e)
		{
			OrgLeaderLeave(1);
			// The random RD value makes each redirect URL differ, and the reload rebuilds the
			// leader labels from the database.
			Random rd = new Random();
			Response.Redirect("OrgTeacherEdit.aspx?MID=" + MID + "&ID=" + ID + "&RD=" + rd.Next());
		}

		protected void lbnLeave2_Click(object sender, System.EventArgs e)
		{
			OrgLeaderLeave(0);
			Random rd = new Random();
			Response.Redirect("OrgTeacherEdit.aspx?MID=" + MID + "&ID=" + ID + "&RD=" + rd.Next());
		}
        private void InitDDLDept()
        {
            ddlDeptList.DataSource = eduOrganization.DeptOrgIndent_GetList(BasePlate.ICurrent.Unit_ID);
            ddlDeptList.DataValueField = "Organization_ID";
            ddlDeptList.DataTextField = "OrganizationName";
            ddlDeptList.DataBind();
        }
        private void InitDDLUser()
        {
            // With no departments, -1 is passed as the department ID.
            int deptid = -1;
            if (ddlDeptList.Items.Count > 0)
                deptid = int.Parse(ddlDeptList.SelectedItem.Value);
            ddlUserList.DataSource = BasePlate.Users.UserInfo_GetList(deptid, "", BasePlate.ICurrent.Unit_ID, false, 1);
            ddlUserList.DataValueField = "User_ID";
            ddlUserList.DataTextField = "UserName";
            ddlUserList.DataBind();
            
            // Current leaders are dropped from the candidates by matching ",id," against
            // LeaderIDs. The loop runs backwards so RemoveAt does not shift items still to be
            // checked.
            if (ViewState["LeaderIDs"] != null)
            {
                string ids = ViewState["LeaderIDs"].ToString();
                for (int i = ddlUserList.Items.Count - 1; i >= 0; i--)
                {
                    if (ids.IndexOf("," + ddlUserList.Items[i].Value + ",") >= 0)
                        ddlUserList.Items.RemoveAt(i);
                }
            }
            // Adding needs both the admin right and at least one remaining candidate.
            lbnAdd.Enabled = (IsAdmin && ddlUserList.Items.Count > 0);
        }
        protected void ddlDeptList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Refills the candidates for the newly chosen department.
            InitDDLUser();
        }

		protected void lbnAdd_Click(object sender, System.EventArgs e)
		{
			//保存前清除已分配组长
			int ismain = int.Parse(hdIsMain.Value);
			// Current leaders of the chosen kind are removed first, so an assignment replaces
			// them. The placeholder text is non-empty too, so OrgLeaderLeave also runs when there
			// are no leaders and simply finds no rows.
			string leaderlblName = (ismain==1) ? lbLeaderName.Text : lbLeaderName2.Text;
			if(leaderlblName.Length > 0) OrgLeaderLeave(ismain);

			// The role follows the stored group type: 62 for a comprehensive group, 63 when both
			// single grade and subject IDs are present.
			int roleid = 62;
			string orgname = "";
			SqlDataReader orgDR = eduOrganization.TeacherOrgInfo_GetSingle(ID);
			if(orgDR.Read())
			{
				orgname = orgDR["OrganizationName"].ToString();
				if(orgDR["SGrade_ID"].ToString().Length > 0 && orgDR["Subject_ID"].ToString().Length > 0) roleid = 63;
			}
			orgDR.Close();
			string rolename = "";
			SqlDataReader roleDR = BasePlate.Roles.RoleInfo_GetSingle(roleid);
			if(roleDR.Read())
			{
				rolename = roleDR["RoleName"].ToString();
			}
			roleDR.Close();
			// The leader's title is the group name joined with the role name read above.
			BasePlate.Organization.OrgLeader_Assume(int.Parse(ddlUserList.SelectedValue), ID, roleid, orgname+rolename, ddlUserList.SelectedItem.Text, ismain, DateTime.Now);
			BasePlate.OperateLog.OperateLog_Add(false, 4, "设置了" + orgname + rolename + "(教师:" + ddlUserList.SelectedItem.Text + ")");
						
			Random rd = new Random();
			Response.Redirect("OrgTeacherEdit.aspx?MID=" + MID + "&ID=" + ID + "&RD=" + rd.Next());
		}

		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			string orgname = tbOrgName.Text;
			int orgtypeid = int.Parse(ddlOrgTypeList.SelectedItem.Value);
			int virtualset = int.Parse(rblIsVirtual.SelectedItem.Value);
			int subjectid = -1;
			int sgradeid = -1;
			string sgradeids = "";
			string subjectids = "";
			// For a comprehensive group, the checked items are joined as comma lists (subjects 4
			// and 7 give "4,7"), and choosing all grades stores "0". The single grade and subject
			// IDs stay -1.
			if(rblType.SelectedValue == "1")//综合备课组
			{
				for(int i=0; i<cblSubjectList.Items.Count; i++)
				{
					if(cblSubjectList.Items[i].Selected) subjectids += "," + cblSubjectList.Items[i].Value;
				}
				if(subjectids.Length > 0) subjectids = subjectids.Substring(1);

				if(rblIsAllSGrade.SelectedValue == "1") sgradeids = "0";
				else
				{
					for(int i=0; i<cblSGradeList.Items.Count; i++)
					{
						if(cblSGradeList.Items[i].Selected) sgradeids += "," + cblSGradeList.Items[i].Value;
					}
					if(sgradeids.Length > 0) sgradeids = sgradeids.Substring(1);
				}

				// Nothing is saved when no subject is checked, or when specific grades are chosen
				// but none is checked.
				if(subjectids.Length <= 0 || sgradeids.Length <= 0) return;
			}
			else
			{
				// A lesson-preparation group needs items in both drop-downs; its comma lists stay
				// empty.
				if(ddlSGradeList.Items.Count <= 0 || ddlSubjectList.Items.Count <= 0) return;
				sgradeid = int.Parse(ddlSGradeList.SelectedItem.Value);
				subjectid = int.Parse(ddlSubjectList.SelectedItem.Value);
			}

			int unitid = BasePlate.ICurrent.Unit_ID;

			if(ID < 0)//添加组织
			{
				///步骤：
				///1、添加组织信息
				///2、添加教师组信息
				int parentid = eduOrganization.TeacherOrgPOrg_Get(BasePlate.ICurrent.Unit_ID);
				ID = BasePlate.Organization.Organization_Add(parentid, orgtypeid, orgname, unitid, virtualset);
				eduOrganization.TeacherOrg_Add(ID, orgname, sgradeid, subjectid, sgradeids, subjectids, unitid);
				BasePlate.OperateLog.OperateLog_Add(false, 3, "添加了组织\"" + orgname + "(ID:" + ID + ")\"");
			}
			else
			{
				BasePlate.Organization.Organization_Save(ID, orgtypeid, orgname, unitid, virtualset);
				eduOrganization.TeacherOrg_Save(ID, orgname, sgradeid, subjectid, sgradeids, subjectids, unitid);
				BasePlate.OperateLog.OperateLog_Add(false, 4, "保存或修改了组织\"" + orgname + "(ID:" + ID + ")\"");

				// These ViewState values come from InitInfo. After a loaded edit, LeaderIDs is at
				// least ",", so a rename updates leader titles even when there are no leaders.
				if(ViewState["TrGroupName"].ToString() != orgname)
				{
					if(ViewState["LeaderIDs"].ToString().Length > 0)
						BasePlate.Organization.OrgLeader_UpdateTitleName(ID, orgname);
				}

				if(ViewState["TrGroupType"].ToString() != rblType.SelectedValue)
				{
					// On a type change, the procedure receives the new role and its counterpart:
					// 125 - 62 = 63 and 125 - 63 = 62, so the pair is 62 and 63 in one order or
					// the other.
					int rolesub = ((rblType.SelectedValue == "1")?62:63);
					object[] objParams = new object[5]{null, ID, orgname, rolesub, 125-rolesub};
					System.Database.Database.ExeProcNonQuery("p_edu_TrGroup_UpdateOrgLeaderRole", objParams);
				}
			}
			Random rd = new Random();
			Response.Redirect("OrgTeacherEdit.aspx?MID=" + MID + "&ID=" + ID + "&RD=" + rd.Next());
		}
		protected void lbnBack_Click(object sender, System.EventArgs e)
		{
			// Returns to the group list, keeping the module number.
			Response.Redirect("OrgTeacher.aspx?MID=" + MID);
		}

		protected void rblType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Type 1 shows the subject checkboxes and the all-grades choice; type 2 shows the
			// single grade and subject drop-downs.
			if(rblType.SelectedValue == "1")
			{
				cblSubjectList.Visible = true;
				rblIsAllSGrade.Visible = true;
				ddlSubjectList.Visible = false;
				ddlSGradeList.Visible = false;
			}
			else
			{
				cblSubjectList.Visible = false;
				rblIsAllSGrade.Visible = false;
				ddlSubjectList.Visible = true;
				ddlSGradeList.Visible = true;
			}
		}
	}
}
