namespace EduPlate
{
    public partial class EduPlate_RenkeClass
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lbTitle;
        protected global::System.Web.UI.WebControls.Label lbFullClassName;
        protected global::System.Web.UI.WebControls.DropDownList ddlSTermList;
        protected global::System.Web.UI.WebControls.DataGrid dgCCTList;
        protected global::System.Web.UI.HtmlControls.HtmlTable tableAdd;
        protected global::System.Web.UI.WebControls.DropDownList ddlCourseList;
        protected global::System.Web.UI.WebControls.DropDownList ddlDeptList;
        protected global::System.Web.UI.WebControls.DropDownList ddlUserList;
        protected global::System.Web.UI.WebControls.LinkButton lbnAdd;
    }
}
