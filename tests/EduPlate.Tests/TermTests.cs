/*
 * Drives the term pages through a signed-in Browser and checks the results both in the page HTML
 * and in the eduTerm, eduGrade and eduCCT tables through Db.Scalar. The first three tests add
 * terms from year templets on TermManage. They check the listing order, that a blank name is
 * refused, and that nothing is added when no templet is free. The last two reload term.sql and
 * move grades to their next standard term on UpTerm, either one grade or all at once. The
 * templet-filling test removes its own rows in a finally block.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class TermTests
    {
        /// <summary>
        /// COUNT(*) comes back as a provider numeric type; converting it to Int64 lets asserts
        /// compare it with long literals such as 1L.
        /// </summary>
        private static long Count(string sql) => System.Convert.ToInt64(Db.Scalar(sql));

        /// <summary>
        /// Reads a grade's current standard term id through a bound parameter; the move tests
        /// compare it with expected ids such as 221.
        /// </summary>
        private static int STermOf(int grade) =>
            System.Convert.ToInt32(Db.Scalar("SELECT STerm_ID FROM eduGrade WHERE Grade_ID = @g", ("@g", grade)));

        /// <summary>
        /// Posts the add button with a templet id, a name and fixed begin and end dates; each test
        /// loads TermManage before calling it.
        /// </summary>
        private static Task AddTerm(Browser b, int templet, string name) =>
            b.PostBack("lbnAdd", new Dictionary<string, string>
            {
                ["ddlTermTempletList"] = templet.ToString(), ["tbTermName"] = name,
                ["tbBeginDate"] = "2021-09-01", ["tbEndDate"] = "2022-01-20"
            });

        [Fact]
        public async Task TermsAreAddedFromTempletsAndDeleted()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await b.Get("EduPlate/TermManage.aspx?MID=217");
            // A templet id is year * 10 plus 1 or 2 for the half, so year 2000 gives 20001 and
            // 20002. Going four years back keeps these ids apart from the five-years-back templet
            // used by the blank-name test.
            int year = System.DateTime.Now.Year - 4;
            await AddTerm(b, year * 10 + 1, "测试上学期");
            await AddTerm(b, year * 10 + 2, "测试下学期");
            // Singleline lets .* cross lines; the term added second, for half 2, must be listed
            // before the half-1 term.
            Assert.Matches(new Regex("测试下学期.*测试上学期", RegexOptions.Singleline), b.Html);
            // A templet that is already used by a term is no longer offered in the drop-down.
            Assert.DoesNotContain("<option value=\"" + (year * 10 + 1) + "\"", b.Html);
            Assert.Contains("2021-09-01", b.Html);

            await b.PostBack(b.RowTarget("测试上学期", "lbnDelete"));
            Assert.DoesNotContain("测试上学期", b.Html);
            // Of the two terms added under unit 2, only the half-2 one remains.
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM eduTerm WHERE Unit_ID = 2 AND TermName LIKE '测试%'"));
        }

        [Fact]
        public async Task ATermWithoutANameIsNotAdded()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await b.Get("EduPlate/TermManage.aspx?MID=217");
            // Counted after the page is loaded, so only the add postback can change the figure.
            long before = Count("SELECT COUNT(*) FROM eduTerm");
            await AddTerm(b, (System.DateTime.Now.Year - 5) * 10 + 2, "  ");
            // For a whitespace-only name the form is shown again and no row is added.
            Assert.Contains("name=\"tbTermName\"", b.Html);
            Assert.Equal(before, Count("SELECT COUNT(*) FROM eduTerm"));
        }

        [Fact]
        public async Task ATermIsNotAddedWhenEveryTempletIsUsed()
        {
            // Fills both halves of every year from the current one back five years: 6 years × 2
            // halves = 12 ids under unit 2. INSERT IGNORE skips ids that already exist, so the add
            // has no templet left to pick.
            Db.Scalar("INSERT IGNORE INTO eduTerm (Term_ID, Unit_ID, TermName, BeginDate, EndDate) " +
                "WITH RECURSIVE y AS (SELECT YEAR(NOW()) AS n UNION ALL SELECT n - 1 FROM y WHERE n > YEAR(NOW()) - 5) " +
                "SELECT n * 10 + h, 2, CONCAT('用满', n * 10 + h), '2021-09-01', '2022-01-20' FROM y, (SELECT 1 AS h UNION SELECT 2) s");
            try
            {
                var b = new Browser();
                await b.SignIn("sch1_admin", "admin123");
                await b.Get("EduPlate/TermManage.aspx?MID=217");
                long before = Count("SELECT COUNT(*) FROM eduTerm");
                // No ddlTermTempletList value is posted, because the list has nothing to offer.
                await b.PostBack("lbnAdd", new Dictionary<string, string>
                {
                    ["tbTermName"] = "无模板学期", ["tbBeginDate"] = "2021-09-01", ["tbEndDate"] = "2022-01-20"
                });
                Assert.Contains("name=\"tbTermName\"", b.Html);
                Assert.Equal(before, Count("SELECT COUNT(*) FROM eduTerm"));
            }
            finally
            {
                // Removes the filler rows by their name prefix even when an assertion fails.
                Db.Scalar("DELETE FROM eduTerm WHERE Unit_ID = 2 AND TermName LIKE '用满%'");
            }
        }

        [Fact]
        public async Task AGradeMovesToItsNextStandardTermWithItsTeachingAssignments()
        {
            // Reloads the term fixture, so each move test starts from the same grade terms.
            Db.Load("term.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await b.Get("EduPlate/UpTerm.aspx?MID=216");
            // A grade row shows its name, its current term and its next term, in that order.
            Assert.Matches(new Regex("升期甲.*初一下学期.*初二上学期", RegexOptions.Singleline), b.Html);

            // Moves only this grade; posting cbCCTUpTerm asks for its teaching assignments to be
            // carried into the new term.
            await b.PostBack(b.RowTarget("升期甲", "lbnUpGrade"), new Dictionary<string, string> { ["cbCCTUpTerm"] = "on" });
            Assert.Equal(221, STermOf(6601));
            // Grade 6602 is untouched by the single-row action and keeps 321.
            Assert.Equal(321, STermOf(6602));
            // User 100's assignment to class 6604 now also exists under the new term 221.
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM eduCCT WHERE Class_ID = 6604 AND STerm_ID = 221 AND User_ID = 100"));
            Assert.Matches(new Regex("升期甲.*初二上学期.*初二下学期", RegexOptions.Singleline), b.Html);
        }

        [Fact]
        public async Task AllGradesMoveOnceWithinThirtyDays()
        {
            Db.Load("term.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await b.Get("EduPlate/UpTerm.aspx?MID=216");
            // cbCCTUpTerm is not posted here, so the all-grades move copies no assignments, as the
            // zero count below checks.
            await b.PostBack("lbnAllUpGrade");
            Assert.Equal(221, STermOf(6601));
            Assert.Equal(322, STermOf(6602));
            Assert.Equal(391, STermOf(6603));
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM eduCCT WHERE Class_ID = 6604 AND STerm_ID = 221"));
            Assert.DoesNotContain("升期丙", b.Html);

            // A second move on the same day falls inside the 30-day window. The page refuses,
            // names today as the last move date, and grade 6601 stays at 221.
            await b.PostBack("lbnAllUpGrade");
            Assert.Contains("对不起，30天内只准升一次学期。上次升学期时间为" + System.DateTime.Now.ToString("yyyy-MM-dd"), b.Html);
            Assert.Equal(221, STermOf(6601));
        }
    }
}
