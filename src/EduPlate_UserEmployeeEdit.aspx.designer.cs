namespace EduPlate
{
    public partial class EduPlate_UserEmployeeEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden tbUser_ID;
        protected global::System.Web.UI.WebControls.Label lbTitle;
        protected global::System.Web.UI.WebControls.TextBox tbEmployeeNo;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvEmployeeNo;
        protected global::System.Web.UI.WebControls.TextBox tbEmployeeName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvEmployeeName;
        protected global::System.Web.UI.WebControls.RadioButtonList rblSex;
        protected global::System.Web.UI.WebControls.CheckBox cbEditUser;
        protected global::System.Web.UI.WebControls.LinkButton lbnSubmit;
    }
}
