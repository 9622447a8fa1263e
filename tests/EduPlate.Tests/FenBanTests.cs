/*
 * Exercises the class-splitting page for new students. Students of a grade are listed, given marks
 * from entry results or an uploaded .xlsx, and dealt into classes in snake order by mark. They can
 * then be moved by hand, checked for duplicate names, exported as CSV, and finally submitted or
 * cancelled. Every test calls Open, which reloads fenban.sql and opens the page for one grade, and
 * every postback carries that grade in ddlGrade through Grade. Xlsx builds upload files in memory,
 * Tick finds a row's tick box by its text, and Text strips tags so regexes can follow the visible
 * order of names, dates and marks.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;

namespace EduPlate.Tests
{
    public class FenBanTests
    {
        private static string Page(int grade) => "EduPlate/StudentFenBan.aspx?MID=209&Grade_ID=" + grade;

        /// <summary>
        /// Loads fenban.sql before signing in so each test begins with the same rows, then opens
        /// the page for the given grade.
        /// </summary>
        private static async Task<Browser> Open(int grade)
        {
            Db.Load("fenban.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await b.Get(Page(grade));
            return b;
        }

        /// <summary>An .xlsx whose first sheet holds the rows (the first one titles); numbers as numbers.</summary>
        internal static byte[] Xlsx(params string[][] rows)
        {
            // The stream is read only after the using block disposes the document, which writes
            // the package into it.
            var ms = new MemoryStream();
            using (var doc = SpreadsheetDocument.Create(ms, SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var ws = wb.AddNewPart<WorksheetPart>();
                var data = new SheetData();
                for (int r = 0; r < rows.Length; r++)
                {
                    // Row and cell references are 1-based, so the title row is row 1.
                    var row = new Row { RowIndex = (uint)(r + 1) };
                    for (int c = 0; c < rows[r].Length; c++)
                    {
                        // The column letter is 'A' plus the index, e.g. r = 1, c = 2 gives C2;
                        // this holds only up to 26 columns.
                        var cell = new Cell { CellReference = (char)('A' + c) + (r + 1).ToString() };
                        // Title cells, and text that does not parse as a decimal such as
                        // 2013-01-01, become inline strings. Data cells like 95.5 or 2 are written
                        // as plain numeric values with no DataType.
                        if (r > 0 && decimal.TryParse(rows[r][c], out _)) cell.CellValue = new CellValue(rows[r][c]);
                        else { cell.DataType = CellValues.InlineString; cell.InlineString = new InlineString(new Text(rows[r][c])); }
                        row.Append(cell);
                    }
                    data.Append(row);
                }
                ws.Worksheet = new Worksheet(data);
                // The Sheet entry links the workbook to the worksheet part by its relationship id;
                // without it the workbook lists no sheet.
                wb.Workbook.AppendChild(new Sheets(new Sheet { Id = wb.GetIdOfPart(ws), SheetId = 1, Name = "Sheet1" }));
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Always carries the grade in ddlGrade and adds "on" for each tick-box name; a name given
        /// twice is set once.
        /// </summary>
        private static Dictionary<string, string> Grade(int grade, params string[] ticks)
        {
            var f = new Dictionary<string, string> { ["ddlGrade"] = grade.ToString() };
            foreach (var t in ticks) f[t] = "on";
            return f;
        }

        /// <summary>The name of the tick box in the (innermost) row that shows the text.</summary>
        private static string Tick(string html, string rowText)
        {
            // The row pattern refuses any other <tr or </tr before the text, so the match starts
            // at the innermost row holding it and ends at the first </tr> after. rowText is used
            // as a pattern as it stands, which suits the plain dates passed here.
            string row = Regex.Match(html, "<tr[^>]*>(?:(?!</?tr).)*" + rowText + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
            return Regex.Match(row, "name=\"([^\"]*cbChoose)\"").Groups[1].Value;
        }

        /// <summary>
        /// Each tag becomes a space and runs of whitespace collapse, so
        /// &lt;td&gt;1&lt;/td&gt;&lt;td&gt;分甲四&lt;/td&gt; reads " 1 分甲四 ". That lets patterns put
        /// single spaces between cells.
        /// </summary>
        private static string Text(string html) => Regex.Replace(Regex.Replace(html, "<[^>]+>", " "), "\\s+", " ");

        private static object Scalar(string sql) => Db.Scalar(sql);

        /// <summary>
        /// Runs a whole split of grade 1501: marks from a sheet, automatic dealing, a manual move,
        /// the name check, CSV export and submission.
        /// </summary>
        [Fact]
        public async Task ANewIntakeGetsMarksFromExcelIsSplitInSnakeOrderAndSubmittedWithNewNumbers()
        {
            var b = await Open(1501);
            await b.Get("Default.aspx");
            Assert.Contains("EduPlate/StudentFenBan.aspx?MID=209", b.Html);
            await b.Get(Page(1501));
            Assert.Contains("<option selected=\"selected\" value=\"1501\">", b.Html);
            // lbnOK opens the split with the waiting students listed; two different students share
            // the name 周同.
            await b.PostBack("lbnOK", Grade(1501));
            Assert.Matches(new Regex("分甲一.*分甲二.*分甲三.*分甲四.*周同.*周同", RegexOptions.Singleline), Text(b.Html));
            Assert.Contains("<input value=\"rbMark1\" id=\"rbMark1\" type=\"radio\" name=\"rbMark\" disabled=\"disabled\" />", b.Html);

            // The two 周同 rows differ only by birth date, which tells them apart; 无此人 matches no
            // student.
            var marks = Xlsx(new[] { "姓名", "出生日期", "成绩" }, new[] { "分甲一", "2013-01-01", "91" },
                new[] { "分甲二", "2013-01-02", "95.5" }, new[] { "分甲三", "2013-01-03", "88" }, new[] { "分甲四", "2013-01-04", "99" },
                new[] { "周同", "2013-01-05", "80" }, new[] { "周同", "2013-01-06", "70" }, new[] { "无此人", "2013-09-09", "60" });
            var upload = Grade(1501);
            upload["Import1$btnUpload"] = "读取文件";
            // No event target is given; the posted button value makes the upload button fire, and
            // the file goes in Import1$fuFile. This step only previews the rows.
            await b.PostBackFile(null, upload, "Import1$fuFile", "marks.xlsx", marks);
            Assert.Contains("<td>无此人</td><td>2013-09-09</td><td>60</td>", b.Html);
            // Confirming reports unmatched rows, then orders the list by mark, high first (99,
            // 95.5, 91, 88, 80, 70), shown with one decimal.
            await b.PostBack("lbnImport1OK", Grade(1501));
            Assert.Contains("以下信息无法确定学生，成绩默认为0：<br/>无此人,2013-09-09,60", b.Html);
            Assert.Matches(new Regex("1 分甲四 女 2013-01-04 99.0 .* 2 分甲二 女 2013-01-02 95.5 .* 3 分甲一 .* 4 分甲三 .* 5 周同 男 2013-01-05 80.0 .* 6 周同 男 2013-01-06 70.0"), Text(b.Html));

            // Every one ticked: classes 1, 2, 3, 3, 2, 1 by mark.
            await b.PostBack("lbnFenBan", Grade(1501, "dgStudent$ctl01$cbChoose", "dgStudent$ctl02$cbChoose", "dgStudent$ctl03$cbChoose",
                "dgStudent$ctl04$cbChoose", "dgStudent$ctl05$cbChoose", "dgStudent$ctl06$cbChoose"));
            // Snake order traced: 99 → 1班 0101, 95.5 → 2班 0201, 91 → 3班 0301, 88 → 3班 0302, 80 →
            // 2班 0202, 70 → 1班 0102. Each number is the two-digit class number followed by the
            // seat.
            Assert.Matches(new Regex("1班 .* 0101 分甲四 .* 0102 周同 男 2013-01-06.*2班 .* 0201 分甲二 .* 0202 周同 男 2013-01-05 .* " +
                "3班 .* 0301 分甲一 .* 0302 分甲三"), Text(b.Html));

            // One 周同 moves from class 2 to class 1, where the names are then checked.
            await b.PostBack("dlClassList$ctl01$lbnDelete", Grade(1501, Tick(b.Html, "2013-01-05")));
            Assert.Matches(new Regex("待分班学生 .* 1 周同 男 2013-01-05.*1班"), Text(b.Html));
            // Tick reads the page again because the row now sits in the waiting list.
            await b.PostBack("dlClassList$ctl00$lbnAdd", Grade(1501, Tick(b.Html, "2013-01-05")));
            await b.PostBack("lbnCheck", Grade(1501));
            // The check labels 1班 [周同(2)] and 2班 [无重名]. 1班 is renumbered by mark, so 周同 with 80
            // takes 0102 and 周同 with 70 moves to 0103.
            Assert.Matches(new Regex("1班 .*\\[周同\\(2\\)\\] .* 0101 分甲四 .* 0102 周同 男 2013-01-05 .* 0103 周同.*2班 .*\\[无重名\\] .* 0201 分甲二.*3班"), Text(b.Html));

            // lbnOut answers with CSV text rather than a page. Marks keep one decimal, StudentNo
            // is empty and NewStudentNo is the seat from the split.
            string csv = await b.PostBack("lbnOut", Grade(1501));
            Assert.Contains("\"ClassNo\",\"StudentName\",\"Mark\",\"Sex\",\"Birthday\",\"ZaiJi\",\"StudentNo\",\"NewStudentNo\"", csv);
            Assert.Contains("\"01\",\"周同\",\"80.0\",\"男\",\"2013-01-05\",\"是\",\"\",\"0102\"", csv);
            Assert.Contains("\"03\",\"分甲一\",\"91.0\",\"男\",\"2013-01-01\",\"是\",\"\",\"0301\"", csv);

            await b.Get(Page(1501));
            // After submission the page offers lbnOK again and no eduFenBan rows are left for the
            // grade.
            await b.PostBack("lbnSubmit", Grade(1501));
            Assert.Contains("<a id=\"lbnOK\" href=", b.Html);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduFenBan WHERE Grade_ID = 1501"));
            // The result means Class_ID 1504, StudentNo 0301, and an open class record with
            // InClassType_ID 4.
            Assert.Equal("1504/0301/4", Scalar("SELECT CONCAT(s.Class_ID, '/', s.StudentNo, '/', c.InClassType_ID) FROM eduStudent s " +
                "JOIN eduStudentClass c ON c.Student_ID = s.Student_ID AND c.EndDate IS NULL WHERE s.Student_ID = 1501"));
            Assert.Equal("1504/1,1504/1", Scalar("SELECT GROUP_CONCAT(CONCAT(Organization_ID, '/', IsRelease)) FROM sysUser WHERE User_ID IN (1530, 1531)"));
            // The class page for ID 1502 lists the 1班 seats from the split and not 分甲二, who was
            // dealt to 2班.
            await b.Get("EduPlate/StudentSchool.aspx?MID=206&ID=1502");
            Assert.Matches(new Regex("0101 分甲四 女 .* 0102 周同 男 .* 0103 周同 男"), Text(b.Html));
            Assert.DoesNotContain("分甲二", b.Html);
        }

        /// <summary>
        /// Only rows ctl02 to ctl04 are ticked, so 分丁一 stays waiting while the three others go to
        /// 1班, 2班 and 3班, one each.
        /// </summary>
        [Fact]
        public async Task AnAutomaticSplitOfSomeTickedStudentsDealsThemOutInSnakeOrder()
        {
            var b = await Open(1531);
            await b.PostBack("lbnOK", Grade(1531));
            await b.PostBack("lbnFenBan", Grade(1531, "dgStudent$ctl02$cbChoose", "dgStudent$ctl03$cbChoose", "dgStudent$ctl04$cbChoose"));
            Assert.Matches(new Regex("待分班学生 .* 1 分丁一 .*1班 .* 0101 分丁二 .*2班 .* 0201 分丁三 .*3班 .* 0301 分丁四 "), Text(b.Html));
        }

        [Fact]
        public async Task EntryMarksAndAnExcelClassListPlaceStudentsTheExamListStaysEmptyAndCancelClearsTheSplit()
        {
            var b = await Open(1511);
            await b.PostBack("lbnOK", Grade(1511));
            // The exam list offers only option 0, entry marks, and no 分班摸底考.
            Assert.Contains("<option value=\"0\">入学成绩</option>", b.Html);
            Assert.DoesNotContain("分班摸底考", b.Html);

            // Entry marks order the list high first, 195.5 then 180; students without one show
            // 0.0.
            await b.PostBack("lbnMark", new Dictionary<string, string> { ["ddlGrade"] = "1511", ["ddlExam"] = "0" });
            Assert.Matches(new Regex("1 分乙二 女 2013-02-02 195.5 .* 2 分乙一 男 2013-02-01 180.0 .* 3 分乙三 男 2013-02-03 0.0 .* 4 分乙四 女 2013-02-04 0.0"), Text(b.Html));

            // Pressing upload with no file gets the prompt to choose an Excel file.
            await b.PostBack("", new Dictionary<string, string> { ["ddlGrade"] = "1511", ["Import2$btnUpload"] = "读取文件" });
            Assert.Contains("请选择要导入的Excel文件。", b.Html);
            // Class numbers go in as numeric cells. 9 names no class, so 分乙三 is reported and left
            // waiting along with the unlisted 分乙四.
            var list = Xlsx(new[] { "班号", "姓名", "出生日期" }, new[] { "2", "分乙一", "2013-02-01" },
                new[] { "1", "分乙二", "2013-02-02" }, new[] { "9", "分乙三", "2013-02-03" });
            var upload = Grade(1511);
            upload["Import2$btnUpload"] = "读取文件";
            await b.PostBackFile(null, upload, "Import2$fuFile", "list.xlsx", list);
            await b.PostBack("lbnImport2OK", Grade(1511));
            Assert.Contains("以下信息无法确定学生或班级，默认为待分班：<br/>分乙三,2013-02-03,9", b.Html);
            Assert.Matches(new Regex("待分班学生 .* 分乙三 .* 分乙四.*1班 .* 0101 分乙二.*2班 .* 0201 分乙一 "), Text(b.Html));

            // Cancelling drops the grade's eduFenBan rows and returns to the lbnOK start. All four
            // students still have Class_ID 1515.
            await b.PostBack("lbnCancel", Grade(1511));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduFenBan WHERE Grade_ID = 1511"));
            Assert.Contains("<a id=\"lbnOK\" href=", b.Html);
            Assert.DoesNotContain("分乙一", b.Html);
            Assert.Equal(4L, Scalar("SELECT COUNT(*) FROM eduStudent WHERE Class_ID = 1515"));
        }

        [Fact]
        public async Task ASplitUpClassGivesItsStudentsToTheOthersAndLeavesTheGradesClassList()
        {
            var b = await Open(1521);
            await b.PostBack("lbnOK", Grade(1521));
            Assert.Matches(new Regex("待分班学生 .* 1 分丙三.*1班.*2班 .* 0201 分丙一 .* 0202 分丙二"), Text(b.Html));
            // Splitting up item ctl01, 2班, returns its students to the waiting list and puts its
            // id 1523 into a comma-led value on the page.
            await b.PostBack("dlClassList$ctl01$lbnSplit", Grade(1521));
            Assert.Contains("value=\",1523\"", b.Html);
            Assert.Matches(new Regex("待分班学生 .* 1 分丙一 .* 2 分丙二 .* 3 分丙三.*1班.*2班 .* 检查重名"), Text(b.Html));

            // The split-up class takes no one; 分丙二, left waiting, leaves class 2 for the virtual class.
            await b.PostBack("lbnFenBan", Grade(1521, "dgStudent$ctl01$cbChoose", "dgStudent$ctl03$cbChoose"));
            // Only 分丙一 and 分丙三 are ticked; the split class takes no one, so both land in 1班 as
            // 0101 and 0102.
            Assert.Matches(new Regex("1班 .* 0101 分丙一 .* 0102 分丙三.*2班 "), Text(b.Html));
            await b.PostBack("lbnSubmit", Grade(1521));
            // Ordered by Student_ID: 1521 and 1523 are in 1522 as 0101 and 0102, and 1522 is in
            // 1525 with no StudentNo.
            Assert.Equal("1522/0101,1525/,1522/0102", Scalar("SELECT GROUP_CONCAT(CONCAT(Class_ID, '/', StudentNo) ORDER BY Student_ID) " +
                "FROM eduStudent WHERE Student_ID IN (1521, 1522, 1523)"));
            // Student 1521's records in ID order: the closed one in 1523 shows OutClassType_ID 1
            // and remark 分班. The open one in 1522 falls back to InClassType_ID 1 through IFNULL.
            Assert.Equal("1523/1/分班,1522/1/", Scalar("SELECT GROUP_CONCAT(CONCAT(Class_ID, '/', IFNULL(OutClassType_ID, InClassType_ID), '/', OutRemark) ORDER BY ID) " +
                "FROM eduStudentClass WHERE Student_ID = 1521"));
            Assert.Equal(true, Scalar("SELECT IsVirtual FROM sysOrganization WHERE Organization_ID = 1523"));
            // A new split shows 1班 with both students and no 2班 at all.
            await b.PostBack("lbnOK", Grade(1521));
            Assert.Matches(new Regex("1班 .* 0101 分丙一 .* 0102 分丙三 .* 检查重名"), Text(b.Html));
            Assert.DoesNotContain("2班", Text(b.Html));
        }
    }
}
