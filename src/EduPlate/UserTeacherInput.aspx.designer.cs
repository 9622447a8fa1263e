namespace EduPlate.EduPlate
{
    public partial class UserTeacherInput
    {
        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;

        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;

        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;

        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::System.Web.UI.WebControls.Label lbTitle;

        protected global::System.Web.UI.WebControls.FileUpload fileInput;

        protected global::System.Web.UI.WebControls.Button btInput;

        protected global::System.Web.UI.WebControls.Label lbMSG;

        protected global::System.Web.UI.HtmlControls.HtmlTable tableSubmit;

        protected global::System.Web.UI.WebControls.Xml xmlInput;

        protected global::System.Web.UI.WebControls.Xml xmlError;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trWait;

        protected global::System.Web.UI.WebControls.LinkButton lbnSubmit;

        protected global::System.Web.UI.WebControls.LinkButton lbnCancel;
    }
}
