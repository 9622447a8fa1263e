/*
 * Shows, adds or edits one family member of a student, driven by query-string values: ID picks the
 * record to edit, CID an optional record to compare against, Student_ID the owner and Audit the
 * mode. On the first request Page_Load stores the student's name in ViewState, then InitInfo fills
 * the ZZMM drop-down and the fields. When Audit is -1, InitInfo makes every field read-only and
 * shades fields that differ from the CID record. lbnOK_Click validates the input and adds a record
 * when ID is missing or not positive; otherwise it saves only if some field changed. It logs a
 * successful write and then redirects to the same student's edit log.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BasePlate;
using EduPlate;

namespace EduPlate.EduPlate
{
    public class XJEditFM : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbRelation;
        protected TextBox tbFMName;
        protected TextBox tbAge;
        protected DropDownList ddlFMZZMM;
        protected TextBox tbUnitName;
        protected TextBox tbPost;
        protected TextBox tbUnitAddress;
        protected TextBox tbUnitPostCode;
        protected TextBox tbFMTel1;
        protected TextBox tbFMTel2;
        protected TextBox tbFMTel3;
        protected TextBox tbRestDay;
        protected LinkButton lbnOK;
        protected HtmlTable tbOK;

        private int MID=-1;
        private int FM_ID=-1;
        /// <summary>
        /// Stays -1 unless Audit is in the query string. -1 means browse-only; any other value is
        /// passed through to the add and save calls.
        /// </summary>
        private int Audit=-1;
        private int Student_ID=-1;
        /// <summary>
        /// ID of a second family-member record, used only in browse mode to highlight fields that
        /// differ from the record being shown.
        /// </summary>
        private int CFM_ID=-1;
        protected void Page_Load(object sender,EventArgs e)
        {
            if(Request.QueryString["MID"]!=null) {
                MID=int.Parse(Request.QueryString["MID"].ToString());
            }
            ICheck.CheckModule(MID,true);
            if(Request.QueryString["Audit"]!=null) {
                Audit=int.Parse(Request.QueryString["Audit"].ToString());
            }
            if(Request.QueryString["ID"]!=null) {
                FM_ID=int.Parse(Request.QueryString["ID"].ToString());
            }
            if(Request.QueryString["CID"]!=null) {
                CFM_ID=int.Parse(Request.QueryString["CID"].ToString());
            }
            if(Request.QueryString["Student_ID"]!=null) {
                Student_ID=int.Parse(Request.QueryString["Student_ID"].ToString());
            }
            //取得学生姓名
            if(!IsPostBack){
                // Kept in ViewState so lbnOK_Click can name the student in its log text on a
                // postback without querying again. It stays empty when Student_ID finds no row.
                ViewState["StudentName"]="";
                SqlDataReader dr=IEdu.StudentInfo_Get(Student_ID);
                if(dr.Read()){
                    ViewState["StudentName"]=dr["StudentName"].ToString();
                }
                dr.Close();
                // 显示标题
                lbTitle.Text="家庭成员信息 -- "+ViewState["StudentName"].ToString();

                InitInfo();
                // Logs a query only when an existing record was asked for; the empty add form is
                // not logged.
                if(FM_ID>0) {
                    OperateLog.OperateLog_Add(false,(int)OperateLog.eLogOperateType.Query,"查看了\""+Title
                        +"\"["+tbRelation.Text+":"+tbFMName.Text+"]");
                }
            }
        }

        /// <summary>
        /// Binds the ZZMM list first so that the stored ZZMM_ID can then be selected among its
        /// items.
        /// </summary>
        private void InitInfo() {
            ddlFMZZMM.DataSource=eduXJ.ZZMM_GetList();
            ddlFMZZMM.DataTextField="Name";
            ddlFMZZMM.DataValueField="ID";
            ddlFMZZMM.DataBind();

            if(FM_ID>0) {
                SqlDataReader dr=eduXJ.FamilyMember_GetSingle(FM_ID);
                if(dr.Read()) {
                    tbRelation.Text=dr["Relation"].ToString();
                    tbFMName.Text=dr["FMName"].ToString();
                    // Age is derived, not stored: it is the current year minus CSNF, so a CSNF 40
                    // below the current year shows 40. lbnOK_Click reverses the same sum.
                    tbAge.Text=(DateTime.Now.Year-int.Parse(dr["CSNF"].ToString())).ToString();
                    ddlFMZZMM.SelectedValue=dr["ZZMM_ID"].ToString();
                    tbUnitName.Text=dr["UnitName"].ToString();
                    tbPost.Text=dr["Post"].ToString();
                    tbUnitAddress.Text=dr["UnitAddress"].ToString();
                    tbUnitPostCode.Text=dr["UnitPostCode"].ToString();
                    tbFMTel1.Text=dr["FMTel"].ToString();
                    tbFMTel2.Text=dr["FMTel2"].ToString();
                    tbFMTel3.Text=dr["FMTel3"].ToString();
                    tbRestDay.Text=dr["RestDay"].ToString();
                }
                dr.Close();
            }
            // An Audit value of -1 is browse mode: all inputs are locked and the tbOK table is
            // hidden.
            if(Audit==-1) {
                //浏览
                tbRelation.ReadOnly=true;
                tbFMName.ReadOnly=true;
                tbAge.ReadOnly=true;
                ddlFMZZMM.Enabled=false;
                tbUnitName.ReadOnly=true;
                tbPost.ReadOnly=true;
                tbUnitAddress.ReadOnly=true;
                tbUnitPostCode.ReadOnly=true;
                tbFMTel1.ReadOnly=true;
                tbFMTel2.ReadOnly=true;
                tbFMTel3.ReadOnly=true;
                tbRestDay.ReadOnly=true;
                tbOK.Visible=false;
                //审核页中的对比颜色显示
                if(CFM_ID>0) {
                    // Each shown value is compared as a string with the CID record, and every
                    // field that differs gets a light-yellow background. The age is derived the
                    // same way on both sides, so equal CSNF values never shade it.
                    SqlDataReader dr=eduXJ.FamilyMember_GetSingle(CFM_ID);
                    if(dr.Read()){
                        if(tbRelation.Text!=dr["Relation"].ToString()) tbRelation.BackColor=System.Drawing.Color.LightYellow;
                        if(tbFMName.Text!=dr["FMName"].ToString()) tbFMName.BackColor=System.Drawing.Color.LightYellow;
                        if(tbAge.Text!=(DateTime.Now.Year-int.Parse(dr["CSNF"].ToString())).ToString()) tbAge.BackColor=System.Drawing.Color.LightYellow;
                        if(ddlFMZZMM.SelectedValue!=dr["ZZMM_ID"].ToString()) ddlFMZZMM.BackColor=System.Drawing.Color.LightYellow;
                        if(tbUnitName.Text!=dr["UnitName"].ToString()) tbUnitName.BackColor=System.Drawing.Color.LightYellow;
                        if(tbPost.Text!=dr["Post"].ToString()) tbPost.BackColor=System.Drawing.Color.LightYellow;
                        if(tbUnitAddress.Text!=dr["UnitAddress"].ToString()) tbUnitAddress.BackColor=System.Drawing.Color.LightYellow;
                        if(tbUnitPostCode.Text!=dr["UnitPostCode"].ToString()) tbUnitPostCode.BackColor=System.Drawing.Color.LightYellow;
                        if(tbFMTel1.Text!=dr["FMTel"].ToString()) tbFMTel1.BackColor=System.Drawing.Color.LightYellow;
                        if(tbFMTel2.Text!=dr["FMTel2"].ToString()) tbFMTel2.BackColor=System.Drawing.Color.LightYellow;
                        if(tbFMTel3.Text!=dr["FMTel3"].ToString()) tbFMTel3.BackColor=System.Drawing.Color.LightYellow;
                        if(tbRestDay.Text!=dr["RestDay"].ToString()) tbRestDay.BackColor=System.Drawing.Color.LightYellow;
                    }
                    dr.Close();
                }
            }
        }

        /// <summary>
        /// Validation runs in field order and stops at the first failure: it writes an alert
        /// script, focuses the field and returns without saving or redirecting.
        /// </summary>
        protected void lbnOK_Click(object sender,EventArgs e)
        {
            string Relation=tbRelation.Text.Trim();
            if(!(Relation.Length>0)) {
                Response.Write("<script>alert('请填入家庭成员的称谓！');</script>");
                tbRelation.Focus();
                return;
            }
            string FMName=tbFMName.Text.Trim();
            if(!(FMName.Length>0)) {
                Response.Write("<script>alert('请填入家庭成员的姓名！');</script>");
                tbFMName.Focus();
                return;
            }
            string SAge=tbAge.Text.Trim();
            if(!ITool.IsNumber(SAge)) {
                Response.Write("<script>alert('请填入家庭成员的年龄！');</script>");
                tbAge.Focus();
                return;
            }
            // Turns the entered age back into CSNF: an age of 40 stores the current year minus 40.
            int CSNF=DateTime.Now.Year-int.Parse(SAge);
            int ZZMM_ID=int.Parse(ddlFMZZMM.SelectedValue);
            string UnitName=tbUnitName.Text.Trim();
            string Post=tbPost.Text.Trim();
            string UnitAddress=tbUnitAddress.Text.Trim();

            string UnitPostCode=tbUnitPostCode.Text.Trim();
            // An empty post code is allowed; any other value must be exactly six characters long,
            // whatever the characters are.
            if(UnitPostCode.Length>0 && UnitPostCode.Length!=6) {
                Response.Write("<script>alert('请填入六位邮政编码！');</script>");
                tbUnitPostCode.Focus();
                return;
            }
            string RestDay=tbRestDay.Text.Trim();
            string FMTel1=tbFMTel1.Text.Trim();
            string FMTel2=tbFMTel2.Text.Trim();
            string FMTel3=tbFMTel3.Text.Trim();

            // A missing or non-positive ID means a new record for Student_ID; Audit and the
            // current user go with it.
            if(FM_ID<=0) {
                //添加
                int i=eduXJ.FamilyMember_Add(Student_ID,Relation,FMName,CSNF,ZZMM_ID,UnitName,Post,UnitAddress,UnitPostCode,
                    RestDay,FMTel1,FMTel2,FMTel3,Audit,ICurrent.User_ID,ICurrent.UserName);
                // Logs only on a positive return from the add call.
                if(i>0) {
                    //INFO 日志
                    OperateLog.OperateLog_Add(false,(int)OperateLog.eLogOperateType.Add,
                        "添加了学生["+ViewState["StudentName"].ToString()+"]的家庭成员["+Relation+":"+FMName+"]信息");
                }
            } else {
                //修改
                bool blChanged=false;
                // Compares every trimmed input, and CSNF as text, with the stored row. If nothing
                // differs, or the row is not found, no save call is made.
                SqlDataReader drtest=eduXJ.FamilyMember_GetSingle(FM_ID);
                if(drtest.Read()) {
                    if(Relation!=drtest["Relation"].ToString()) blChanged=true;
                    if(FMName!=drtest["FMName"].ToString()) blChanged=true;
                    if(CSNF.ToString()!=drtest["CSNF"].ToString()) blChanged=true;
                    if(ZZMM_ID.ToString()!=drtest["ZZMM_ID"].ToString()) blChanged=true;
                    if(UnitName!=drtest["UnitName"].ToString()) blChanged=true;
                    if(Post!=drtest["Post"].ToString()) blChanged=true;
                    if(UnitAddress!=drtest["UnitAddress"].ToString()) blChanged=true;
                    if(UnitPostCode!=drtest["UnitPostCode"].ToString()) blChanged=true;
                    if(RestDay!=drtest["RestDay"].ToString()) blChanged=true;
                    if(FMTel1!=drtest["FMTel"].ToString()) blChanged=true;
                    if(FMTel2!=drtest["FMTel2"].ToString()) blChanged=true;
                    if(FMTel3!=drtest["FMTel3"].ToString()) blChanged=true;
                }
                drtest.Close();
                if(blChanged) {
                    int i=eduXJ.FamilyMemberInfo_Save(Student_ID,Relation,FMName,CSNF,ZZMM_ID,UnitName,Post,UnitAddress,UnitPostCode,
                        RestDay,FMTel1,FMTel2,FMTel3,Audit,ICurrent.User_ID,ICurrent.UserName,FM_ID);
                    // The log entry is written only when the save call returns a positive value.
                    if(i>0) {
                        //INFO 日志
                        OperateLog.OperateLog_Add(false,(int)OperateLog.eLogOperateType.Edit,
                            "修改了学生["+ViewState["StudentName"].ToString()+"]的家庭成员["+Relation+":"+FMName+"]信息");
                    }
                }
            }
            // Reached after any passing validation, so the browser returns to the student's edit
            // log whether the record was added, saved or left unchanged, or the call returned
            // zero.
            Response.Redirect("XJEditLog.aspx?MID="+MID.ToString()+"&Student_ID="+Student_ID.ToString());
        }
    }
}
