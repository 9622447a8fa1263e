/*
 * Shows one student's record in an editable form, along with lists of family members, rewards and
 * punishments, and saves edits through the data layer. On first load Page_Load sets
 * ViewState["Audit"] from the module id and a config value, caches the student's name, grade and
 * unit in ViewState, and calls InitInfo. InitInfo binds the drop-downs before filling the form so
 * stored ids can be selected. lbnOK_Click validates the student number, compares every field with
 * the stored record, saves only when something differs, stores any uploaded photo under the
 * returned edit id and goes to the edit log. The list handlers redirect to child edit pages or
 * delete through the data layer, passing the same Audit flag.
 */
namespace EduPlate.EduPlate
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welsara.Thumbnail;

	public class XJEditStuDetail : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Label lbStudent;
		protected System.Web.UI.WebControls.TextBox tbStudentNo;
		protected System.Web.UI.WebControls.TextBox tbXJNo;
		protected System.Web.UI.WebControls.Label lbClass;
		protected System.Web.UI.WebControls.TextBox tbJG;
		protected System.Web.UI.WebControls.TextBox tbIDNum;
		protected System.Web.UI.WebControls.TextBox tbAddress;
		protected System.Web.UI.WebControls.TextBox tbPostCode;
		protected System.Web.UI.WebControls.TextBox tbJD;
		protected System.Web.UI.WebControls.TextBox tbHJAddress;
		protected System.Web.UI.WebControls.TextBox tbHJPostCode;
		protected System.Web.UI.WebControls.TextBox tbHJJD;
		protected System.Web.UI.WebControls.TextBox tbTel1;
		protected System.Web.UI.WebControls.TextBox tbTel2;
		protected System.Web.UI.WebControls.TextBox tbTel3;
		protected System.Web.UI.WebControls.TextBox tbRTDate;
		protected System.Web.UI.WebControls.TextBox tbRTPlace;
		protected System.Web.UI.WebControls.TextBox tbTYNo;
		protected System.Web.UI.WebControls.TextBox tbMilitoryNo;
		protected System.Web.UI.WebControls.TextBox tbHobby;
		protected System.Web.UI.WebControls.TextBox tbZW;
		protected System.Web.UI.WebControls.TextBox tbRemark1;
		protected System.Web.UI.WebControls.TextBox tbRemark2;
		protected System.Web.UI.WebControls.TextBox tbRemark3;
		protected System.Web.UI.WebControls.TextBox tbRemark4;
		protected System.Web.UI.WebControls.TextBox tbRemark5;
		protected System.Web.UI.WebControls.TextBox tbRemark;
		protected System.Web.UI.WebControls.Image imgPhoto;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.WebControls.DropDownList ddlJD;
		protected System.Web.UI.WebControls.RadioButtonList rblJS;
		protected System.Web.UI.WebControls.RadioButtonList rblSex;
		protected System.Web.UI.WebControls.RadioButtonList rblCJ;
		protected System.Web.UI.WebControls.RadioButtonList rblIsNY;
		protected System.Web.UI.WebControls.RadioButtonList rblIsJW;
		protected System.Web.UI.WebControls.DropDownList ddlNation;
		protected System.Web.UI.WebControls.DropDownList ddlHKType;
		protected System.Web.UI.WebControls.DropDownList ddlZZMM;
		protected System.Web.UI.WebControls.DropDownList ddlToSchoolType;
		protected System.Web.UI.WebControls.LinkButton lbnOK;
		protected System.Web.UI.WebControls.DataList dlFM;
		protected System.Web.UI.WebControls.LinkButton lbnAddFM;
		protected System.Web.UI.WebControls.DataList dlRList;
		protected System.Web.UI.WebControls.LinkButton lbnAddR;
		protected System.Web.UI.WebControls.DataList dlPList;
		protected System.Web.UI.WebControls.LinkButton lbnAddP;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbOriginPath;
   
		/// <summary>
		/// Each id stays -1 when its query string key is absent.
		/// </summary>
		private int MID = -1;
		private int Student_ID = -1;
		private int Class_ID = -1;
		
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPhoto;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The ids are parsed on every request, postbacks included, because the click handlers
			// build URLs and data calls from them. Non-numeric values make int.Parse throw.
			if(Request.QueryString["MID"] != null)
			{
				this.MID = int.Parse(Request.QueryString["MID"].ToString());
			}
			BasePlate.ICheck.CheckModule(this.MID,true);

			if(Request.QueryString["Student_ID"] != null)
			{
				this.Student_ID = int.Parse(Request.QueryString["Student_ID"].ToString());
			}
			if(Request.QueryString["Class_ID"] != null)
			{
				this.Class_ID = int.Parse(Request.QueryString["Class_ID"].ToString());
			}

			if(!IsPostBack)
			{
				// Audit starts as "1" and becomes "0" for module 206 or 226, or for module 16641
				// while XJClassAudit is 0. Every save and delete later parses this value as an
				// int, and every child page URL includes it.
				this.ViewState["Audit"] = "1";
				if(this.MID == 206 || this.MID == 226)
				{
					this.ViewState["Audit"] = "0";
				}
				if(this.MID == 16641 && BasePlate.IConfig.GetConfigInt("XJClassAudit",0) == 0)
				{
					this.ViewState["Audit"] = "0";
				}
				// The button text changes only in the "0" case.
				if(this.ViewState["Audit"].ToString() == "0") this.lbnOK.Text = "确定";

				this.ViewState["UrlRefer"] = Request.UrlReferrer;

				// If the student row isn't found these stay empty, and lbnOK_Click then returns
				// without saving because it checks Grade_ID and Unit_ID for length.
				this.ViewState["StudentName"] = "";
				this.ViewState["Grade_ID"] = "";
				this.ViewState["Unit_ID"] = "";
				SqlDataReader dr = IEdu.StudentInfo_Get(this.Student_ID);
				if(dr.Read())
				{
					this.ViewState["StudentName"] = dr["StudentName"].ToString();
					this.ViewState["Grade_ID"] = dr["Grade_ID"].ToString();
					this.ViewState["Unit_ID"] = dr["Unit_ID"].ToString();
				}
				dr.Close();

				this.lbTitle.Text = BasePlate.Module.ModuleName_Get(this.MID) + " -- 学籍修改";

				ViewState["UrlReferrer"] = Request.UrlReferrer;
				

				this.InitInfo();

				BasePlate.OperateLog.OperateLog_Add(false,0,"查看了\"" + this.Title + "\"的信息");
			}
		}
		private void InitInfo()
		{
			// The drop-downs must be bound first, because the SelectedValue assignments below are
			// matched against the bound items.
			this.InitDDL();

			int iGradeID = 0;
			SqlDataReader dr = eduXJ.XJStudent_GetSingle(this.Student_ID);
			if(dr.Read())
			{
				this.lbStudent.Text = this.ViewState["StudentName"].ToString();
				this.tbStudentNo.Text = dr["StudentNo"].ToString();
				this.tbXJNo.Text = dr["XJNo"].ToString();

				iGradeID = int.Parse(dr["Grade_ID"].ToString());
				this.lbClass.Text = IEdu.ClassName_Get(int.Parse(dr["Class_ID"].ToString()));
				this.tbJG.Text = dr["JG"].ToString();
				this.tbIDNum.Text = dr["IDNum"].ToString();
				this.tbAddress.Text = dr["Address"].ToString();
				this.tbPostCode.Text = dr["PostCode"].ToString();
				this.tbJD.Text = dr["JD"].ToString();
				this.tbHJAddress.Text = dr["HJAddress"].ToString();
				this.tbHJPostCode.Text = dr["HJPostCode"].ToString();
				this.tbHJJD.Text = dr["HJJD"].ToString();
				this.tbTel1.Text = dr["Tel"].ToString();
				this.tbTel2.Text = dr["Tel2"].ToString();
				this.tbTel3.Text = dr["Tel3"].ToString();
				this.tbRTDate.Text = dr["RTDate"].ToString();
				this.tbRTPlace.Text = dr["RTPlace"].ToString();
				this.tbTYNo.Text = dr["TYNo"].ToString();
				this.tbMilitoryNo.Text = dr["MilitoryNo"].ToString();
				this.tbHobby.Text = dr["Hobby"].ToString();
				this.tbZW.Text = dr["ZW"].ToString();
				this.tbRemark1.Text = dr["Remark1"].ToString();
				this.tbRemark2.Text = dr["Remark2"].ToString();
				this.tbRemark3.Text = dr["Remark3"].ToString();
				this.tbRemark4.Text = dr["Remark4"].ToString();
				this.tbRemark5.Text = dr["Remark5"].ToString();
				this.tbRemark.Text = dr["Remark"].ToString();

				// Bit columns come back as "True" or "False" and are mapped to "1" and "0" for the
				// radio lists. lbnOK_Click uses the same mapping when it looks for changes.
				this.rblCJ.SelectedValue = (dr["IsCJ"].ToString() == "True")? "1":"0";
				this.ddlJD.SelectedValue = dr["IsJieDu"].ToString();
				this.rblJS.SelectedValue = (dr["IsJS"].ToString() == "True")? "1":"0";
				// Any Sex value other than "2", including empty, is shown as "1".
				this.rblSex.SelectedValue = (dr["Sex"].ToString() == "2")? "2":"1";
				this.rblIsNY.SelectedValue = dr["IsNY"].ToString();
				this.rblIsJW.SelectedValue = dr["IsJW"].ToString();

				if(dr["Nation_ID"].ToString().Length > 0)
				{
					this.ddlNation.SelectedValue = dr["Nation_ID"].ToString();
				}
				// An empty ZZMM_ID selects "3". Empty Nation_ID and HKType_ID leave the first
				// bound item selected.
				if(dr["ZZMM_ID"].ToString().Length > 0)
				{
					this.ddlZZMM.SelectedValue = dr["ZZMM_ID"].ToString();
				}
				else
				{
					this.ddlZZMM.SelectedValue = "3";
				}
				if(dr["HKType_ID"].ToString().Length > 0)
				{
					this.ddlHKType.SelectedValue = dr["HKType_ID"].ToString();
				}
				if(dr["Photo"].ToString().Length > 0)
				{
					string sApplicationPath = this.Request.ApplicationPath;
					// At the site root ApplicationPath is "/", which would produce "//UpLoad/...".
					// Under "/app" the image URL becomes "/app/UpLoad/StuPhoto/<Photo>".
					// tbOriginPath points to the "_"-prefixed copy that lbnOK_Click saves beside
					// the main file.
					if(sApplicationPath == "/") sApplicationPath = "";
                    this.imgPhoto.ImageUrl = sApplicationPath + "/UpLoad/StuPhoto/" + dr["Photo"].ToString();
					this.tbOriginPath.Value = sApplicationPath + "/UpLoad/StuPhoto/_" + dr["Photo"].ToString();
				}
			}
			dr.Close();
			
			//读取备注标记设置，设置显示
			DataTable dt = eduXJ.RemarkCols_GetList(IEdu.GradeSGradeID_Get(iGradeID));
			// Each Col_ID listed for the id returned by IEdu.GradeSGradeID_Get makes the control
			// "trRemark<Col_ID>" visible. An id with no matching control is skipped.
			if(dt.Rows.Count > 0)
			{
				for(int i=0; i<dt.Rows.Count; i++)
				{
					Control control = this.FindControl("trRemark" + dt.Rows[i]["Col_ID"].ToString());
					if(control != null) control.Visible = true;
				}
			}

			//家庭成员
			this.dlFM.DataSource = eduXJ.FamilyMember_GetList(this.Student_ID);
			// DataKeyField lets each ItemCommand handler read the clicked row's id from DataKeys
			// by item index. InitInfo rebinds all three lists every time it runs.
			this.dlFM.DataKeyField = "FM_ID";
			this.dlFM.DataBind();

			//奖惩信息
			this.dlRList.DataSource = eduXJ.RewardLog_GetList(this.Student_ID);
			this.dlRList.DataKeyField = "RPLog_ID";
			this.dlRList.DataBind();

			this.dlPList.DataSource = eduXJ.PunishmentLog_GetList(this.Student_ID);
			this.dlPList.DataKeyField = "RPLog_ID";
			this.dlPList.DataBind();
		}
		private void InitDDL()
		{
			//户籍类型
			this.ddlHKType.DataSource = eduXJ.HKType_GetList();
			// Value fields hold the ids that InitInfo selects and lbnOK_Click parses as ints.
			this.ddlHKType.DataTextField = "Name";
			this.ddlHKType.DataValueField = "ID";
			this.ddlHKType.DataBind();
			//民族
			this.ddlNation.DataSource = eduXJ.Nation_GetList();
			this.ddlNation.DataTextField = "Name";
			this.ddlNation.DataValueField = "ID";
			this.ddlNation.DataBind();
			//政治面貌
			this.ddlZZMM.DataSource = eduXJ.ZZMM_GetList();
			this.ddlZZMM.DataTextField = "Name";
			this.ddlZZMM.DataValueField = "ID";
			this.ddlZZMM.DataBind();
		}
		protected void lbnOK_Click(object sender, System.EventArgs e)
		{
			string sStudentNo = this.tbStudentNo.Text.Trim();
			// An empty number writes an alert script and focuses the box, and nothing is saved.
			if(sStudentNo.Length <= 0)
			{
				Response.Write("<script>alert('学号不能为空！');</script>");
				this.tbStudentNo.Focus();
			}
			else
			{
				// The number must be unique within the student's grade and unit. A match that
				// belongs to another student stops the save, while a match on this student's own
				// id passes. With grade or unit unknown, the method returns without saving or
				// redirecting.
				if(this.ViewState["Grade_ID"].ToString().Length > 0 && this.ViewState["Unit_ID"].ToString().Length > 0)
				{
					int iStudentID = -1;
					SqlDataReader drNo = eduUsers.StudentInfo_GetSingle(int.Parse(this.ViewState["Grade_ID"].ToString()), sStudentNo,int.Parse(this.ViewState["Unit_ID"].ToString()));
					if(drNo.Read())
					{
						iStudentID = int.Parse(drNo["Student_ID"].ToString());
						if(iStudentID != this.Student_ID)
						{
							Response.Write("<script>alert('此学号与已有学号重复！');</script>");
							this.tbStudentNo.Focus();
							drNo.Close();
							return;
						}
					}
					drNo.Close();
				}
				else
				{
					return;
				}
				string sXJNo = this.tbXJNo.Text.Trim();
				string sJG = this.tbJG.Text.Trim();
				string sIDNum = this.tbIDNum.Text.Trim();
				string sAddress = this.tbAddress.Text.Trim();
				string sPostCode = this.tbPostCode.Text.Trim();
				string sJD = this.tbJD.Text.Trim();
				string sHJAddress = this.tbHJAddress.Text.Trim();
				string sHJPostCode = this.tbHJPostCode.Text.Trim();
				string sHJJD = this.tbHJJD.Text.Trim();
				string sTel1 = this.tbTel1.Text.Trim();
				string sTel2 = this.tbTel2.Text.Trim();
				string sTel3 = this.tbTel3.Text.Trim();
				string sRTDate = this.tbRTDate.Text.Trim();
				string sRTPlace = this.tbRTPlace.Text.Trim();
				string sTYNo = this.tbTYNo.Text.Trim();
				string sMilitoryNo = this.tbMilitoryNo.Text.Trim();
				string sHobby = this.tbHobby.Text.Trim();
				string sZW = this.tbZW.Text.Trim();
				string sRemark1 = this.tbRemark1.Text.Trim();
				string sRemark2 = this.tbRemark2.Text.Trim();
				string sRemark3 = this.tbRemark3.Text.Trim();
				string sRemark4 = this.tbRemark4.Text.Trim();
				string sRemark5 = this.tbRemark5.Text.Trim();
				string sRemark = this.tbRemark.Text.Trim();
				string nIsCJ = this.rblCJ.SelectedValue;
				string nIsJD = this.ddlJD.SelectedValue;
				string nIsJS = this.rblJS.SelectedValue;
				string nIsJW = this.rblIsJW.SelectedValue;
				string nSex = this.rblSex.SelectedValue;
				string nIsNY = this.rblIsNY.SelectedValue;
				string nNation_ID = this.ddlNation.SelectedValue;
				string nZZMM_ID = this.ddlZZMM.SelectedValue;
				string nHKType_ID = this.ddlHKType.SelectedValue;
				// Only the extension of the posted file name is kept, so "C:\pics\me.JPG" gives
				// "JPG". A name without a dot, or whose only dot is at position 0, is kept whole
				// and then fails the image check. An empty name skips the check.
				string sPhoto = this.File1.PostedFile.FileName;
				int iNPLoc = sPhoto.LastIndexOf('.');
				if(iNPLoc > 0)
					sPhoto = sPhoto.Substring(iNPLoc+1);
				if(sPhoto.Length > 0 && !IsImageExtension(sPhoto))
				{
					Response.Write("<script>alert('照片格式不正确！');</script>");
					return;
				}

				// Each trimmed value is compared with the stored row after the same normalization
				// InitInfo applied, so an unchanged form saves nothing. Any chosen photo counts as
				// a change. If the row isn't found, nothing is marked changed and no save happens.
				bool IsChanged = false;

				SqlDataReader dr = eduXJ.XJStudent_GetSingle(this.Student_ID);
				if(dr.Read())
				{
					if(sStudentNo != dr["StudentNo"].ToString())IsChanged=true;
					if(sXJNo!= dr["XJNo"].ToString())IsChanged=true;
					if(sJG!= dr["JG"].ToString())IsChanged=true;
					if(sIDNum!= dr["IDNum"].ToString())IsChanged=true;
					if(sAddress!= dr["Address"].ToString())IsChanged=true;
					if(sPostCode!= dr["PostCode"].ToString())IsChanged=true;
					if(sJD!= dr["JD"].ToString())IsChanged=true;
					if(sHJAddress!= dr["HJAddress"].ToString())IsChanged=true;
					if(sHJPostCode!= dr["HJPostCode"].ToString())IsChanged=true;
					if(sHJJD!= dr["HJJD"].ToString())IsChanged=true;
					if(sTel1!= dr["Tel"].ToString())IsChanged=true;
					if(sTel2!= dr["Tel2"].ToString())IsChanged=true;
					if(sTel3!= dr["Tel3"].ToString())IsChanged=true;
					if(sRTDate!= dr["RTDate"].ToString())IsChanged=true;
					if(sRTPlace!= dr["RTPlace"].ToString())IsChanged=true;
					if(sTYNo!= dr["TYNo"].ToString())IsChanged=true;
					if(sMilitoryNo!= dr["MilitoryNo"].ToString())IsChanged=true;
					if(sHobby!= dr["Hobby"].ToString())IsChanged=true;
					if(sZW!= dr["ZW"].ToString())IsChanged=true;
					if(sRemark1!= dr["Remark1"].ToString())IsChanged=true;
					if(sRemark2!= dr["Remark2"].ToString())IsChanged=true;
					if(sRemark3!= dr["Remark3"].ToString())IsChanged=true;
					if(sRemark4!= dr["Remark4"].ToString())IsChanged=true;
					if(sRemark5!= dr["Remark5"].ToString())IsChanged=true;
					if(sRemark!= dr["Remark"].ToString())IsChanged=true;
					if(nIsCJ!= ((dr["IsCJ"].ToString()=="True")? "1" : "0") )IsChanged=true;
					if(nIsJD!= dr["IsJieDu"].ToString())IsChanged=true;
					if(nIsJS!= ((dr["IsJS"].ToString()=="True")? "1" : "0") )IsChanged=true;
					// A stored Sex value is compared as is, and an empty one counts as "1".
					if(nSex!= ((dr["Sex"].ToString().Length > 0)? dr["Sex"].ToString():"1") )IsChanged=true;
					if(nIsNY!= dr["IsNY"].ToString())IsChanged=true;
					if(nIsJW!= dr["IsJW"].ToString())IsChanged=true;
					if(nNation_ID!= dr["Nation_ID"].ToString())IsChanged=true;
					if(nZZMM_ID!= dr["ZZMM_ID"].ToString())IsChanged=true;
					if(nHKType_ID!= dr["HKType_ID"].ToString())IsChanged=true;
					if(sPhoto.Length>0)IsChanged=true;
				}
				dr.Close();

				if(IsChanged)
				{
					// Every radio and drop-down value must parse as an int, and sPhoto passes only
					// the extension. A positive return is treated as the new edit id.
					int iEditID = eduXJ.StudentBaseInfo_Save(this.Student_ID,sStudentNo,sXJNo,sJG,sIDNum,sAddress,sPostCode,sJD,sHJAddress,sHJPostCode,sHJJD,sTel1,sTel2,sTel3,sRTDate,sRTPlace,sTYNo,sMilitoryNo,sHobby,sZW,sRemark1,sRemark2,sRemark3,sRemark4,sRemark5,sRemark,int.Parse(nIsCJ),int.Parse(nIsJD),int.Parse(nIsJS),int.Parse(nSex),int.Parse(nIsNY),int.Parse(nIsJW),int.Parse(nNation_ID),int.Parse(nZZMM_ID),int.Parse(nHKType_ID),sPhoto,int.Parse(this.ViewState["Audit"].ToString()),BasePlate.ICurrent.User_ID,BasePlate.ICurrent.UserName);
					
					if(iEditID > 0)
					{
						// The upload is written twice, for example as 57.jpg and _57.jpg for edit
						// id 57 with a "jpg" extension. Only the first path is then passed to
						// Thumbnail.ToThumbnail with 120 and 180.
						if(sPhoto.Length > 0)
						{
							//上传头像
							string sSavePath = Request.PhysicalApplicationPath + "\\UpLoad\\StuPhoto\\";
							// Creating the folder when it is missing keeps the first upload from
							// failing on an absent directory.
							if(!System.IO.Directory.Exists(sSavePath))
							{
								System.IO.Directory.CreateDirectory(sSavePath);
							}
							string sRealName = sSavePath + "_" + iEditID.ToString() + "." + sPhoto;
							sSavePath = sSavePath + iEditID.ToString() + "." + sPhoto;
							this.File1.PostedFile.SaveAs(sSavePath);
							this.File1.PostedFile.SaveAs(sRealName);
							Thumbnail.ToThumbnail(sSavePath,120,180);
						}
						bool bIsCritical = false;
						BasePlate.OperateLog.OperateLog_Add(bIsCritical,4,"修改了学生[" + this.ViewState["StudentName"].ToString() + "]的基本信息[编号：" + iEditID.ToString() + "]");

					}
				}

				// This runs whether or not anything was saved, so an unchanged form also returns
				// to the student's edit log.
				Response.Redirect("XJEditLog.aspx?MID=" + this.MID.ToString() + "&Student_ID=" + this.Student_ID.ToString());
			}
		}

		/// <summary>
		/// Builds the pattern "*.&lt;ext&gt;" and matches it, ignoring case, against each entry of
		/// every installed GDI+ decoder's semicolon-separated FilenameExtension list. For example,
		/// "jpg" becomes "*.jpg" and matches "*.JPG". Decoders with no list are skipped.
		/// </summary>
		private static bool IsImageExtension(string sExt)
		{
			string sPattern = "*." + sExt;
			foreach(System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
			{
				if(codec.FilenameExtension == null) continue;
				foreach(string sItem in codec.FilenameExtension.Split(';'))
				{
					if(string.Equals(sItem.Trim(), sPattern, StringComparison.OrdinalIgnoreCase)) return true;
				}
			}
			return false;
		}

		protected void lbnAddFM_Click(object sender, System.EventArgs e)
		{
			// The add link carries the Audit flag and the class and student ids. The edit link in
			// dlFM_ItemCommand adds the member ID as well.
			string sUrl = "XJEditFM.aspx?MID=" + this.MID.ToString() + "&Audit=" +this.ViewState["Audit"].ToString() + "&Class_ID="+this.Class_ID+"&Student_ID=" + this.Student_ID.ToString();

			Response.Redirect(sUrl);
		}
		protected void dlFM_ItemCommand(object source, System.Web.UI.WebControls.DataListCommandEventArgs e)
		{
			if(e.Item.ItemIndex < 0)return;

			// The member's relation and name are read before the command runs, to build the delete
			// log text.
			int iID = int.Parse(this.dlFM.DataKeys[e.Item.ItemIndex].ToString());
			string sMemberInfo = "";
			SqlDataReader dr = eduXJ.FamilyMember_GetSingle(iID);
			if(dr.Read())
			{
				sMemberInfo = dr["Relation"].ToString() + ":" + dr["FMName"].ToString();
			}
			dr.Close();

			switch (e.CommandName)
			{
				case "Edit":
                    		string sUrl = "XJEditFM.aspx?MID=" + this.MID.ToString() + "&Audit=" +this.ViewState["Audit"].ToString() + "&ID=" + iID.ToString() +"&Class_ID="+this.Class_ID;

					// Student_ID is appended only while ViewState holds no SelfStudentID entry.
					if(this.ViewState["SelfStudentID"] == null)
					{
						sUrl += "&Student_ID=" + this.Student_ID.ToString();
					}
					// Response.Redirect ends the response by default, so neither the break nor the
					// InitInfo call below runs on this path.
					Response.Redirect(sUrl);
					break;
				case "Del":
					// A positive return means the delete went through: it is logged and the page
					// moves to the edit log. Otherwise control falls through to InitInfo, which
					// refills the form and lists in place.
					int iEditID = eduXJ.FMInfo_Delete(iID,int.Parse(this.ViewState["Audit"].ToString()),BasePlate.ICurrent.User_ID,BasePlate.ICurrent.UserName);
					if(iEditID > 0)
					{
						bool bIsCritical = false;
						BasePlate.OperateLog.OperateLog_Add(bIsCritical,5,"删除了学生" + this.ViewState["StudentName"].ToString() + "的" + sMemberInfo + "的信息");

						Response.Redirect("XJEditLog.aspx?MID=" + this.MID.ToString() + "&Student_ID=" + this.Student_ID.ToString());
					}
					break;
			}
			this.InitInfo();
		}
		protected void lbnAddR_Click(object sender, System.EventArgs e)
		{
			// RPType=1 opens the reward form, and lbnAddP uses 0 for punishments. Edit links from
			// either list carry no RPType.
			Response.Redirect("XJEditRP.aspx?MID=" + this.MID.ToString() + "&Audit=" +this.ViewState["Audit"].ToString() + "&RPType=1&Student_ID=" + this.Student_ID.ToString());
		}
		protected void dlRList_ItemCommand(object source, System.Web.UI.WebControls.DataListCommandEventArgs e)
		{
			if(e.Item.ItemIndex < 0)return;

			int iID = int.Parse(this.dlRList.DataKeys[e.Item.ItemIndex].ToString());

			switch (e.CommandName)
			{
				case "Edit":
					Response.Redirect("XJEditRP.aspx?MID=" + this.MID.ToString() + "&Audit=" +this.ViewState["Audit"].ToString() + "&ID=" + iID.ToString() + "&Student_ID=" + this.Student_ID.ToString());
					break;
				case "Del":
					int iEditID = eduXJ.RPLog_Delete(iID,int.Parse(this.ViewState["Audit"].ToString()),BasePlate.ICurrent.User_ID,BasePlate.ICurrent.UserName);
					if(iEditID > 0)
					{
						bool bIsCritical = false;
						// The log text records the id returned by RPLog_Delete, not the clicked
						// row's key.
						BasePlate.OperateLog.OperateLog_Add(bIsCritical,5,"删除了" + this.ViewState["StudentName"].ToString() + "的奖励信息[RPLog_ID=" + iEditID.ToString() + "]");

						Response.Redirect("XJEditLog.aspx?MID=" + this.MID.ToString() + "&Student_ID=" + this.Student_ID.ToString());
					}
					break;
			}

			this.InitInfo();
		}
		protected void lbnAddP_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("XJEditRP.aspx?MID=" + this.MID.ToString() + "&Audit=" +this.ViewState["Audit"].ToString() + "&RPType=0&Student_ID=" + this.Student_ID.ToString());		
		}
		protected void dlPList_ItemCommand(object source, System.Web.UI.WebControls.DataListCommandEventArgs e)
		{
			if(e.Item.ItemIndex < 0)return;

			int iID = int.Parse(this.dlPList.DataKeys[e.Item.ItemIndex].ToString());

			switch (e.CommandName)
			{
				case "Edit":
					Response.Redirect("XJEditRP.aspx?MID=" + this.MID.ToString() + "&Audit=" +this.ViewState["Audit"].ToString() + "&ID=" + iID.ToString() + "&Student_ID=" + this.Student_ID.ToString());
					break;
				case "Del":
					// Follows the same flow as the reward list; only the log text differs.
					int iEditID = eduXJ.RPLog_Delete(iID,int.Parse(this.ViewState["Audit"].ToString()),BasePlate.ICurrent.User_ID,BasePlate.ICurrent.UserName);
					if(iEditID > 0)
					{
						bool bIsCritical = false;
						BasePlate.OperateLog.OperateLog_Add(bIsCritical,5,"删除了" + this.ViewState["StudentName"].ToString() + "的处分信息[RPLog_ID=" + iEditID.ToString() + "]");

						Response.Redirect("XJEditLog.aspx?MID=" + this.MID.ToString() + "&Student_ID=" + this.Student_ID.ToString());
					}
					break;
			}

			// Reached only when no redirect happened, that is for an unrecognized command or for a
			// delete that returned 0 or less.
			this.InitInfo();
		}
	}
}
