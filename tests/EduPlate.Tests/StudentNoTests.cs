/*
 * Tests renumbering students and the accounts built from their numbers. It covers five pages: a
 * class renumbered through the eduTree.asmx StudentNoGenerate service, a grade's first character
 * changed on StudentNoModifyAll, student and parent accounts made on StudentUserGenerate, the list
 * of students who never signed in, and a roster read from a gb2312 CSV on StudentInput. Most tests
 * load studentno.sql through SignIn and work as the unit administrator. The centre test loads the
 * fixture itself and signs in as center_admin. Where a grade is locked, a direct UPDATE sets
 * IsLocked just before one request and clears it straight after, so the lock covers only that
 * request.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class StudentNoTests
    {
        private static async Task<Browser> SignIn()
        {
            Db.Load("studentno.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            return b;
        }

        private static object Scalar(string sql, int id) => Db.Scalar(sql, ("@id", id));

        /// <summary>
        /// Builds one Record element in the shape the page's script posts to the service. Grade and
        /// class are fixed at 1401 and 1402. For example, Record(1401, name, "A0101", "A0201") asks
        /// to give student 1401 the number A0201 in place of A0101.
        /// </summary>
        private static string Record(int student, string name, string no, string newNo) =>
            "<Record Grade_ID=\"1401\" Class_ID=\"1402\" Student_ID=\"" + student + "\" StudentName=\"" + name
            + "\" StudentNo=\"" + no + "\" NewNo=\"" + newNo + "\" />";

        [Fact]
        public async Task AClassIsRenumberedThroughTheServiceWithAClashWithAnotherClassAnswered()
        {
            var b = await SignIn();
            await b.Get("EduPlate/StudentNoGenarate.aspx?MID=214&ID=1402");
            Assert.Contains("学号调整 -- 学号届1班", b.Html);
            // The page lists each student as a row whose data- attributes feed its script, and
            // offers an editable NewNo input for each.
            Assert.Contains("<tr data-grade=\"1401\" data-class=\"1402\" data-student=\"1402\" data-name=\"蒋二\" data-no=\"A0102\">", b.Html);
            Assert.Contains("<input name=\"NewNo\" value=\"A0101\"", b.Html);

            // What the page's script posts: A0201 belongs to a student of class 2.
            var clash = await b.PostXml("EduPlate/eduTree.asmx/StudentNoGenerate",
                "<Goodo>" + Record(1401, "蒋一", "A0101", "A0201") + Record(1402, "蒋二", "A0102", "A0101") + "</Goodo>");
            // The reply names the student whose new number clashes, as name(current number),
            // inside the string result. The stored number stays A0101.
            Assert.Contains(">蒋一(A0101)</string>", clash);
            Assert.Equal("A0101", Scalar("SELECT StudentNo FROM eduStudent WHERE Student_ID = @id", 1401));

            // Numbers swapped within the class are no clash; the postback shows them.
            var ok = await b.PostXml("EduPlate/eduTree.asmx/StudentNoGenerate",
                "<Goodo>" + Record(1401, "蒋一", "A0101", "A0102") + Record(1402, "蒋二", "A0102", "A0101") + "</Goodo>");
            // An empty string element, self-closed or not, means success. lbnGenerate then redraws
            // the list, and the open eduStudentClass row carries the new number too.
            Assert.Matches("<string xmlns=\"http://tempuri.org/\"\\s*(/>|></string>)", ok);
            await b.PostBack("lbnGenerate");
            Assert.Matches(new Regex("A0101</td>\\s*<td>蒋二.*A0102</td>\\s*<td>蒋一", RegexOptions.Singleline), b.Html);
            Assert.Equal("A0102", Scalar("SELECT StudentNo FROM eduStudentClass WHERE Student_ID = @id AND EndDate IS NULL", 1401));

            // Locking grade 1401 for just this one load leaves lbnGenerate rendered as disabled.
            Db.Scalar("UPDATE eduGrade SET IsLocked = 1 WHERE Grade_ID = 1401");
            await b.Get("EduPlate/StudentNoGenarate.aspx?MID=214&ID=1402");
            Db.Scalar("UPDATE eduGrade SET IsLocked = 0 WHERE Grade_ID = 1401");
            Assert.Contains("<a id=\"lbnGenerate\" class=\"aspNetDisabled\"", b.Html);
        }

        [Fact]
        public async Task TheFirstCharacterOfAGradesNumbersChangesAndABadCharacterIsRefused()
        {
            var b = await SignIn();
            await b.Get("EduPlate/StudentNoGenarate.aspx?MID=214&ID=1422");
            await b.Get("EduPlate/StudentNoModifyAll.aspx?MID=214&ID=1422");
            Assert.Contains("更改【首字届】全年级学生学号", b.Html);
            // A non-letter character and a two-character value get the same refusal message.
            // Student 1422's number stays A0201 after both.
            foreach (var bad in new[] { "#", "CD" })
            {
                await b.PostBack("lbnOK", new Dictionary<string, string> { ["tbPrefix"] = bad });
                Assert.Contains("请填入一个合适的字符！", b.Html);
            }
            Assert.Equal("A0201", Scalar("SELECT StudentNo FROM eduStudent WHERE Student_ID = @id", 1422));

            // The single letter C replaces the first character of each number in the grade, in
            // eduStudent and in the class record alike, and the page returns to the generate page.
            // Student 1403 keeps A0201.
            await b.PostBack("lbnOK", new Dictionary<string, string> { ["tbPrefix"] = "C" });
            Assert.Contains("StudentNoGenarate.aspx?MID=214&ID=1422", b.Url);
            Assert.Matches("<td>C0101</td>\\s*<td>卫一</td>", b.Html);
            Assert.Equal("C0201/C0201", Scalar("SELECT CONCAT(s.StudentNo, '/', r.StudentNo) FROM eduStudent s "
                + "JOIN eduStudentClass r ON r.Student_ID = s.Student_ID WHERE s.Student_ID = @id", 1422));
            Assert.Equal("A0201", Scalar("SELECT StudentNo FROM eduStudent WHERE Student_ID = @id", 1403));
        }

        [Fact]
        public async Task StudentAndParentAccountsAreMadeFromTheNumbersAndSignIn()
        {
            var b = await SignIn();
            await b.Get("EduPlate/StudentUserGenerate.aspx?MID=215");
            // Choosing grade 1411 shows a sample number and the login it would produce, with the
            // unit's sch1_ prefix.
            await b.PostBack("ddlGrade", new Dictionary<string, string> { ["ddlGrade"] = "1411" });
            Assert.Contains("<input name=\"tbStudentNo\" id=\"tbStudentNo\" type=\"hidden\" value=\"2023B0101\" />", b.Html);
            Assert.Contains("<span id=\"lbExample\">sch1_2023B0101</span>", b.Html);
            // tbBegin 3 and tbEnd 9 pick the part of the number used in the login, counted from 1.
            // For example, 2023B0101 gives 23B0101, so the student login is sch1_23B0101 and the
            // parent login is sch1_P23B0101.
            var fields = new Dictionary<string, string>
            {
                ["ddlGrade"] = "1411", ["ddlClass"] = "0", ["tbMM"] = "s1411", ["ddlNo"] = "StudentNo", ["tbBegin"] = "3", ["tbEnd"] = "9"
            };
            // Student accounts are made first with password s1411, then parent accounts with p1411
            // from the same fields. The query checks that a parent named after the child is linked
            // to it and has UserType_ID 6.
            await b.PostBack("lbnStudent", fields);
            fields["tbMM"] = "p1411";
            await b.PostBack("lbnParent", fields);
            Assert.Equal("沈二家长", Db.Scalar("SELECT p.UserName FROM eduStudent s JOIN sysUser u ON u.User_ID = s.User_ID "
                + "JOIN eduParentChild pc ON pc.Child_ID = u.User_ID JOIN sysUser p ON p.User_ID = pc.Parent_ID "
                + "WHERE u.LoginID = 'sch1_23B0102' AND p.LoginID = 'sch1_P23B0102' AND p.UserType_ID = 6"));

            // A student and a parent sign in and see the student's own record.
            foreach (var (login, password) in new[] { ("sch1_23B0101", "s1411"), ("sch1_P23B0101", "p1411") })
            {
                // Each account signs in on a fresh Browser, so the administrator's session in b
                // stays as it was.
                var user = new Browser();
                await user.SignIn(login, password);
                Assert.Contains("Default.aspx", user.Url);
                Assert.Contains("XJView.aspx?MID=16640", user.Html);
            }

            // The grade locked, nothing is made or reset.
            Db.Scalar("UPDATE eduGrade SET IsLocked = 1 WHERE Grade_ID = 1411");
            fields["cbResetStudent"] = "on";
            await b.PostBack("lbnStudent", fields);
            Db.Scalar("UPDATE eduGrade SET IsLocked = 0 WHERE Grade_ID = 1411");
            Assert.StartsWith("<script>alert('对不起！选中的年级已被锁定！');</script>", b.Html);
        }

        [Fact]
        public async Task TheStudentsWhoNeverSignedInAreCountedPerGradeAndClassAndListed()
        {
            var b = await SignIn();
            // One student signs in once first. The grade and its class 1442 then count two
            // students who never did, and the list leaves out the one who signed in.
            await new Browser().SignIn("sch1_s14a", "admin123");
            await b.Get("EduPlate/StudentUserGenerate.aspx?MID=215");
            await b.PostBack("lbnNoLogin");
            Assert.Contains("NoLoginList.aspx?MID=215", b.Url);
            Assert.Matches(new Regex("未登录届</a>\\s*未登录：2人.*?ID=1442'>1班</a>\\(2\\)", RegexOptions.Singleline), b.Html);

            await b.Get("EduPlate/NoLoginList.aspx?MID=215&ID=1442");
            Assert.Contains("<td>吴二</td><td>1班</td><td>E0102</td><td>sch1_s14b</td>", b.Html);
            // A student with no account is still listed, with an empty login cell.
            Assert.Contains("<td>吴三</td><td>1班</td><td>E0103</td><td>&nbsp;</td>", b.Html);
            Assert.DoesNotContain("吴一", b.Html);
        }

        [Fact]
        public async Task ARosterIsImportedFromACsvFileWithTheBadRowsReported()
        {
            // The roster is gb2312 bytes, which .NET can produce only after the code-pages
            // provider is registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Five rows: two good rows for 2班, one for 1班, one with an impossible date, and one
            // whose number is already used.
            var csv = Encoding.GetEncoding("gb2312").GetBytes("学号,姓名,统一编号,性别,出生日期,借读,班级\r\n"
                + "D0201,郑二,T143201,男,2011-05-01,,2班\r\n"
                + "D0202,郑三,T143202,女,2011-05-02,本市借读,2班\r\n"
                + "D0102,郑四,T143102,男,2011-05-03,外省借读,1班\r\n"
                + "D0203,郑五,T143203,女,2011-13-40,,2班\r\n"
                + "D0101,郑六,T143101,男,2011-05-05,,1班\r\n");
            var b = await SignIn();
            await b.Get("EduPlate/StudentInput.aspx?MID=208&ID=1431");
            Assert.Contains("学生信息导入--导入届", b.Html);
            // The read step posts the file with btInput and shows the rows and a count per class
            // before anything is saved. The query confirms that no D02 student exists yet.
            await b.PostBackFile(null, new Dictionary<string, string> { ["ddlUnitList"] = "2", ["btInput"] = "读取" },
                "fileStudent", "roster.csv", csv);
            Assert.Contains("<td>D0203,郑五,T143203,女,2011-13-40,,2班</td>", b.Html);
            Assert.Contains("<td>D0101,郑六,T143101,男,2011-05-05,,1班[与已有学号重复]</td>", b.Html);
            // 2班 does not exist yet, so it is marked as new and counts its two good rows. 1班
            // counts one.
            Assert.Matches(new Regex("2班（新建班级）\\s*：2人.*1班\\s*：1人", RegexOptions.Singleline), b.Html);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduStudent WHERE StudentNo LIKE 'D02%' AND Unit_ID = 2 AND @id > 0", 1));

            // Submitting saves the good rows. The new class gets ClassName 2班 and ClassNo 02, and
            // the 外省借读 row is stored with IsJieDu 2 and InClassType_ID 4.
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["ddlUnitList"] = "2" });
            Assert.Equal("郑二,郑三", Scalar("SELECT GROUP_CONCAT(s.StudentName ORDER BY s.StudentNo) FROM eduStudent s "
                + "JOIN eduClass c ON c.Class_ID = s.Class_ID WHERE c.Grade_ID = @id AND c.ClassName = '2班' AND c.ClassNo = '02'", 1431));
            Assert.Equal("2/4", Scalar("SELECT CONCAT(s.IsJieDu, '/', r.InClassType_ID) FROM eduStudent s "
                + "JOIN eduStudentClass r ON r.Student_ID = s.Student_ID WHERE s.StudentNo = 'D0102' AND s.Class_ID = @id", 1432));
        }

        [Fact]
        public async Task AStudentWithAShorterNumberGetsAccountsLikeTheOthers()
        {
            var b = await SignIn();
            // Adds a grade with one class holding a full number, F0101, and a short one, F01.
            // INSERT IGNORE keeps any rows already there.
            Db.Scalar("INSERT IGNORE INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) "
                + "VALUES (1461, 0, '短号届', 11, 0, 2, 0), (1462, 1461, '1班', 12, 0, 2, 1);"
                + "INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES (1461, 221, '2023', 3, 0, 2);"
                + "INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES (1462, 1461, '1班', '01', 2);"
                + "INSERT IGNORE INTO eduStudent (Student_ID, StudentNo, StudentName, TYBH, Sex, Birthday, Class_ID, Unit_ID) VALUES "
                + "(1461, 'F0101', '韩一', 'T146101', 1, '2011-01-01', 1462, 2), (1462, 'F01', '韩二', 'T1462', 2, '2011-01-02', 1462, 2);");
            await b.Get("EduPlate/StudentUserGenerate.aspx?MID=215");
            await b.PostBack("ddlGrade", new Dictionary<string, string> { ["ddlGrade"] = "1461" });
            var fields = new Dictionary<string, string>
            {
                ["ddlGrade"] = "1461", ["ddlClass"] = "0", ["tbMM"] = "s1461", ["ddlNo"] = "StudentNo", ["tbBegin"] = "3", ["tbEnd"] = "9"
            };
            await b.PostBack("lbnStudent", fields);
            await b.PostBack("lbnParent", fields);
            // The range 3..9 on 2023F01 runs past its end and gives 23F01. The short number still
            // gets a student and a parent login beside those of F0101.
            Assert.Equal("sch1_23F01,sch1_23F0101,sch1_P23F01,sch1_P23F0101", Db.Scalar("SELECT GROUP_CONCAT(LoginID ORDER BY LoginID) "
                + "FROM sysUser WHERE LoginID IN ('sch1_23F01', 'sch1_23F0101', 'sch1_P23F01', 'sch1_P23F0101')"));
        }

        [Fact]
        public async Task TheUnifiedNumberTakesItsOwnLengthAsTheDefaultRange()
        {
            var b = await SignIn();
            await b.Get("EduPlate/StudentUserGenerate.aspx?MID=215");
            // With TYBH chosen, the sample login uses the unified number T141101 whole.
            await b.PostBack("ddlGrade", new Dictionary<string, string> { ["ddlGrade"] = "1411", ["ddlNo"] = "TYBH" });
            Assert.Contains("<span id=\"lbExample\">sch1_T141101</span>", b.Html);
        }

        [Fact]
        public async Task TheCentreImportingForASchoolFindsTheSchoolsClassesOnly()
        {
            // Loads the fixture directly because this test signs in as center_admin rather than
            // through SignIn. Grade 1451 belongs to unit 2, but its class 1452 belongs to unit 1.
            Db.Load("studentno.sql");
            Db.Scalar("INSERT IGNORE INTO sysOrganization (Organization_ID, POrganization_ID, OrganizationName, OrgType_ID, IsVirtual, Unit_ID, Sort) "
                + "VALUES (1451, 0, '中心导入届', 11, 0, 2, 0), (1452, 1451, '5班', 12, 0, 1, 1);"
                + "INSERT IGNORE INTO eduGrade (Grade_ID, STerm_ID, RXNF, XZ, IsLocked, Unit_ID) VALUES (1451, 221, '2023', 3, 0, 2);"
                + "INSERT IGNORE INTO eduClass (Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID) VALUES (1452, 1451, '5班', '05', 1);");
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var b = new Browser();
            await b.SignIn("center_admin", "admin123");
            await b.Get("EduPlate/StudentInput.aspx?MID=208&ID=1451");
            await b.PostBackFile(null, new Dictionary<string, string> { ["ddlUnitList"] = "2", ["btInput"] = "读取" }, "fileStudent", "roster.csv",
                Encoding.GetEncoding("gb2312").GetBytes("学号,姓名,统一编号,性别,出生日期,借读,班级\r\nD0501,郑五一,T145101,男,2011-05-01,,5班\r\n"));
            // Importing for unit 2 does not match the unit-1 class 5班, so the page plans a new
            // class. The saved student ends in a class of unit 2.
            Assert.Contains("5班（新建班级）", b.Html);
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["ddlUnitList"] = "2" });
            Assert.Equal(2, Scalar("SELECT c.Unit_ID FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID "
                + "WHERE s.StudentNo = 'D0501' AND c.Grade_ID = @id", 1451));
        }
    }
}
