/*
 * Drives the grade and class pages: adding a grade with classes, setting and removing leaders,
 * taking a free class number, editing and deleting a class, a locked grade, and the class-name
 * validator. AddGrade goes through the list's add link and the grade page, leaving the browser on
 * the list so later steps can post back from a row through RowTarget. It returns the new grade's
 * id, looked up by name. Only the first test loads grade.sql; the others add grades under their
 * own names and find them that way.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class GradeClassTests
    {
        private const string List = "EduPlate/OrgGradeClass.aspx?MID=104";

        /// <summary>Adds a grade through the list and the grade page; ends on the list.</summary>
        private static async Task<int> AddGrade(Browser b, string name, string classCount)
        {
            // Posts year 2024, the given name, type 11, term 211, XZ 3 and classCount, the number
            // of classes made with the grade.
            await b.Get(List);
            await b.PostBack("lbnAdd");
            Assert.Contains("OrgGradeEdit.aspx", b.Url);
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["tbRXNF"] = "2024", ["tbGradeName"] = name, ["ddlOrgTypeList"] = "11",
                ["ddlSTermList"] = "211", ["tbXZ"] = "3", ["tbClassCount"] = classCount
            });
            Assert.Contains("OrgGradeClass.aspx", b.Url);
            // The id is found by name, so the name must not already be in sysOrganization for this
            // to be the new grade.
            return IdOf(name);
        }

        /// <summary>
        /// Takes the first Organization_ID with that name; Convert.ToInt32 accepts whichever
        /// numeric type the scalar is boxed as.
        /// </summary>
        private static int IdOf(string name) =>
            System.Convert.ToInt32(Db.Scalar("SELECT Organization_ID FROM sysOrganization WHERE OrganizationName = @n", ("@n", name)));

        /// <summary>
        /// Collects the digit-only option values of the ddlClassNo select in page order, e.g. 03,
        /// 04; other selects are ignored.
        /// </summary>
        private static List<string> ClassNos(string html) =>
            new List<string>(System.Linq.Enumerable.Select(
                Regex.Matches(Regex.Match(html, "<select name=\"ddlClassNo\".*?</select>", RegexOptions.Singleline).Value, "value=\"(\\d+)\""),
                m => m.Groups[1].Value));

        [Fact]
        public async Task AGradeIsAddedWithItsClassesAndGetsAndLosesLeaders()
        {
            Db.Load("grade.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            // A class count of 2 yields classes 01 and 02 named 1班 and 2班.
            int grade = await AddGrade(b, "甲年级", "2");
            Assert.Matches(new Regex("甲年级.*01</td><td><span[^>]*>1班.*02</td><td><span[^>]*>2班", RegexOptions.Singleline), b.Html);
            Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM eduClass WHERE Grade_ID = @g", ("@g", grade)));

            await b.PostBack(b.RowTarget("甲年级", "lbnEditGrade"));
            Assert.Contains("<span id=\"lbLeaderName\">暂无</span>", b.Html);
            await b.PostBack("lbnSetLeader");
            // Picking department 2 fills the user list, where 孙组长 is user 500; lbnAdd then makes
            // that user leader.
            await b.PostBack("ddlDeptList", new Dictionary<string, string> { ["ddlDeptList"] = "2" });
            Assert.Contains("<option value=\"500\">孙组长</option>", b.Html);
            await b.PostBack("lbnAdd", new Dictionary<string, string> { ["ddlDeptList"] = "2", ["ddlUserList"] = "500" });
            Assert.Contains("<span id=\"lbLeaderName\">孙组长</span>", b.Html);

            // A current leader is not offered again; the deputy goes to the second line.
            await b.PostBack("lbnSetLeader2");
            // User 500, already leader, is not offered for the deputy; user 501 becomes deputy on
            // the second line.
            await b.PostBack("ddlDeptList", new Dictionary<string, string> { ["ddlDeptList"] = "2" });
            Assert.DoesNotContain("<option value=\"500\">", b.Html);
            await b.PostBack("lbnAdd", new Dictionary<string, string> { ["ddlDeptList"] = "2", ["ddlUserList"] = "501" });
            Assert.Contains("<span id=\"lbLeaderName2\">周组长</span>", b.Html);

            // After lbnLeave2 only one role-72 record without LeaveDate is left for the grade.
            await b.PostBack("lbnLeave2");
            Assert.Contains("<span id=\"lbLeaderName2\">暂无</span>", b.Html);
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM sysOrgLeader WHERE Organization_ID = @g AND Role_ID = 72 AND LeaveDate IS NULL", ("@g", grade)));

            // Renaming the grade to 甲届 also renames the leader's title to 甲届年级组长, and the list
            // shows the leader beside the grade.
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["tbRXNF"] = "2024", ["tbGradeName"] = "甲届", ["ddlOrgTypeList"] = "11", ["tbXZ"] = "3" });
            Assert.Matches(new Regex("甲届</a>\\s*\\(年级组长：孙组长\\)"), b.Html);
            Assert.Equal("甲届年级组长", Db.Scalar("SELECT TitleName FROM sysOrgLeader WHERE Organization_ID = @g AND User_ID = 500", ("@g", grade)));
        }

        [Fact]
        public async Task AClassTakesAFreeNumberAndIsEditedAndDeleted()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            int grade = await AddGrade(b, "乙年级", "2");

            // With 01 and 02 taken, the class number list starts at 03 and lacks both.
            await b.PostBack(b.RowTarget("乙年级", "lbnAddClass"));
            var free = ClassNos(b.Html);
            Assert.Equal("03", free[0]);
            Assert.DoesNotContain("01", free);
            Assert.DoesNotContain("02", free);
            // 05 is picked instead of the first free 03, with type 12 and not virtual.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["ddlClassNo"] = "05", ["tbClassName"] = "乙实验班", ["ddlOrgTypeList"] = "12", ["rblIsVirtual"] = "0"
            });
            Assert.Contains("05</td><td><span", b.Html);

            await b.PostBack(b.RowTarget("乙实验班", "lbnEditClass"));
            Assert.Contains("<option selected=\"selected\" value=\"05\">05</option>", b.Html);
            // The number is not posted on edit, so the class keeps 05 while its name changes.
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["tbClassName"] = "乙实验一班", ["ddlOrgTypeList"] = "12" });
            Assert.Equal("乙实验一班", Db.Scalar("SELECT ClassName FROM eduClass WHERE Grade_ID = @g AND ClassNo = '05'", ("@g", grade)));

            await b.PostBack(b.RowTarget("乙实验一班", "lbnDeleteClass"));
            Assert.DoesNotContain("乙实验一班", b.Html);
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM eduClass WHERE Grade_ID = @g AND ClassNo = '05'", ("@g", grade)));
            await b.PostBack(b.RowTarget("乙年级", "lbnAddClass"));
            // Once the class is deleted, 05 is offered again.
            Assert.Contains("05", ClassNos(b.Html));
        }

        [Fact]
        public async Task ALockedGradeRefusesANewClassAndItsOwnEditing()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            int grade = await AddGrade(b, "丙年级", "0");
            // After the same procedure is called a second time, the class page's submit is enabled
            // again.
            Db.Scalar("CALL p_edu_eduOrganization_GradeOrgIsLockedChange(@g)", ("@g", grade));

            await b.Get(List);
            await b.PostBack(b.RowTarget("丙年级", "lbnAddClass"));
            // The disabled submit renders as an anchor with class aspNetDisabled and no href, on
            // both the class page and the grade's edit page.
            Assert.Contains("<a id=\"lbnSubmit\" class=\"aspNetDisabled\">", b.Html);
            await b.Get("EduPlate/OrgGradeEdit.aspx?MID=104&ID=" + grade);
            Assert.Contains("<a id=\"lbnSubmit\" class=\"aspNetDisabled\">", b.Html);

            Db.Scalar("CALL p_edu_eduOrganization_GradeOrgIsLockedChange(@g)", ("@g", grade));
            await b.Get("EduPlate/OrgClassEdit.aspx?MID=104&PID=" + grade);
            Assert.DoesNotContain("<a id=\"lbnSubmit\" class=\"aspNetDisabled\">", b.Html);
        }

        [Fact]
        public async Task AnEmptyClassNameIsCheckedByTheNameValidator()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            int grade = await AddGrade(b, "丁年级", "0");
            var html = await b.Get("EduPlate/OrgClassEdit.aspx?MID=104&PID=" + grade);
            // Checks the markup only: the message span and the script binding the validator to
            // tbClassName.
            Assert.Matches(new Regex("id=\"RequiredFieldValidator1\"[^>]*>请输入班级名称"), html);
            Assert.Contains("RequiredFieldValidator1.controltovalidate = \"tbClassName\"", html);
        }
    }
}
