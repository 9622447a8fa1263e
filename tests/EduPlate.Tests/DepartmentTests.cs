/*
 * Drives the department pages as the signed-in school administrator through Browser, checking both
 * the rendered grid and the sysOrganization rows. Departments are added through the list's add
 * link and the edit page, and rows are acted on through the postback targets that RowTarget finds
 * in the grid. Db seeds rows directly for the move-down case and deletes only those rows
 * afterwards; departments added through the pages stay in the database.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class DepartmentTests
    {
        /// <summary>
        /// Opens the list under parent, where 0 is the top level, and posts lbnAdd, which must land
        /// on OrgNormalEdit.aspx. It then submits the edit form with type 1 and not virtual.
        /// </summary>
        private static async Task AddDepartment(Browser b, int parent, string name)
        {
            await b.Get("EduPlate/OrgNormal.aspx?MID=102&ID=" + parent);
            await b.PostBack("lbnAdd");
            Assert.Contains("OrgNormalEdit.aspx", b.Url);
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["tbOrgName"] = name, ["ddlOrgTypeList"] = "1", ["rblIsVirtual"] = "0"
            });
        }

        /// <summary>
        /// A name with no row gives null, which Convert.ToInt32 turns into 0; names are assumed to
        /// be unique.
        /// </summary>
        private static int IdOf(string name) =>
            System.Convert.ToInt32(Db.Scalar("SELECT Organization_ID FROM sysOrganization WHERE OrganizationName = @n", ("@n", name)));

        [Fact]
        public async Task DepartmentsAreAddedEditedMovedDetachedAndDeleted()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await AddDepartment(b, 0, "德育处");
            await AddDepartment(b, 0, "办公室");
            // The Singleline order check expects the existing 总务处 to come first and the two new
            // departments to follow in the order they were added.
            Assert.Matches(new Regex("总务处.*德育处.*办公室", RegexOptions.Singleline), b.Html);

            await b.PostBack(b.RowTarget("德育处", "lbnEdit"));
            // The edit page must show the current name; the regex relies on value coming before
            // name in the rendered input.
            Assert.Equal("德育处", Regex.Match(b.Html, "value=\"([^\"]*)\" name=\"tbOrgName\"").Groups[1].Value);
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["tbOrgName"] = "政教处", ["ddlOrgTypeList"] = "1" });
            Assert.Contains("政教处", b.Html);

            // The two were added next to each other, so one move up puts 办公室 ahead of 政教处.
            await b.PostBack(b.RowTarget("办公室", "lbnMoveUp"));
            Assert.Matches(new Regex("办公室.*政教处", RegexOptions.Singleline), b.Html);

            int office = IdOf("办公室");
            // A child is made under 办公室 so that detaching it can be checked in the database as a
            // parent ID of 0.
            await AddDepartment(b, office, "文印室");
            await b.PostBack(b.RowTarget("文印室", "lbnDetach"));
            Assert.Equal(0, System.Convert.ToInt32(Db.Scalar("SELECT POrganization_ID FROM sysOrganization WHERE Organization_ID = @id", ("@id", IdOf("文印室")))));

            // Returns to the top-level list so that RowTarget searches the grid that holds 政教处.
            await b.Get("EduPlate/OrgNormal.aspx?MID=102&ID=0");
            await b.PostBack(b.RowTarget("政教处", "lbnDelete"));
            Assert.DoesNotContain("政教处", b.Html);
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM sysOrganization WHERE OrganizationName = '政教处'"));
        }

        [Fact]
        public async Task MovingDownPassesAGradeThatTheListDoesNotShow()
        {
            // The three rows have consecutive Sort values 900 to 902. The middle row has
            // OrgType_ID 11, the type the list hides. Moving 上移处 down must still end with it below
            // 下移处. The fixed IDs let the finally block remove exactly these rows even when an
            // assert fails.
            Db.Scalar("INSERT INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) " +
                "VALUES (2601, 0, '上移处', 1, 0, 2, 900), (2602, 0, '移动届', 11, 0, 2, 901), (2603, 0, '下移处', 1, 0, 2, 902)");
            try
            {
                var b = new Browser();
                await b.SignIn("sch1_admin", "admin123");
                await b.Get("EduPlate/OrgNormal.aspx?MID=102&ID=0");
                await b.PostBack(b.RowTarget("上移处", "lbnMoveDown"));
                Assert.Matches(new Regex("下移处.*上移处", RegexOptions.Singleline), b.Html);
            }
            finally
            {
                Db.Scalar("DELETE FROM sysOrganization WHERE Organization_ID IN (2601, 2602, 2603)");
            }
        }

        [Fact]
        public async Task TheDepartmentTreeServiceAnswersTheSignedInUnitsTree()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            var xml = await b.Post("EduPlate/eduTree.asmx/OrgNormalTreeGet");
            // The tree must start with unit 0, named after the school, with 教务处 (ID 1) as its
            // first child.
            Assert.Matches(new Regex("<Record ID=\"0\" NAME=\"第一中学\">\\s*<Record ID=\"1\" NAME=\"教务处\""), xml);
        }

        [Fact]
        public async Task TheModalDialogFramesThePageItNames()
        {
            // Path is percent-encoded so that its own ?, = and & stay inside the Path value. The
            // page writes it into the iframe src with & encoded as &amp;, and follows the title
            // with an ideographic space.
            var html = await new Browser().Get("EduPlate/ModalDialog.aspx?Path=OrgNormalEdit.aspx%3FMID%3D102%26PID%3D0&Title=" + System.Uri.EscapeDataString("添加部门"));
            Assert.Contains("<iframe src=\"OrgNormalEdit.aspx?MID=102&amp;PID=0\"", html);
            Assert.Contains("添加部门\u3000", html);
        }

        [Fact]
        public async Task AnEmptyDepartmentNameIsCheckedByTheNameValidator()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            var html = await b.Get("EduPlate/OrgNormalEdit.aspx?MID=102&PID=0");
            // Only the rendered validator markup and its script wiring are checked; nothing is
            // posted.
            Assert.Matches(new Regex("id=\"RequiredFieldValidator1\"[^>]*>请输入名称"), html);
            Assert.Contains("RequiredFieldValidator1.controltovalidate = \"tbOrgName\"", html);
        }
    }
}
