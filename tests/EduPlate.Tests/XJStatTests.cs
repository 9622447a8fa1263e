/*
 * Loads the xjstat.sql fixture, signs in and reads the statistics pages of module 235. Rows turns
 * each HTML table into lists of cell texts, so asserts can address rows and columns. Text joins
 * those rows into lines for matching runs of rows, and Cell finds a grade's column through its
 * header. Most pages are also checked through their CSV export, whose leading byte-order mark the
 * tests strip. One test negates every grade's term id to empty the grade list, and restores the
 * ids in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    /// <summary>The status statistics and lists over the students of Data/xjstat.sql; one module
    /// (235) whose entry is the name list.</summary>
    public class XJStatTests
    {
        /// <summary>
        /// Query string appended to every page of the module.
        /// </summary>
        private const string Mid = "?MID=235";

        private static async Task<Browser> SignIn()
        {
            // Reloads the fixture first, so the counts do not depend on what earlier tests wrote.
            Db.Load("xjstat.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            return b;
        }

        private static Dictionary<string, string> F(params string[] kv)
        {
            // Arguments alternate key and value. A repeated key overwrites its earlier value, and
            // an odd count throws when the missing value is read.
            var d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        /// <summary>The table's rows, each its cells' text.</summary>
        private static List<List<string>> Rows(string html) =>
            Regex.Matches(html, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Select(r =>
                Regex.Matches(r.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline)
                    .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")).Trim()).ToList()).ToList();

        /// <summary>The rows as lines "cell | cell", to match runs of rows.</summary>
        private static string Text(string html) => string.Join("\n", Rows(html).Select(r => string.Join(" | ", r)));

        /// <summary>The cell of the (last) row headed text in the column of the grade headed grade: the
        /// grade's place in the grade headers' row, plus before (the cells that this row lacks).</summary>
        private static string Cell(List<List<string>> rows, string text, string grade, int before)
        {
            var head = rows.First(r => r.Contains(grade));
            // Data rows have leading cells that the header row lacks. For example, a header at
            // index 1 with before 2 gives column 3.
            int col = head.IndexOf(grade) + before;
            // Rows with no cells are skipped before their first cell is read; when a label
            // repeats, the last matching row is used.
            return rows.Last(r => r.Count > 0 && r[0] == text)[col];
        }

        [Fact]
        public async Task TheModuleOpensOnAClassNameListShownOrExported()
        {
            var b = await SignIn();
            await b.Get("Default.aspx");
            Assert.Contains("XJXSMT.aspx?MID=235\">学生名单", b.Html);
            await b.Get("EduPlate/XJXSMT.aspx" + Mid);
            // No class has been chosen yet, so no student grid is rendered.
            Assert.DoesNotContain("dgStudent", b.Html);
            await b.PostBack("ddlGrade", F("ddlGrade", "1801"));
            // Choosing grade 1801 fills the class list, with 1803 offered as 2班.
            Assert.Contains("<option value=\"1803\">2班</option>", b.Html);
            await b.PostBack("lbnView", F("ddlGrade", "1801", "ddlClass", "1802"));
            // The grid's rows as joined by Text: the header row, then the students in number
            // order.
            Assert.Contains("编号 | 姓名\nS1801 | 统一\nS1802 | 统二", Text(b.Html));
            string csv = await b.PostBack("lbnOutCsv", F("ddlGrade", "1801", "ddlClass", "1802"));
            // The CSV begins with the class title line, then quotes every field, separates fields
            // with commas and ends each line with CRLF.
            Assert.Equal("\"统计届1班\"\r\n\"编号\",\"姓名\"\r\n\"S1801\",\"统一\"\r\n\"S1802\",\"统二\"\r\n", csv.TrimStart('\uFEFF'));
        }

        [Fact]
        public async Task TheRegisterFiguresCountEachClassTheLentOutAndTheGradeAndSchoolTotals()
        {
            var b = await SignIn();
            await b.Get("EduPlate/XJStat.aspx" + Mid);
            string text = Text(b.Html);
            // Each class row gives the in-school count, then the register count. The lent-out row
            // has no in-school figure (--). The subtotal sums each column: 2+3+0 = 5 in school,
            // and 1+3+0+1 = 5 on the register.
            Assert.Contains("初三(统计届) | 1班 | 2 | 1\n2班 | 3 | 3\n3班 | 0 | 0\n外借及其他 | -- | 1\n初三(统计届)小计 | 5 | 5", text);
            Assert.Contains("一年级(统计小学届) | 1班 | 2 | 1\n外借及其他 | -- | 0\n一年级(统计小学届)小计 | 2 | 1", text);
            var rows = Rows(b.Html);
            var grades = rows.Where(r => r[0].EndsWith("小计")).ToList();
            var total = rows.Last();
            // The grand total row must equal the sum of the grade subtotals in each column.
            Assert.Equal(new[] { "合计", grades.Sum(r => int.Parse(r[1])).ToString(), grades.Sum(r => int.Parse(r[2])).ToString() }, total);

            string csv = (await b.PostBack("lbnOutCsv")).TrimStart('\uFEFF');
            Assert.StartsWith("\"年级\",\"班级\",\"在读人数\",\"在籍人数\"\r\n", csv);
            // Only a grade's first class row names the grade; the following rows leave that cell
            // empty.
            Assert.Contains("\"初三(统计届)\",\"1班\",\"2\",\"1\"\r\n\"\",\"2班\",\"3\",\"3\"\r\n", csv);
            Assert.EndsWith("\"合计\",\"\",\"" + total[1] + "\",\"" + total[2] + "\"\r\n", csv);
        }

        [Fact]
        public async Task ClassesAreCountedBySizeBandAndEmptyOnesOnlyInTheTotal()
        {
            var b = await SignIn();
            await b.Get("EduPlate/XJClassStat.aspx" + Mid);
            Assert.Contains("教学班数、班额情况表", b.Html);
            var rows = Rows(b.Html);
            // 统计届 counts three classes in its total, including the empty 3班, but only two in the
            // 1-25 band, and none in 26-35.
            Assert.Equal("3", Cell(rows, "合计", "统计届(初三)", 2));
            Assert.Equal("2", Cell(rows, "1-25人", "统计届(初三)", 2));
            Assert.Equal("0", Cell(rows, "26-35人", "统计届(初三)", 2));
            Assert.Equal("1", Cell(rows, "1-25人", "统计小学届(一年级)", 2));
        }

        [Fact]
        public async Task EnrolledStudentsAreCountedByAgeBandAndSexAndNoGradeGivesOnlyTheMessage()
        {
            var b = await SignIn();
            await b.Get("EduPlate/XJZXSStat.aspx" + Mid);
            await b.PostBack("ddlSchoolType", F("ddlSchoolType", "2"));
            Assert.Contains("id=\"lbTitle\">初中在校生统计表<", b.Html);
            // A row's cells: the age, the total, the girls, then one per standard grade, in order:
            // 统计届 is at the type's last (23), 统计小学届 at its first (11).
            var rows = Rows(b.Html);
            // Reads the last cell of each labelled row, which is the 统计届 column: 5 students and 2
            // girls, spread over the age rows.
            Assert.Equal(new[] { "5", "2", "2", "1", "0", "2" }, new[] { "合计", "其中女", "15岁", "16岁", "17岁", "18岁及以上" }
                .Select(t => rows.Last(r => r[0] == t).Last()));
            await b.PostBack("ddlSchoolType", F("ddlSchoolType", "1"));
            rows = Rows(b.Html);
            // For type 1 the first standard grade's column is index 3, after the age, total and
            // girls cells.
            Assert.Equal(new[] { "2", "1", "1", "0", "1" }, new[] { "合计", "其中女", "5岁及以下", "6岁", "7岁" }
                .Select(t => rows.Last(r => r[0] == t)[3]));

            // Negating every grade's term id leaves the page with no current grade to offer.
            Db.Scalar("UPDATE eduGrade SET STerm_ID = -STerm_ID");
            try
            {
                await b.Get("EduPlate/XJZXSStat.aspx" + Mid);
                // Equal rather than Contains: the whole response is only the message.
                Assert.Equal("对不起！当前没有可供选择的年级！请返回【教务管理--年级班级】模块进行设置！", b.Html);
            }
            finally
            {
                // Flips back only the negated ids, and does so even when an assert fails.
                Db.Scalar("UPDATE eduGrade SET STerm_ID = -STerm_ID WHERE STerm_ID < 0");
            }
        }

        [Fact]
        public async Task TheSixSpecialGroupsAreCountedPerGrade()
        {
            var b = await SignIn();
            await b.Get("EduPlate/XJSpecialStudentStat.aspx" + Mid);
            string text = Text(b.Html);
            Assert.Contains("年级 | 本市借读 | 外省借读 | 本校学籍去外校借读 | 学籍学生中：非沪籍 | 在校生中农业户口 | 在校生中境外学生 | 在校生中残疾学生", text);
            // One row per grade, with seven counts in the order of the header columns.
            Assert.Contains("统计届(初三) | 1 | 0 | 1 | 1 | 1 | 1 | 1", text);
            Assert.Contains("统计小学届(一年级) | 0 | 1 | 0 | 0 | 0 | 0 | 0", text);
        }

        [Fact]
        public async Task MilitaryServiceListsTheBirthYearsWithAndWithoutCertificateExportsAndRefusesABadYear()
        {
            var b = await SignIn();
            await b.Get("EduPlate/XJBYStat.aspx" + Mid);
            // The begin year defaults to 25 years before the current year.
            Assert.Contains("value=\"" + (System.DateTime.Now.Year - 25) + "\"", b.Html);
            var years = F("tbBeginYear", "1995", "tbEndYear", "1996");
            await b.PostBack("lbnOK", years);
            string text = Text(b.Html);
            Assert.Contains("统计届2班 | S1804 | 统四 | 长江路1号 | 5550001 | 1995-05-05 | 共青团员 | 是 | BY001 | 已登记", text);
            Assert.Contains("统计届2班 | S1805 | 统五 |  |  | 1996-06-06 |  | 否 |  |", text);
            // The school total counts every student of unit 2 who is not out and not in a class
            // numbered 999; it is computed here to match the page label.
            string total = Db.Scalar("SELECT COUNT(*) FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID " +
                "WHERE s.Unit_ID = 2 AND s.IsOut = 0 AND c.ClassNo <> '999'").ToString();
            // Two students were born in the range: one with a certificate and one without.
            Assert.Matches(new Regex("lbTotal\">" + total + "<.*lbTotalBY\">2<.*lbHasBY\">1<.*lbNotHasBY\">1<", RegexOptions.Singleline), b.Html);

            string csv = await b.PostBack("lbnOutCsv", years);
            // The totals go on the line after the title, and the CSV writes the certificate flag
            // as 1 where the page shows 是.
            Assert.StartsWith("\"兵役情况统计表\"\r\n\"学校总人数：" + total + "  总数：2  有兵役证的人数：1  无兵役证的人数：1\"\r\n" +
                "\"班级\",\"学号\",\"姓名\",\"居住地址\",\"联系电话\",\"出生年月\",\"政治面貌\",\"是否有兵役证\",\"兵役证编号\",\"备注\"\r\n" +
                "\"统计届2班\",\"S1804\",\"统四\",\"长江路1号\",\"5550001\",\"1995-05-05\",\"共青团员\",\"1\",\"BY001\",\"已登记\"\r\n", csv.TrimStart('\uFEFF'));

            await b.Get("EduPlate/XJBYStat.aspx" + Mid);
            await b.PostBack("lbnOK", F("tbBeginYear", "19x5", "tbEndYear", "1996"));
            // A non-numeric begin year yields only the alert script, with no list.
            Assert.StartsWith("<script>alert('请填入正确的起始年份！');</script>", b.Html);
            Assert.DoesNotContain("S1804", b.Html);
        }

        [Fact]
        public async Task MilitaryServiceExportCountsTheBirthYearsItExportsWithoutAQueryFirst()
        {
            var b = await SignIn();
            await b.Get("EduPlate/XJBYStat.aspx" + Mid);
            await b.PostBack("lbnOK", F("tbBeginYear", "1995", "tbEndYear", "1996"));
            // The export posts only 1996 after a 1995-1996 query. It counts from the posted years,
            // so the student born in 1995 is left out.
            string csv = await b.PostBack("lbnOutCsv", F("tbBeginYear", "1996", "tbEndYear", "1996"));
            Assert.Contains("总数：1  有兵役证的人数：0  无兵役证的人数：1\"", csv);
            Assert.DoesNotContain("S1804", csv);
        }
    }
}
