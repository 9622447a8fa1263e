namespace EduPlate
{
    public partial class EduPlate_StudentEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden tbUser_ID;
        protected global::System.Web.UI.WebControls.Label lbTitle;
        protected global::System.Web.UI.WebControls.TextBox tbStudentNo;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvStudentNo;
        protected global::System.Web.UI.WebControls.TextBox tbStudentName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvStudentName;
        protected global::System.Web.UI.WebControls.TextBox tbTYBH;
        protected global::System.Web.UI.WebControls.RadioButtonList rblSex;
        protected global::System.Web.UI.WebControls.TextBox tbBirthday;
        protected global::System.Web.UI.WebControls.RadioButtonList rblIsJieDu;
        protected global::System.Web.UI.WebControls.CheckBox cbEditUser;
        protected global::System.Web.UI.WebControls.LinkButton lbnSubmit;
        protected global::System.Web.UI.WebControls.Label lbMessage;
        protected global::System.Web.UI.WebControls.DropDownList ddlParent;
        protected global::System.Web.UI.WebControls.LinkButton lbnDeleteRelate;
        protected global::System.Web.UI.WebControls.Label lbChildLoginID;
        protected global::System.Web.UI.WebControls.Label lbParentLoginID;
        protected global::System.Web.UI.WebControls.Label lbChildMP;
        protected global::System.Web.UI.WebControls.Label lbParentMP;
        protected global::System.Web.UI.WebControls.LinkButton lbnNoLogin;
        protected global::System.Web.UI.WebControls.LinkButton lbnReSet;
        protected global::System.Web.UI.WebControls.DropDownList ddlUserList;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trZJ;
        protected global::System.Web.UI.WebControls.RadioButtonList rblIsZJ;
    }
}
