namespace EduPlate
{
    public partial class EduPlate_OrgClassEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;

        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;

        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lbTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlClassNo;

        protected global::System.Web.UI.WebControls.TextBox tbClassName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.DropDownList ddlOrgTypeList;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;

        protected global::System.Web.UI.WebControls.RadioButtonList rblIsVirtual;

        protected global::System.Web.UI.WebControls.LinkButton lbnSubmit;
    }
}
