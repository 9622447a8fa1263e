/*
 * Drives the unified-exam pages end to end through a signed-in Browser, checking each result in
 * the returned HTML and in the cjUExams, cjExams, cjECC, cjDT and cjXT tables through Db.Scalar.
 * Every test starts from SignedIn, which reloads exam.sql, so rows made by one test do not carry
 * into the next; the last test adds its own exam 1603 and removes it again. Steps follow the
 * pages' own postbacks, and each assertion reads the page that the previous call left in b.Html or
 * b.Url.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class ExamTests
    {
        /// <summary>
        /// The home page's menu must link to exactly this address. Tests Get it again before
        /// posting back from the list, so that postback starts from a freshly rendered list.
        /// </summary>
        private const string List = "EduPlate/ExamUnite.aspx?MID=231";

        /// <summary>
        /// Loading exam.sql before signing in gives every test the same rows. The returned Browser
        /// holds the signed-in session used by later Get and PostBack calls, while a Browser made
        /// without SignIn acts as a signed-out user.
        /// </summary>
        private static async Task<Browser> SignedIn()
        {
            Db.Load("exam.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            return b;
        }

        /// <summary>The name of the grade's box in the grade list of the add and edit pages.</summary>
        private static string GradeBox(string html, string grade) =>
            Regex.Match(html, "<input[^>]*name=\"([^\"]*cbGrade)\"[^>]*>" + grade).Groups[1].Value;

        /// <summary>
        /// Unboxes the COUNT(*) result straight to long, which needs the scalar to be boxed as
        /// Int64, as the expected 2L, 1L and 0L assume; any other boxed type throws
        /// InvalidCastException.
        /// </summary>
        private static long Count(string sql, int id) => (long)Db.Scalar(sql, ("@id", id));

        /// <summary>
        /// Adds a unified exam for two grades, checks one per-grade exam for each, narrows it to
        /// one grade by editing, then deletes it.
        /// </summary>
        [Fact]
        public async Task AUnifiedExamForTwoGradesIsListedEditedAndDeleted()
        {
            var b = await SignedIn();
            Assert.Contains("<a href=\"" + List + "\">统一考试</a>", await b.Get("Default.aspx"));
            await b.Get(List);
            await b.PostBack("lbnAdd");
            Assert.Contains("ExamUniteAdd.aspx", b.Url);
            // The grade boxes' names are read from the add page just rendered, since their
            // generated prefixes are not fixed in the test. Two ticked grades should yield two
            // per-grade exams.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["tbExamName"] = "联考甲", ["ddlExamTypeList"] = "3", ["tbExamDate"] = "2026-11-05",
                [GradeBox(b.Html, "考试六年级")] = "on", [GradeBox(b.Html, "考试初一")] = "on"
            });
            Assert.Contains("2026学年第一学期统一考试", b.Html);
            Assert.Matches(new Regex(">联考甲</span></td><td>期中考试</td><td>2026-11-05<"), b.Html);
            // The unified exam's id is found by its name, then used to count its per-grade rows in
            // term 20261.
            int uexam = System.Convert.ToInt32(Db.Scalar("SELECT UExams_ID FROM cjUExams WHERE ExamName = '联考甲'"));
            Assert.Equal(2L, Count("SELECT COUNT(*) FROM cjExams WHERE UExams_ID = @id AND Term_ID = 20261", uexam));

            // Each grade lists its part, named with the unified exam.
            foreach (var grade in new[] { "1601", "1602" })
            {
                // Picking a grade shows that grade's part. Its row carries the unified name in one
                // column and its own name in the next, both 联考甲 here.
                await b.PostBack("rblGradeList", new Dictionary<string, string> { ["rblGradeList"] = grade });
                Assert.Matches(new Regex(">联考甲</span></td><td>联考甲</td>"), b.Html);
            }

            // Value 0 switches back to the view that offers the edit link on the unified row.
            await b.PostBack("rblGradeList", new Dictionary<string, string> { ["rblGradeList"] = "0" });
            await b.PostBack(b.RowTarget("联考甲", "lbnEdit"));
            Assert.Contains("<option selected=\"selected\" value=\"3\">期中考试</option>", b.Html);
            // Only 考试初一 stays ticked, so the 考试六年级 part should go, while what remains is renamed
            // 联考乙 with type 4 and a new date.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["tbExamName"] = "联考乙", ["ddlExamTypeList"] = "4", ["tbExamDate"] = "2026-11-06",
                [GradeBox(b.Html, "考试初一")] = "on"
            });
            // The pattern lets nothing stand between type="checkbox" and the tag's end, so it
            // expects the 考试六年级 box to come back without further attributes such as checked.
            Assert.Matches(new Regex("name=\"[^\"]*cbGrade\"[^>]*type=\"checkbox\" />考试六年级"), b.Html);
            Assert.Equal("联考乙", Db.Scalar("SELECT ExamName FROM cjUExams WHERE UExams_ID = @id", ("@id", uexam)));
            // The remaining part is grade 1602 and carries the new name, so the rename reaches the
            // per-grade rows as well as cjUExams.
            Assert.Equal(1602, Db.Scalar("SELECT Grade_ID FROM cjExams WHERE UExams_ID = @id AND ExamName = '联考乙'", ("@id", uexam)));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM cjExams WHERE UExams_ID = @id", uexam));

            await b.Get(List);
            // Deleting from the list leaves no per-grade row for the unified id.
            await b.PostBack(b.RowTarget("联考乙", "lbnDelete"));
            Assert.DoesNotContain("联考乙", b.Html);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM cjExams WHERE UExams_ID = @id", uexam));
        }

        [Fact]
        public async Task APastTermListsItsExamsWithTheGradesAsTheyWereThen()
        {
            var b = await SignedIn();
            await b.Get(List);
            await b.PostBack("lbnHistory");
            Assert.Contains("<option value=\"20251\">2025学年第一学期</option>", b.Html);
            // Choosing 20251 titles the page with that term and labels the list 往期统考. The grade
            // shows as 考试六年级（五年级）, and 考试初一 does not appear.
            await b.PostBack("ddlTerm", new Dictionary<string, string> { ["ddlTerm"] = "20251" });
            Assert.Contains("2025学年第一学期统一考试", b.Html);
            Assert.Contains(">往期统考</span>", b.Html);
            Assert.Contains("考试六年级（五年级）", b.Html);
            Assert.DoesNotContain("考试初一", b.Html);
            // The term is posted again with grade 1601 so the grade view stays in 20251, where the
            // list is labelled 往期单考.
            await b.PostBack("rblGradeList", new Dictionary<string, string> { ["ddlTerm"] = "20251", ["rblGradeList"] = "1601" });
            Assert.Contains(">往期单考</span>", b.Html);
        }

        /// <summary>
        /// Builds the paper of exam 1601, course 1, replaces its big questions through the ECCSet
        /// web method, and checks that unticking the last class removes the paper.
        /// </summary>
        [Fact]
        public async Task AnExamsPaperGetsTwoBigQuestionsThroughECCSetAndLosesItWithItsLastClass()
        {
            var b = await SignedIn();
            await b.Get(List);
            await b.PostBack("rblGradeList", new Dictionary<string, string> { ["rblGradeList"] = "1602" });
            await b.PostBack(b.RowTarget("考试设置卷", "lbnSet"));
            Assert.Contains("<span id=\"lbGradeName\">考试初一（初一）</span>", b.Html);
            Assert.Contains("<option selected=\"selected\" value=\"1\">初一语文</option>", b.Html);
            // The same form values drive lbnSet, lbnSubmit and lbnClassSet: course 1, the first
            // class ticked, options cbInput1 and cbOut2, two big questions in tbDTS and a full
            // mark of 120.
            var paper = new Dictionary<string, string>
            {
                ["ddlCourseList"] = "1", ["cblClassList$0"] = "on", ["Input"] = "cbInput1", ["Out"] = "cbOut2",
                ["tbDTS"] = "2", ["tbFullMark"] = "120"
            };
            // lbnSet makes the two big questions with default names, the second being 第二大题, and
            // stores 120 as FullMark on the cjECC row.
            await b.PostBack("lbnSet", paper);
            Assert.Contains("value=\"第二大题\"", b.Html);
            Assert.Equal(120, Db.Scalar("SELECT FullMark FROM cjECC WHERE Exams_ID = 1601 AND Course_ID = 1"));

            // What the page's script posts when 提交 is clicked, then the postback reads it back.
            var ok = await b.PostXml("EduPlate/eduTree.asmx/ECCSet",
                "<Welsara Exams_ID=\"1601\" Course_ID=\"1\"><DT DTH=\"1\" DTName=\"选择题\" FullMark=\"40\">"
                + "<XT DTH=\"1\" XTH=\"1\" XTH2=\"(1)\" OriginXTH=\"0\" FullMark=\"20\" /><XT DTH=\"1\" XTH=\"2\" XTH2=\"(2)\" OriginXTH=\"0\" FullMark=\"20\" /></DT>"
                + "<DT DTH=\"2\" DTName=\"解答题\" FullMark=\"80\" /></Welsara>");
            // The web method answers with an XML boolean; true means the posted questions were
            // taken for this session.
            Assert.Contains(">true<", ok);
            // Resubmitting renders what ECCSet stored, in order: 选择题, its sub-questions numbered 2
            // and (2), then 解答题. cjXT holds both sub-questions of big question 1.
            await b.PostBack("lbnSubmit", paper);
            Assert.Matches(new Regex("value=\"选择题\".*value=\"2\".*value=\"\\(2\\)\".*value=\"解答题\"", RegexOptions.Singleline), b.Html);
            Assert.Equal(2L, Count("SELECT COUNT(*) FROM cjXT WHERE Exams_ID = @id AND DTH = 1", 1601));

            // The class unticked, the course has no class left and its paper goes.
            paper.Remove("cblClassList$0");
            await b.PostBack("lbnClassSet", paper);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM cjECC WHERE Exams_ID = @id", 1601));
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM cjDT WHERE Exams_ID = @id", 1601));
        }

        [Fact]
        public async Task AMissingExamNameIsCheckedAndASignedOutPaperIsRefused()
        {
            var b = await SignedIn();
            // Opened directly, with grade 0, term 20261 and IsHistory=0 in the query string,
            // rather than through the list.
            var html = await b.Get("EduPlate/ExamUniteAdd.aspx?MID=231&Grade_ID=0&Term_ID=20261&IsHistory=0");
            // Validation is checked from the markup only: the validator's message span and the
            // script line binding it to tbExamName.
            Assert.Matches(new Regex("id=\"RequiredFieldValidator1\"[^>]*>请输入考试名称"), html);
            Assert.Contains("RequiredFieldValidator1.controltovalidate = \"tbExamName\"", html);

            // A Browser that never signed in posts the same kind of XML. The answer false and the
            // zero cjDT count show nothing was saved for exam 1601.
            var ok = await new Browser().PostXml("EduPlate/eduTree.asmx/ECCSet",
                "<Welsara Exams_ID=\"1601\" Course_ID=\"1\"><DT DTH=\"1\" DTName=\"选择题\" FullMark=\"40\" /></Welsara>");
            Assert.Contains(">false<", ok);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM cjDT WHERE Exams_ID = @id", 1601));
        }

        /// <summary>
        /// Two sessions open set pages of different exams; a postback in one must not show the
        /// other's paper.
        /// </summary>
        [Fact]
        public async Task TwoUsersSettingDifferentPapersEachSeeTheirOwn()
        {
            var a = await SignedIn();
            // Deleting first keeps leftover 1603 rows from clashing with the inserts. Exam 1603,
            // in grade 1602, gets one class and one big question named 另卷大题, which b should show
            // and a must not.
            Db.Scalar("DELETE FROM cjDT WHERE Exams_ID = 1603; DELETE FROM cjECC WHERE Exams_ID = 1603; DELETE FROM cjExams WHERE Exams_ID = 1603;"
                + "INSERT INTO cjExams (Exams_ID, ExamName, ExamType_ID, Grade_ID, STerm_ID, Term_ID, ExamDate, Unit_ID, UExams_ID) "
                + "VALUES (1603, '另一试卷', 2, 1602, 211, 20261, '2026-10-12', 2, 0);"
                + "INSERT INTO cjECC (Exams_ID, Course_ID, Class_ID, DTS, ExamDate, Unit_ID) VALUES (1603, 1, 1612, 1, '2026-10-12', 2);"
                + "INSERT INTO cjDT (Exams_ID, Course_ID, DTH, DTName, FullMark) VALUES (1603, 1, 1, '另卷大题', 100);");
            // The finally block removes exam 1603 and its rows even when an assertion fails.
            try
            {
                // Signs in directly instead of through SignedIn, which would load exam.sql again
                // after the rows above were inserted.
                var b = new Browser();
                await b.SignIn("sch1_admin", "admin123");
                const string Set = "EduPlate/ExamUniteSet.aspx?MID=231&Grade_ID=1602&Term_ID=20261&IsHistory=0&ID=";
                // Both pages are open before a posts back, so any state shared between the two
                // sessions would surface in a's page.
                await a.Get(Set + "1601");
                await b.Get(Set + "1603");
                Assert.Contains("value=\"另卷大题\"", b.Html);
                await a.PostBack("lbnSet", new Dictionary<string, string>
                {
                    ["ddlCourseList"] = "1", ["cblClassList$0"] = "on", ["Input"] = "cbInput1", ["Out"] = "cbOut1",
                    ["tbDTS"] = "1", ["tbFullMark"] = "100"
                });
                // a's lbnSet makes one default big question, 第一大题, for its own exam, with no trace
                // of b's 另卷大题.
                Assert.Contains("value=\"第一大题\"", a.Html);
                Assert.DoesNotContain("另卷大题", a.Html);
            }
            finally
            {
                Db.Scalar("DELETE FROM cjDT WHERE Exams_ID = 1603; DELETE FROM cjECC WHERE Exams_ID = 1603; DELETE FROM cjExams WHERE Exams_ID = 1603;");
            }
        }
    }
}
