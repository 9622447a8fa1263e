/*
 * Tests the student-register import and export pages while signed in, with each test starting from
 * the xjinput.sql fixture. Import tests build an Excel workbook with FenBanTests.Xlsx from the
 * Titles header and Row cells, upload it on XJStudentInput and submit. They then check the
 * student, class, family, entry and mark-column tables through Db.Scalar, and the record view
 * page. Export tests upload a text or XML template on XJExport, pick a grade and class, and unpack
 * the zip returned by the download page to check the filled placeholders. The export test also
 * checks who may fetch files from that download page.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class XJInputTests
    {
        /// <summary>
        /// Import page for grade 1901; Input2 targets grade 1921, which the tests that create new
        /// classes use.
        /// </summary>
        private const string Input = "EduPlate/XJStudentInput.aspx?MID=218&ID=1901";
        private const string Export = "EduPlate/XJExport.aspx?MID=219";
        private const string Input2 = "EduPlate/XJStudentInput.aspx?MID=218&ID=1921";

        private static async Task<Browser> SignIn()
        {
            // Reloads the fixture before signing in, so every test sees the same grades, classes
            // and students whatever earlier imports wrote.
            Db.Load("xjinput.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            return b;
        }

        private static object Scalar(string sql) => Db.Scalar(sql);

        /// <summary>
        /// Replaces each tag with a space and collapses runs of whitespace, so a regex can match
        /// the view's labels and values across markup.
        /// </summary>
        private static string Text(string html) => Regex.Replace(Regex.Replace(html, "<[^>]+>", " "), "\\s+", " ");

        /// <summary>
        /// Header row of the import sheet, 25 columns. Row fills its cells in the same order, so
        /// index 4 is the birthday, 19 the entry total and 21 the entry rank.
        /// </summary>
        private static readonly string[] Titles = { "班级", "学号", "姓名", "性别", "出生日期", "学籍号", "报名号", "身份证号", "民族",
            "政治面貌", "籍贯", "户口性质", "家庭住址", "联系电话", "父亲姓名", "父亲电话", "母亲姓名", "毕业学校", "是否借读",
            "入学总分", "加分", "入学名次", "语文", "数学", "备注" };

        /// <summary>
        /// Derives most cells from xjNo so each student's values differ. For example, xjNo 1901
        /// gives admission number B1901, an address ending in 1901, phone 010-1901 and father's
        /// phone 1391901. The mother's name, ID number and note stay empty.
        /// </summary>
        private static string[] Row(string cls, string no, string name, string sex, string birthday, string xjNo, string father) =>
            new[] { cls, no, name, sex, birthday, xjNo, "B" + xjNo, "", "回族", "共青团员", "北京", "外省市户口", "花园路" + xjNo,
                "010-" + xjNo, father, "139" + xjNo, "", "第九中学", "本市借读", "580.5", "5", "12", "110", "120", "" };

        [Fact]
        public async Task AGradesRecordsAreImportedFromExcelIntoNewAndExistingClassesAndARowWithoutANumberIsReported()
        {
            var b = await SignIn();
            await b.Get("Default.aspx");
            // The menu link appears HTML-encoded, with &amp; between the query parameters.
            Assert.Contains("EduPlate/XJStudentInput.aspx?MID=218&amp;ID=1901", b.Html);
            await b.Get(Input);
            Assert.Contains("学生学籍信息导入--学籍导入届", b.Html);
            Assert.Contains("StudentXJ.xls\">下载Excel模板</a>", b.Html);

            // Posting the upload button with no file attached shows the choose-a-file message.
            await b.PostBack("", new Dictionary<string, string> { ["Import1$btnUpload"] = "读取文件" });
            Assert.Contains("请选择要导入的Excel文件。", b.Html);

            // 入籍甲 is the grade's own (matched by name and birthday); 入籍乙 comes with a number into a new class 2;
            // 入籍丙 has neither; 入籍丁, without a class, waits in the virtual class.
            var file = FenBanTests.Xlsx(Titles, Row("1", "", "入籍甲", "男", "2010-05-01", "1901", "入籍甲父"),
                Row("2", "190201", "入籍乙", "女", "2010-06-02", "1902", ""), Row("2", "", "入籍丙", "男", "2010-07-03", "1903", ""),
                Row("", "", "入籍丁", "男", "2010-08-04", "1904", "入籍丁父"));
            await b.PostBackFile(null, new Dictionary<string, string> { ["Import1$btnUpload"] = "读取文件" }, "Import1$fuFile", "xj.xlsx", file);
            // After reading, the preview shows the sheet's mark columns as table headers.
            Assert.Contains("<th>语文</th><th>数学</th>", b.Html);
            Assert.DoesNotContain("请选择要导入的Excel文件。", b.Html);
            await b.PostBack("lbnSubmit");
            Assert.Contains("alert('学籍信息已保存！')", b.Html);
            // 入籍丙 has neither a student number nor a matching student, so it is listed as not
            // importable while the other rows are saved.
            Assert.Contains("以下学生信息无法导入：<br/>姓名：入籍丙,出生日期：2010-07-03,学号：", b.Html);

            // 入籍乙 lands in a new class of grade 1901 named 2班 with class number 02. It keeps its
            // number, and 女 is stored as sex 2.
            Assert.Equal("1901/2班/02/190201/2", Scalar("SELECT CONCAT(c.Grade_ID, '/', c.ClassName, '/', c.ClassNo, '/', s.StudentNo, '/', s.Sex) " +
                "FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID WHERE s.StudentName = '入籍乙'"));
            // GROUP_CONCAT would list every membership row, so a lone 1 means exactly one class
            // link of type 1 was written.
            Assert.Equal("1", Scalar("SELECT GROUP_CONCAT(InClassType_ID) FROM eduStudentClass sc JOIN eduStudent s ON s.Student_ID = sc.Student_ID WHERE s.StudentName = '入籍乙'").ToString());
            // The CONCAT result V班/ means the class named V班 with the student number left empty.
            Assert.Equal("V班/", Scalar("SELECT CONCAT(c.ClassName, '/', s.StudentNo) FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID WHERE s.StudentName = '入籍丁'"));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduStudent WHERE StudentName = '入籍丙'"));
            // Matching by name and birthday updates the existing student instead of adding a
            // second one.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM eduStudent WHERE StudentName = '入籍甲'"));
            // The matched student keeps number, sex and the way of study; the record, both parents' rows and the entry data are written.
            Assert.Equal("190101/2/0", Scalar("SELECT CONCAT(StudentNo, '/', Sex, '/', IsJieDu) FROM eduStudent WHERE Student_ID = 1901"));
            // Only one current parent row exists: the father's, whose phone is 139 followed by the
            // register number. The empty mother cell writes nothing.
            Assert.Equal("入籍甲父:13:139" + "1901", Scalar("SELECT GROUP_CONCAT(CONCAT(FMName, ':', ZZMM_ID, ':', FMTel)) FROM eduXJFamilyMember WHERE Student_ID = 1901 AND IsCurrent"));
            // The two columns after the entry data become the grade's mark columns, kept in sheet
            // order.
            Assert.Equal("语文,数学", Scalar("SELECT GROUP_CONCAT(ColName ORDER BY Col_ID) FROM eduXJMarkCol WHERE Grade_ID = 1901 AND MarkType = 0"));

            await b.Get("EduPlate/XJView.aspx?MID=206&Student_ID=1901&Class_ID=1902");
            var view = Text(b.Html);
            // The entry total is shown with two decimals, followed by rank and bonus in
            // parentheses, then one value per mark column.
            Assert.Matches(new Regex("学号： 190101 学籍号： 1901 .* 回族 .* 外省市户口 .* 花园路1901 .* 共青团员 .* 父亲：入籍甲父，群众.*" +
                "录取编号： B1901 毕业学校： 第九中学 入学成绩： 580.50（名次 12，加分 5） 语文： 110 数学： 120"), view);

            // A second import of the same file adds no second parent or entry row.
            await b.Get(Input);
            await b.PostBackFile(null, new Dictionary<string, string> { ["Import1$btnUpload"] = "读取文件" }, "Import1$fuFile", "xj.xlsx", file);
            await b.PostBack("lbnSubmit");
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM eduXJFamilyMember WHERE Student_ID = 1901 AND IsCurrent"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM eduXJStuInInfo WHERE Student_ID = 1901"));
            // The 2班 class created by the first import is reused rather than created again.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM eduClass WHERE Grade_ID = 1901 AND ClassName = '2班'"));
        }

        [Fact]
        public async Task ATextTemplateIsUploadedAndFilledForEachStudentOnTheRegisterIntoADownloadedZip()
        {
            var b = await SignIn();
            await b.Get("Default.aspx");
            Assert.Contains("EduPlate/XJExport.aspx?MID=219", b.Html);
            await b.Get(Export);
            Assert.Contains("学籍导出", b.Html);
            // Switching grades posts back twice; the class checkboxes follow the last chosen
            // grade, 1911.
            await b.PostBack("rblGrade", new Dictionary<string, string> { ["rblGrade"] = "1901" });
            await b.PostBack("rblGrade", new Dictionary<string, string> { ["rblGrade"] = "1911" });
            Assert.Contains("name=\"cbClass\" value=\"1912\"", b.Html);

            // Placeholders are field names between dollar signs; a field with no value becomes
            // empty text in the output.
            var template = Encoding.UTF8.GetBytes("<card>$姓名$|$学号$|$班级$|$入学年份$|$民族$|$政治面貌$|$家长姓名1$|$家长政治面貌1$|$入学成绩$|$升入学校$|$毕业成绩$</card>");
            // ddlFileType 1 uploads a plain text template. It is offered afterwards under its file
            // name without the extension, as the next assert shows.
            await b.PostBackFile(null, new Dictionary<string, string> { ["rblGrade"] = "1911", ["ddlFileType"] = "1", ["btUp"] = "上传" },
                "fuFile", "card19.xml", template);
            Assert.Contains("name=\"cbTemplate\" value=\"card19\"", b.Html);

            // tbResult lists the template name first, then the chosen class ids, separated by
            // commas.
            await b.PostBack("lbnOut", new Dictionary<string, string> { ["rblGrade"] = "1911", ["tbResult"] = "card19,1912" });
            // The export ends on the download page, whose response bytes are read as the zip.
            Assert.Contains("Openfile/openfile2.aspx", b.Url);
            using var zip = new ZipArchive(new MemoryStream(b.Bytes));
            // Zero-length entries, such as folder entries, are skipped, and backslashes in entry
            // names become slashes before names are compared.
            var files = zip.Entries.Where(e => e.Length > 0).ToDictionary(e => e.FullName.Replace('\\', '/'),
                e => new StreamReader(e.Open()).ReadToEnd());
            // With a text template there is one file per student, named (number)name, inside a
            // folder named after the template.
            Assert.Equal(new[] { "card19/(191101)冯一.xml", "card19/(191102)冯二.xml" }, files.Keys.OrderBy(k => k).ToArray());
            // The entry total is written with two decimals. This student has no later school or
            // graduation score, so the last two fields are empty.
            Assert.Equal("<card>冯一|191101|1班|2024|回族|共青团员|冯父|群众|612.50||</card>", files["card19/(191101)冯一.xml"]);
            // The second student has only the later-school fields filled, so the family, ethnic
            // and entry placeholders come out empty.
            Assert.Equal("<card>冯二|191102|1班|2024||||||第二大学|650</card>", files["card19/(191102)冯二.xml"]);

            // An XML template's last row repeats for each student in one file.
            await b.Get(Export);
            await b.PostBack("rblGrade", new Dictionary<string, string> { ["rblGrade"] = "1911" });
            template = Encoding.UTF8.GetBytes("<book><sheet><table><row>名单</row><row>$姓名$|$学号$</row></table></sheet></book>");
            await b.PostBackFile(null, new Dictionary<string, string> { ["rblGrade"] = "1911", ["ddlFileType"] = "2", ["btUp"] = "上传" },
                "fuFile", "list19.xml", template);
            Assert.Contains("name=\"cbTemplate\" value=\"list19\"", b.Html);
            Assert.DoesNotContain("XmlType", b.Html);
            await b.PostBack("lbnOut", new Dictionary<string, string> { ["rblGrade"] = "1911", ["tbResult"] = "list19,1912" });
            using var list = new ZipArchive(new MemoryStream(b.Bytes));
            // An XML template (type 2) yields one file for all chosen students, named after the
            // template.
            Assert.Equal(new[] { "list19/list19.xml" }, list.Entries.Where(e => e.Length > 0).Select(e => e.FullName.Replace('\\', '/')).ToArray());
            // Whitespace between tags is removed first, so indentation does not matter. The
            // heading row is kept and the template's last row is repeated once per student.
            Assert.Contains("<row>名单</row><row>冯一|191101</row><row>冯二|191102</row>", Regex.Replace(new StreamReader(list.Entries.First(e => e.Length > 0).Open()).ReadToEnd(), ">\\s+<", "><"));

            // The file goes only to a signed-in user, and only from UpLoad.
            await b.Get("Openfile/openfile2.aspx?url=../Web.config");
            // A path that leads out of the upload folder is answered as a missing file.
            Assert.Contains("文件不存在。", b.Html);
            var anonymous = new Browser();
            await anonymous.Get("Openfile/openfile2.aspx?url=../Upload/Tools/Export/2.zip");
            // An anonymous request is sent to the login page instead of receiving the file.
            Assert.Contains("Login.aspx", anonymous.Url);
        }

        [Fact]
        public async Task AClassNamedAgainAfterAnotherIsAddedOnce()
        {
            var b = await SignIn();
            await b.Get(Input2);
            // Class 5 appears again after class 6, so the import must find the class it created
            // two rows earlier.
            var file = FenBanTests.Xlsx(Titles, Row("5", "190501", "入籍庚", "男", "2010-01-05", "1905", ""),
                Row("6", "190601", "入籍辛", "女", "2010-01-06", "1906", ""), Row("5", "190502", "入籍壬", "男", "2010-01-07", "1907", ""));
            await b.PostBackFile(null, new Dictionary<string, string> { ["Import1$btnUpload"] = "读取文件" }, "Import1$fuFile", "xj.xlsx", file);
            await b.PostBack("lbnSubmit");
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM eduClass WHERE Grade_ID = 1921 AND ClassName = '5班'"));
            // Both class-5 students share one Class_ID.
            Assert.Equal(1L, Scalar("SELECT COUNT(DISTINCT Class_ID) FROM eduStudent WHERE StudentName IN ('入籍庚', '入籍壬')"));
        }

        [Fact]
        public async Task ARowWithoutEntryTotalRankOrBirthdayIsImportedAndSoAreTheRowsAfterIt()
        {
            var b = await SignIn();
            await b.Get(Input2);
            var blank = Row("1", "190111", "入籍癸", "男", "", "1911", "");
            // Clears the entry total (19) and the entry rank (21); the birthday was already passed
            // empty.
            blank[19] = blank[21] = "";
            var file = FenBanTests.Xlsx(Titles, blank, Row("1", "190112", "入籍子", "女", "2010-02-02", "1912", ""));
            await b.PostBackFile(null, new Dictionary<string, string> { ["Import1$btnUpload"] = "读取文件" }, "Import1$fuFile", "xj.xlsx", file);
            await b.PostBack("lbnSubmit");
            Assert.Contains("alert('学籍信息已保存！')", b.Html);
            // MySQL CONCAT returns NULL when any argument is NULL, so the result 190111/ shows
            // that the birthday is stored as empty text.
            Assert.Equal("190111/", Scalar("SELECT CONCAT(StudentNo, '/', Birthday) FROM eduStudent WHERE StudentName = '入籍癸'"));
            // The row after the blank one is still imported.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM eduStudent WHERE StudentName = '入籍子'"));
        }

        [Fact]
        public async Task AnAmpersandInARecordIsWrittenIntoAnXmlTemplatesExport()
        {
            var b = await SignIn();
            await b.Get(Input2);
            // Register number 7&8号 makes the home address 花园路7&8号, which carries an ampersand into
            // the record.
            var file = FenBanTests.Xlsx(Titles, Row("7", "190701", "入籍丑", "男", "2010-03-03", "7&8号", ""));
            await b.PostBackFile(null, new Dictionary<string, string> { ["Import1$btnUpload"] = "读取文件" }, "Import1$fuFile", "xj.xlsx", file);
            await b.PostBack("lbnSubmit");
            // The class is new, so its id is read back to build the export's tbResult.
            string cls = Scalar("SELECT Class_ID FROM eduClass WHERE Grade_ID = 1921 AND ClassName = '7班'").ToString();

            await b.Get(Export);
            await b.PostBack("rblGrade", new Dictionary<string, string> { ["rblGrade"] = "1921" });
            var template = Encoding.UTF8.GetBytes("<book><sheet><table><row>名单</row><row>$姓名$|$家庭住址$</row></table></sheet></book>");
            await b.PostBackFile(null, new Dictionary<string, string> { ["rblGrade"] = "1921", ["ddlFileType"] = "2", ["btUp"] = "上传" },
                "fuFile", "addr19.xml", template);
            await b.PostBack("lbnOut", new Dictionary<string, string> { ["rblGrade"] = "1921", ["tbResult"] = "addr19," + cls });
            using var zip = new ZipArchive(new MemoryStream(b.Bytes));
            // The ampersand is escaped as &amp;, so the exported XML stays well formed.
            Assert.Contains("<row>入籍丑|花园路7&amp;8号</row>", new StreamReader(zip.Entries.First(e => e.Length > 0).Open()).ReadToEnd());
        }
    }
}
