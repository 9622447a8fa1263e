/*
 * Drives the subject and course pages through a signed-in Browser and checks both the returned
 * HTML and the database rows behind it. Each test signs in, moves between list and edit pages by
 * postbacks, and reads results with regexes over the markup. The course tests first load
 * course.sql and share AddCourses. AddCourses starts on a subject's course list and reads the add
 * page's term check boxes from b.Html after the lbnAdd postback. Several tests depend on data
 * already present for the sch1_admin and center_admin accounts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class SubjectTests
    {
        /// <summary>
        /// Pairs the course-name span of each row with the row's third cell, skipping the second
        /// cell, and gives "name/term" strings in page order. For example, a row with 地理基础 and
        /// 初一上学期 yields "地理基础/初一上学期". With no matching rows the array is empty.
        /// </summary>
        private static string[] Courses(string html) =>
            Regex.Matches(html, "lbCourseName_\\d+\">([^<]*)</span></td><td>[^<]*</td><td>([^<]*)<")
                .Select(m => m.Groups[1].Value + "/" + m.Groups[2].Value).ToArray();

        /// <summary>The form field of the standard term's box in CourseAdd's term list.</summary>
        private static string TermBox(string html, int sTermID) =>
            Regex.Match(html, "name=\"(cblSTermList\\$\\d+)\" value=\"" + sTermID + "\"").Groups[1].Value;

        private static async Task AddCourses(Browser b, int subject, string naming, string name, params int[] terms)
        {
            // Opening the subject's course list first is what brings the submit back to this list,
            // which the course tests check through b.Url.
            await b.Get("EduPlate/CourseList.aspx?MID=212&ID=" + subject);
            await b.PostBack("lbnAdd");
            var fields = new Dictionary<string, string>
            {
                ["ddlSubjectList"] = subject.ToString(), ["CourseNaming"] = naming, ["tbCourseName"] = name
            };
            // Each chosen term ticks its own box, and the box's field name is read from the add
            // page's HTML, so this must run after the lbnAdd postback. With no terms, no box is
            // sent at all.
            foreach (int t in terms) fields[TermBox(b.Html, t)] = t.ToString();
            await b.PostBack("lbnSubmit", fields);
        }

        [Fact]
        public async Task ASubjectIsAddedEditedAndDeleted()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await b.Get("EduPlate/SubjectList.aspx?MID=211");
            await b.PostBack("lbnAdd");
            // The first option of the add form's subject code list becomes the new subject's code,
            // and the later assertions find the row by that code.
            string code = Regex.Match(b.Html, "<option value=\"(\\d+)\"").Groups[1].Value;
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["ddlSubjectIDList"] = code, ["tbSubjectName"] = "天文", ["cbIsMain"] = "on", ["tbQZ"] = "0.9"
            });
            // A ticked cbIsMain shows as 是, and the weight 0.9 is rendered with two decimals as
            // 0.90.
            Assert.Matches(new Regex("<td>" + code + "</td><td><span[^>]*>天文</span></td><td>是</td><td>0.90</td>"), b.Html);

            await b.PostBack(b.RowTarget("天文", "lbnEdit"));
            Assert.Contains("value=\"天文\" name=\"tbSubjectName\"", b.Html);
            // The edit post leaves out cbIsMain, so the box is unticked and the row then shows 否
            // next to 0.70.
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["tbSubjectName"] = "天文学", ["tbQZ"] = "0.7" });
            Assert.Matches(new Regex("<td>" + code + "</td><td><span[^>]*>天文学</span></td><td>否</td><td>0.70</td>"), b.Html);
            // A subject added by this school account is stored with Unit_ID 2, whereas the
            // centre's subjects carry 0.
            Assert.Equal(2, Db.Scalar("SELECT Unit_ID FROM eduSubject WHERE Subject_ID = @id", ("@id", code)));

            await b.PostBack(b.RowTarget("天文学", "lbnDelete"));
            Assert.DoesNotContain("天文学", b.Html);
            // The delete removes the database row, not just the table row on the page.
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM eduSubject WHERE Subject_ID = @id", ("@id", code)));
        }

        [Fact]
        public async Task CoursesAreAddedForTwoTermsListedUnderTheirSubjectEditedAndDeleted()
        {
            Db.Load("course.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            // The home page links subject 90 (地理) to its course list.
            Assert.Contains("EduPlate/CourseList.aspx?MID=212&amp;ID=90\">地理<", await b.Get("Default.aspx"));

            // One add with the two term boxes 211 and 212 produces two courses with the same name,
            // one for each term.
            await AddCourses(b, 90, "cb3", "地理基础", 211, 212);
            Assert.EndsWith("CourseList.aspx?MID=212&ID=90", b.Url);
            Assert.Contains("课程管理-地理", b.Html);
            Assert.Equal(new[] { "地理基础/初一上学期", "地理基础/初一下学期" }, Courses(b.Html));

            await b.PostBack(b.RowTarget("初一下学期", "lbnEdit"));
            // The edit form opens with the course's own term, 212, selected.
            Assert.Matches(new Regex("<option selected=\"selected\" value=\"212\">"), b.Html);
            // Changing ddlSTermList to 222 moves this course to 初二下学期 and renames it, while the
            // other course keeps its name.
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["tbCourseName"] = "地理进阶", ["ddlSTermList"] = "222" });
            Assert.Equal(new[] { "地理基础/初一上学期", "地理进阶/初二下学期" }, Courses(b.Html));

            await b.PostBack(b.RowTarget("初一上学期", "lbnDelete"));
            Assert.Equal(new[] { "地理进阶/初二下学期" }, Courses(b.Html));
        }

        [Fact]
        public async Task CoursesNamedByGradeOrByTermTakeTheTermsShortNames()
        {
            Db.Load("course.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            // The names are left empty so the page builds them, once with cb1 for terms 221 and
            // 222 and once with cb2 for terms 231 and 232.
            await AddCourses(b, 91, "cb1", "", 221, 222);
            await AddCourses(b, 91, "cb2", "", 231, 232);
            var names = Courses(b.Html).Select(c => c.Split('/')[0]).ToArray();
            Assert.Equal(4, names.Length);
            // Every generated name ends with the subject name 美术.
            Assert.All(names, n => Assert.Matches(".+美术$", n));
            // Taking the list in adding order, the cb1 pair shares one name while the cb2 pair
            // gets two different names.
            Assert.Equal(names[0], names[1]);
            Assert.NotEqual(names[2], names[3]);
        }

        [Fact]
        public async Task NoCourseIsAddedWhenNoTermIsChosen()
        {
            Db.Load("course.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await AddCourses(b, 91, "cb3", "无学期课程");
            // With no term chosen, the page stays on CourseAdd.aspx instead of returning to the
            // list, and no course row is written.
            Assert.Contains("CourseAdd.aspx", b.Url);
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM eduCourse WHERE CourseName = '无学期课程'"));
        }

        [Fact]
        public async Task TheCentreKeepsTheCommonSubjectsThatSchoolsSeeButDoNotChange()
        {
            var center = new Browser();
            await center.SignIn("center_admin", "admin123");
            // The centre opens the edit page directly rather than going through the list's add
            // postback.
            await center.Get("EduPlate/SubjectEdit.aspx?MID=211");
            string code = Regex.Match(center.Html, "<option value=\"(\\d+)\"").Groups[1].Value;
            await center.PostBack("lbnSubmit", new Dictionary<string, string> { ["ddlSubjectIDList"] = code, ["tbSubjectName"] = "政治", ["tbQZ"] = "1" });
            // A subject made by the centre is stored with Unit_ID 0, which is how a common subject
            // appears here.
            Assert.Equal(0, Db.Scalar("SELECT Unit_ID FROM eduSubject WHERE Subject_ID = @id", ("@id", code)));
            Assert.Contains("语文", center.Html);
            Assert.DoesNotContain("书法", center.Html);
            // The call is made only for its check: it returns normally because the centre gets an
            // edit link for 政治.
            center.RowTarget("政治", "lbnEdit");

            var school = new Browser();
            await school.SignIn("sch1_admin", "admin123");
            await school.Get("EduPlate/SubjectList.aspx?MID=211");
            Assert.Contains("政治", school.Html);
            // The school sees 政治 but gets no edit link for it, so RowTarget is expected to throw.
            // The school's own subject 书法 does have an edit link.
            Assert.Throws<System.InvalidOperationException>(() => school.RowTarget("政治", "lbnEdit"));
            school.RowTarget("书法", "lbnEdit");
            await school.Get("EduPlate/CourseList.aspx?MID=212&ID=1");
            Assert.Contains("初一语文", school.Html);
            // Courses of common subject 1 are shown to the school without a delete link.
            Assert.Throws<System.InvalidOperationException>(() => school.RowTarget("初一语文", "lbnDelete"));

            // Deleting 政治 at the end leaves the subject list as it was before the test.
            await center.PostBack(center.RowTarget("政治", "lbnDelete"));
        }

        [Fact]
        public async Task TheSubjectTreeServiceAnswersTheUnitsAndTheCommonSubjects()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            // SubjectTreeGet answers XML whose Goodo element names the id and name attributes,
            // followed by one Record per subject. Subject 1, 语文, comes first, and the school's own
            // subject 21, 书法, is also included.
            var xml = await b.Post("EduPlate/eduTree.asmx/SubjectTreeGet");
            Assert.Matches(new Regex("<Goodo ID=\"Subject_ID\" NAME=\"SubjectName\">\\s*<Record Subject_ID=\"1\" SubjectName=\"语文\" />"), xml);
            Assert.Contains("<Record Subject_ID=\"21\" SubjectName=\"书法\" />", xml);
        }

        [Fact]
        public async Task AnEmptySubjectNameIsCheckedByTheNameValidator()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            var html = await b.Get("EduPlate/SubjectEdit.aspx?MID=211");
            Assert.Matches(new Regex("id=\"rfvSubjectName\"[^>]*>请输入学科名称"), html);
            // The validator's message and its client-script link to tbSubjectName are both in the
            // page, so an empty name is checked before posting.
            Assert.Contains("rfvSubjectName.controltovalidate = \"tbSubjectName\"", html);
        }
    }
}
