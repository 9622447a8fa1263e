/*
 * Runs employee scenarios as sch1_admin and checks both the pages and the sysUser and eduEmployee
 * rows. The scenarios cover adding with or without a login account, editing, moving between
 * departments, leaving, deleting, and refusing bad login IDs. AddEmployee opens a department's
 * list and the add form, optionally ticks cbAddUser, and submits. Later steps act on grid rows
 * through RowTarget and read the database through Db.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class EmployeeTests
    {
        /// <summary>
        /// When loginID is given, cbAddUser is first posted as the event target, so the login field
        /// is rendered before it is filled. The same fields dictionary is reused, so the typed
        /// values survive that postback. With null, no account is requested.
        /// </summary>
        private static async Task<string> AddEmployee(Browser b, int org, string no, string name, string loginID)
        {
            await b.Get("EduPlate/UserEmployee.aspx?MID=202&ID=" + org);
            await b.PostBack("lbnAdd");
            var fields = new Dictionary<string, string>
            {
                ["tbEmployeeNo"] = no, ["tbEmployeeName"] = name, ["rblSex"] = "2", ["ddlInOrgType"] = "2"
            };
            if (loginID != null)
            {
                fields["cbAddUser"] = "on";
                await b.PostBack("cbAddUser", fields);
                fields["tbLoginID"] = loginID;
            }
            return await b.PostBack("lbnSubmit", fields);
        }

        private static object Scalar(string sql, string name) => Db.Scalar(sql, ("@n", name));

        [Fact]
        public async Task AnEmployeeWithAnAccountIsEditedMovedAndLeaves()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await AddEmployee(b, 1, "T10A", "周职工", "sch1_t10a");
            Assert.Contains("UserEmployee.aspx", b.Url);
            // The row is checked in column order: number, name, sex (rblSex 2 shows as 女), login
            // ID, department.
            Assert.Matches(new Regex("T10A.*周职工.*女.*sch1_t10a.*教务处", RegexOptions.Singleline), b.Html);

            await b.PostBack(b.RowTarget("周职工", "lbnEdit"));
            // cbEditUser is ticked, and the database check below shows the account's UserName and
            // UserNo following the new name and number.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["tbEmployeeNo"] = "T10B", ["tbEmployeeName"] = "周文员", ["rblSex"] = "2", ["cbEditUser"] = "on"
            });
            Assert.Contains("周文员", b.Html);
            Assert.Equal("周文员/T10B", Scalar("SELECT CONCAT(UserName, '/', UserNo) FROM sysUser WHERE LoginID = @n", "sch1_t10a"));

            await b.PostBack(b.RowTarget("周文员", "lbnMove"));
            // The move form's department list must not offer the employee's current department, 1.
            Assert.DoesNotContain("<option value=\"1\">教务处</option>", b.Html);
            // Out type 1 moves the employee to department 2 with a remark. The employee then
            // leaves department 1's list, appears in department 2's list, and
            // sysUser.Organization_ID becomes 2.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["ddlOutOrgTypeList"] = "1", ["ddlOrganizationList"] = "2", ["tbRemark"] = "工作需要"
            });
            Assert.DoesNotContain("周文员", b.Html);
            await b.Get("EduPlate/UserEmployee.aspx?MID=202&ID=2");
            Assert.Contains("周文员", b.Html);
            Assert.Equal(2, Scalar("SELECT Organization_ID FROM sysUser WHERE LoginID = @n", "sch1_t10a"));

            await b.PostBack(b.RowTarget("周文员", "lbnMove"));
            // Choosing out type 3 by postback removes the department list, and the submit records
            // leaving with a remark.
            await b.PostBack("ddlOutOrgTypeList", new Dictionary<string, string> { ["ddlOutOrgTypeList"] = "3" });
            Assert.DoesNotContain("ddlOrganizationList", b.Html);
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["ddlOutOrgTypeList"] = "3", ["tbRemark"] = "个人原因" });
            Assert.DoesNotContain("周文员", b.Html);

            // The history page is keyed by a year and month in the %Y%m form, taken from the
            // database clock so that it matches the server's month.
            var month = (string)Db.Scalar("SELECT DATE_FORMAT(NOW(), '%Y%m')");
            await b.Get("EduPlate/UserEmployeeHistory.aspx?MID=204&ID=" + month);
            Assert.Matches(new Regex("T10B.*周文员.*总务处.*辞职", RegexOptions.Singleline), b.Html);
            await b.PostBack(b.RowTarget("周文员", "lbnMove"));
            // The link goes to the page for the last department (OID=2), which lists the full
            // history in order.
            Assert.Contains("OID=2&", b.Url);
            Assert.Matches(new Regex("教务处.*新进.*校内调动.*工作需要.*总务处.*校内调动.*辞职.*个人原因", RegexOptions.Singleline), b.Html);

            await b.Get("EduPlate/UserEmployeeHistory.aspx?MID=204&ID=" + month);
            await b.PostBack(b.RowTarget("周文员", "lbnView"));
            Assert.Contains("value=\"周文员\"", b.Html);
            // The history page for ID 1999 must not list this employee.
            await b.Get("EduPlate/UserEmployeeHistory.aspx?MID=204&ID=1999");
            Assert.DoesNotContain("周文员", b.Html);
        }

        [Fact]
        public async Task AnEmployeeWithoutAnAccountIsListedWithSubDepartmentsAndDeleted()
        {
            // Runs employee.sql before an employee is added to department 1001.
            Db.Load("employee.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await AddEmployee(b, 1001, "T10C", "吴职工", null);
            Assert.Contains("吴职工", b.Html);
            // An employee added without an account is stored with User_ID -1.
            Assert.Equal(-1, Scalar("SELECT User_ID FROM eduEmployee WHERE EmployeeName = @n", "吴职工"));

            await b.Get("EduPlate/UserEmployee.aspx?MID=202&ID=1");
            Assert.DoesNotContain("吴职工", b.Html);
            // The new employee is not shown in department 1's own list; the search with
            // cbListChild ticked also covers sub-departments and finds it.
            await b.PostBack("lbnSearch", new Dictionary<string, string> { ["tbKeyWord"] = "T10C", ["cbListChild"] = "on" });
            Assert.Contains("吴职工", b.Html);

            // cbListChild is posted again so that the list built after the delete still includes
            // sub-departments.
            await b.PostBack(b.RowTarget("吴职工", "lbnDelete"), new Dictionary<string, string> { ["cbListChild"] = "on" });
            Assert.DoesNotContain("吴职工", b.Html);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduEmployee WHERE EmployeeName = @n", "吴职工"));
        }

        [Fact]
        public async Task DeletingWithTheAccountRemovesTheAccount()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await AddEmployee(b, 2, "T10D", "郑职工", "sch1_t10d");
            // The tempered pattern keeps the match inside one row. The row's checkbox name carries
            // the grid's naming prefix, so it is read from the markup and ticked to make the
            // delete remove the account too.
            string row = Regex.Match(b.Html, "<tr[^>]*>(?:(?!</tr>).)*郑职工(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
            string name = Regex.Match(row, "name=\"([^\"]*cbDelUser)\"").Groups[1].Value;
            await b.PostBack(b.RowTarget("郑职工", "lbnDelete"), new Dictionary<string, string> { [name] = "on" });
            Assert.DoesNotContain("郑职工", b.Html);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM sysUser WHERE LoginID = @n", "sch1_t10d"));
        }

        [Fact]
        public async Task ATakenOrMalformedLoginIdIsRefused()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            // sch1_admin is already taken, so the form stays on UserEmployeeAdd.aspx with the
            // message.
            await AddEmployee(b, 1, "T10E", "冯职工", "sch1_admin");
            Assert.Contains("UserEmployeeAdd.aspx", b.Url);
            Assert.Contains("该登录账号已经存在，请换一个。", b.Html);
            // A login ID with a non-ASCII character is refused by the format check. The database
            // check then confirms that neither attempt created the employee.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["tbEmployeeNo"] = "T10E", ["tbEmployeeName"] = "冯职工", ["rblSex"] = "2", ["ddlInOrgType"] = "2",
                ["cbAddUser"] = "on", ["tbLoginID"] = "sch1_冯"
            });
            Assert.Contains("格式不正确！", b.Html);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduEmployee WHERE EmployeeName = @n", "冯职工"));
        }
    }
}
