/*
 * Tests the assignment of teachers to a class's courses from two sides, the teacher pages
 * (RenkeTeacher, RenkeTeacherEdit) and the class page (RenkeClass), and of head teachers to
 * classes on BanZhuRen. Each test loads renke.sql and signs in as the unit administrator through
 * SignIn. The helpers replay the page's dropdown postbacks in the order the page fills its lists:
 * grade, then class, then the add link. Each later post sends the earlier choices again. Results
 * are read from the returned HTML and checked against the eduCCT and eduBZR tables with Count.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class RenkeTests
    {
        private static async Task<Browser> SignIn()
        {
            Db.Load("renke.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            return b;
        }

        /// <summary>
        /// Convert.ToInt64 turns the scalar object from a COUNT(*) query into a long, so it
        /// compares equal to the 0L and 1L expectations.
        /// </summary>
        private static long Count(string sql) => System.Convert.ToInt64(Db.Scalar(sql));

        // Picks the grade (other grades of the same standard grade may come first) and the class.
        private static async Task TeacherPick(Browser b, string cls)
        {
            // The grade is posted alone first so the page can fill the class list. The second post
            // repeats grade 1101 together with the chosen class.
            await b.PostBack("ddlGradeList", new Dictionary<string, string> { ["ddlGradeList"] = "1101" });
            await b.PostBack("ddlClassList", new Dictionary<string, string> { ["ddlGradeList"] = "1101", ["ddlClassList"] = cls });
        }

        /// <summary>
        /// Adds one course for one class. TeacherPick runs first so the class and course lists hold
        /// the posted values when lbnAdd arrives.
        /// </summary>
        private static async Task TeacherAdd(Browser b, string cls, string course)
        {
            await TeacherPick(b, cls);
            await b.PostBack("lbnAdd", new Dictionary<string, string>
            {
                ["ddlGradeList"] = "1101", ["ddlClassList"] = cls, ["ddlCourseList"] = course
            });
        }

        [Fact]
        public async Task ATeachersAssignmentsShowOnTheClassPagesAndGoWhenDeleted()
        {
            var b = await SignIn();
            await b.Get("EduPlate/RenkeTeacher.aspx?MID=221&ID=1104");
            // Opens one teacher's edit page through that row's lbnEdit link. The list's ID=1104
            // becomes OID=1104, and the teacher's id 1110 becomes ID.
            await b.PostBack(b.RowTarget("任老师", "lbnEdit"));
            Assert.Contains("RenkeTeacherEdit.aspx?MID=221&OID=1104&ID=1110", b.Url);
            Assert.Matches("<option selected=\"selected\" value=\"\\d+\">初一数学</option>", b.Html);

            // Course 3 goes to class 1102 and course 1 to class 1103. The regex then expects both
            // rows in class order, with the term name after the first.
            await TeacherAdd(b, "1102", "3");
            await TeacherAdd(b, "1103", "1");
            Assert.Matches(new Regex("任课级1班.*初一数学.*初一上学期.*任课级2班.*初一语文", RegexOptions.Singleline), b.Html);

            await b.Get("EduPlate/RenkeClass.aspx?MID=222&ID=1102");
            Assert.Matches(new Regex("初一数学.*任老师.*初一上学期", RegexOptions.Singleline), b.Html);
            // Course 3 is now taken in class 1102, so that class page no longer offers it in its
            // course list.
            Assert.DoesNotContain("<option value=\"3\">", b.Html);
            await b.Get("EduPlate/RenkeClass.aspx?MID=222&ID=1103");
            Assert.Matches(new Regex("初一语文.*任老师", RegexOptions.Singleline), b.Html);

            // 1班 has a teacher for 数学: another teacher is not offered it there.
            await b.Get("EduPlate/RenkeTeacherEdit.aspx?MID=221&OID=1104&ID=1111");
            await TeacherPick(b, "1102");
            Assert.Contains(">初一语文</option>", b.Html);
            Assert.DoesNotContain("初一数学</option>", b.Html);

            // Back on the first teacher's page, deleting the row for class 1102 removes its eduCCT
            // row too, and the class page offers course 3 again.
            await b.Get("EduPlate/RenkeTeacherEdit.aspx?MID=221&OID=1104&ID=1110");
            await b.PostBack(b.RowTarget("任课级1班", "lbnDelete"));
            Assert.DoesNotContain("任课级1班", b.Html);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM eduCCT WHERE Class_ID = 1102"));
            await b.Get("EduPlate/RenkeClass.aspx?MID=222&ID=1102");
            Assert.Contains("<option value=\"3\">初一数学</option>", b.Html);
        }

        [Fact]
        public async Task AClassAddsAndDeletesInItsCurrentTermAndKeepsEarlierTerms()
        {
            var b = await SignIn();
            await b.Get("EduPlate/RenkeClass.aspx?MID=222&ID=1103");
            // Choosing department 1104 fills the teacher list. User 1111 from it is then added for
            // course 3 in the same order the page needs.
            await b.PostBack("ddlDeptList", new Dictionary<string, string> { ["ddlCourseList"] = "3", ["ddlDeptList"] = "1104" });
            await b.PostBack("lbnAdd", new Dictionary<string, string>
            {
                ["ddlCourseList"] = "3", ["ddlDeptList"] = "1104", ["ddlUserList"] = "1111"
            });
            Assert.Matches(new Regex("初一数学.*课老师.*初一上学期.*删除", RegexOptions.Singleline), b.Html);

            // The grade moves to 初一下 with its assignments: the class shows them there; 初一上 keeps
            // its own, to be looked at only.
            await b.Get("EduPlate/UpTerm.aspx?MID=216");
            // Promotes the grade with cbCCTUpTerm ticked, so the assignments move with it. The
            // class page afterwards opens on term 212.
            await b.PostBack(b.RowTarget("任课级", "lbnUpGrade"), new Dictionary<string, string> { ["cbCCTUpTerm"] = "on" });
            await b.Get("EduPlate/RenkeClass.aspx?MID=222&ID=1103");
            Assert.Contains("<option selected=\"selected\" value=\"212\">", b.Html);
            Assert.Matches(new Regex("初一数学.*课老师.*初一下学期", RegexOptions.Singleline), b.Html);
            // The delete acts on the current term only. The earlier term's row survives, which is
            // why eduCCT still counts one row for class 1103 at the end.
            await b.PostBack(b.RowTarget("课老师", "lbnDelete"));
            Assert.DoesNotContain("课老师", b.Html);

            // Selecting term 211 shows that term's row, but with no delete or add link, since an
            // earlier term is only looked at.
            await b.PostBack("ddlSTermList", new Dictionary<string, string> { ["ddlSTermList"] = "211" });
            Assert.Matches(new Regex("初一数学.*课老师.*初一上学期", RegexOptions.Singleline), b.Html);
            Assert.DoesNotContain("lbnDelete", b.Html);
            Assert.DoesNotContain("lbnAdd", b.Html);
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM eduCCT WHERE Class_ID = 1103"));
        }

        [Fact]
        public async Task AClassWithEveryCourseTakenOffersNoAddAfterATermChange()
        {
            var b = await SignIn();
            // Writes a row into eduCCT directly for every course of term 211 in unit 0 or 2, so
            // class 1102 has no course left to add.
            Db.Scalar("INSERT INTO eduCCT (Class_ID, Course_ID, User_ID, STerm_ID) " +
                "SELECT 1102, Course_ID, 1110, 211 FROM eduCourse WHERE STerm_ID = 211 AND Unit_ID IN (0, 2)");
            await b.Get("EduPlate/RenkeClass.aspx?MID=222&ID=1102");
            // Switching terms away and back checks that the add link is rebuilt on each term
            // change. It is still rendered, but it holds no __doPostBack call. The regex accepts
            // the quote either raw or HTML-encoded.
            await b.PostBack("ddlSTermList", new Dictionary<string, string> { ["ddlSTermList"] = "212" });
            await b.PostBack("ddlSTermList", new Dictionary<string, string> { ["ddlSTermList"] = "211" });
            Assert.Contains("id=\"lbnAdd\"", b.Html);
            Assert.DoesNotMatch("__doPostBack\\((&#39;|')lbnAdd", b.Html);
        }

        [Fact]
        public async Task AnIdThatIsNotAClassIsSentBack()
        {
            var b = await SignIn();
            // 1101 is a grade id and 1 matches no class. Both are answered with a script that
            // sends the browser back, placed at the very start of the response.
            await b.Get("EduPlate/RenkeClass.aspx?MID=222&ID=1101");
            Assert.StartsWith("<script>history.back();</script>", b.Html);
            await b.Get("EduPlate/RenkeClass.aspx?MID=222&ID=1");
            Assert.StartsWith("<script>history.back();</script>", b.Html);
        }

        [Fact]
        public async Task AClassHasOneMainHeadTeacherAndDeputies()
        {
            var b = await SignIn();
            await b.Get("EduPlate/BanZhuRen.aspx?MID=223&ID=1101");
            // With no head teacher yet, the main option (value 1) of rblMain is preselected.
            Assert.Contains("value=\"1\" checked=\"checked\"", b.Html);
            var fields = new Dictionary<string, string> { ["ddlClassList"] = "1102", ["rblMain"] = "1", ["ddlDeptList"] = "1104" };
            // The same fields dictionary is reused and grown across the posts, so each one resends
            // class 1102, main and department 1104 along with whatever was added.
            await b.PostBack("ddlDeptList", fields);
            fields["ddlUserList"] = "1110";
            await b.PostBack("lbnAdd", fields);
            Assert.Matches(new Regex("1班.*任老师.*正班主任.*初一上学期", RegexOptions.Singleline), b.Html);
            // 1班 now has its main one: the deputy is chosen; 2班 still offers the main one.
            Assert.Contains("value=\"0\" checked=\"checked\"", b.Html);
            // Class 1103 has no main head teacher, so the page preselects the main option again.
            await b.PostBack("ddlClassList", new Dictionary<string, string> { ["ddlClassList"] = "1103", ["ddlDeptList"] = "1" });
            Assert.Contains("value=\"1\" checked=\"checked\"", b.Html);

            // A second main one for 1班, posted anyway, is refused; a deputy is added.
            await b.Get("EduPlate/BanZhuRen.aspx?MID=223&ID=1101");
            await b.PostBack("ddlDeptList", fields);
            fields["ddlUserList"] = "1111";
            // rblMain is still 1 in fields, so this asks for a second main head teacher for class
            // 1102. The count shows that nothing was written for user 1111.
            await b.PostBack("lbnAdd", fields);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM eduBZR WHERE User_ID = 1111"));
            // Reposting the department refreshes the user list first. rblMain is then switched to
            // 0 so the same user goes in as a deputy.
            await b.PostBack("ddlDeptList", fields);
            fields["rblMain"] = "0";
            await b.PostBack("lbnAdd", fields);
            Assert.Matches(new Regex("任老师.*正班主任.*课老师.*副班主任", RegexOptions.Singleline), b.Html);

            // Deleting the main head teacher brings back the main option as the default. The
            // deputy row stays in eduBZR.
            await b.PostBack(b.RowTarget("任老师", "lbnDelete"));
            Assert.DoesNotContain("任老师", b.Html);
            Assert.Contains("value=\"1\" checked=\"checked\"", b.Html);
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM eduBZR WHERE Class_ID = 1102 AND User_ID = 1111 AND NOT IsMain"));

            // Term 212 shows none of term 211's head teachers and offers no add link.
            await b.PostBack("ddlSTermList", new Dictionary<string, string> { ["ddlSTermList"] = "212" });
            Assert.DoesNotContain("课老师", b.Html);
            Assert.DoesNotContain("lbnAdd", b.Html);
        }
    }
}
