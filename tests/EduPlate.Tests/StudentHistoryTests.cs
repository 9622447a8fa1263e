/*
 * Tests the leavers' pages. A student moved out through StudentMove shows on the StudentHistory
 * list for its grade and on the class list, and can be found by search, viewed read-only, and
 * followed through its move log. Its leave can then be undone. An older leaver whose row offers no
 * undo is readmitted through StudentHistoryReIn into another class. Each test loads
 * studenthistory.sql and signs in as the unit administrator. The database checks read the
 * student's IsOut and Class_ID, and the IsRelease and Organization_ID of its accounts, to see that
 * they move together.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class StudentHistoryTests
    {
        /// <summary>
        /// The leavers' list for grade 1301 that the tests return to after each detail page.
        /// </summary>
        private const string Leavers = "EduPlate/StudentHistory.aspx?MID=207&ID=1301";

        private static async Task<Browser> SignIn()
        {
            Db.Load("studenthistory.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            return b;
        }

        private static object Scalar(string sql) => Db.Scalar(sql);

        [Fact]
        public async Task AStudentMovedOutIsListedWithItsRecordAndHistoryAndItsLeaveIsUndone()
        {
            var b = await SignIn();
            await b.Get("EduPlate/StudentMove.aspx?MID=206&OID=1302");
            // The checkbox list names its items cblStudentList$n by position, so the name
            // belonging to student 1301 is read from the page before posting.
            string item = Regex.Match(b.Html, "name=\"(cblStudentList\\$\\d+)\" value=\"1301\"").Groups[1].Value;
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["ddlTypeList"] = "3", [item] = "1301", ["cbEditUser"] = "on", ["tbRemark"] = "出国"
            });
            // Leaving with cbEditUser ticked moves account 1311 to organization 1309 with
            // IsRelease 0.
            Assert.Equal("0/1309", Scalar("SELECT CONCAT(IsRelease, '/', Organization_ID) FROM sysUser WHERE User_ID = 1311"));

            await b.Get("Default.aspx");
            Assert.Contains("StudentHistory.aspx?MID=207&amp;ID=1301", b.Html);
            await b.Get("EduPlate/StudentHistory.aspx?MID=207&Class_ID=1302");
            // The row must show the student's number, name, sex, leave type and today's date in
            // yyyy-MM-dd form, as the leave is dated on the day it is posted.
            Assert.Matches(new Regex("H1301</td><td>\\s*<span[^>]*>吴一</span>.*?男.*?退学.*?" +
                System.DateTime.Now.ToString("yyyy-MM-dd"), RegexOptions.Singleline), b.Html);
            await b.Get(Leavers);
            // The keyword holds a space between the two characters. The result must still leave
            // out the other leaver.
            await b.PostBack("lbnSearch", new Dictionary<string, string> { ["tbKeyWord"] = "吴 一" });
            Assert.DoesNotContain("吴四", b.Html);

            await b.PostBack(b.RowTarget("吴一", "lbnView"));
            Assert.Contains("StudentHistoryView.aspx?MID=207&OID=1309&ID=1301", b.Url);
            Assert.Contains("value=\"TH1301\" readonly", b.Html);
            await b.Get(Leavers);
            await b.PostBack(b.RowTarget("吴一", "lbnMove"));
            Assert.Contains("StudentHistoryMove.aspx", b.Url);
            Assert.Matches(new Regex("离校届1班</td><td>H1301</td><td>新生入学</td><td>[^<]+</td><td>退学</td><td>[^<]+</td><td>出国</td>"), b.Html);

            await b.Get(Leavers);
            // Undoing the leave puts the student back in class 1302 with an open eduStudentClass
            // row (no EndDate, no OutClassType_ID). Both accounts, 1310 and 1311, return to
            // organization 1302 with IsRelease 1.
            await b.PostBack(b.RowTarget("吴一", "lbnReSet"));
            Assert.DoesNotContain("吴一", b.Html);
            Assert.Equal("0/1302", Scalar("SELECT CONCAT(IsOut, '/', Class_ID) FROM eduStudent WHERE Student_ID = 1301"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM eduStudentClass WHERE Student_ID = 1301 AND Class_ID = 1302 AND EndDate IS NULL AND OutClassType_ID IS NULL"));
            Assert.Equal("1/1302,1/1302", Scalar("SELECT GROUP_CONCAT(CONCAT(IsRelease, '/', Organization_ID)) FROM sysUser WHERE User_ID IN (1310, 1311)"));
        }

        [Fact]
        public async Task AnOldLeaverIsReadmittedIntoAnotherClassWithItsAccountsButNotUnderAUsedNumber()
        {
            var b = await SignIn();
            await b.Get(Leavers);
            // The older leaver's row must have no lbnReSet link, and RowTarget is expected to
            // throw InvalidOperationException for it. The row offers only readmission.
            Assert.Throws<System.InvalidOperationException>(() => b.RowTarget("吴四", "lbnReSet"));
            await b.PostBack(b.RowTarget("吴四", "lbnReIn"));
            Assert.Contains("StudentHistoryReIn.aspx?MID=207&ID=1304&OID=1301&OutClassType_ID=4", b.Url);
            Assert.Contains("<span id=\"lbMessage\">可以使用！</span>", b.Html);
            var f = new Dictionary<string, string>
            {
                ["tbStudentNo"] = "H1302", ["tbStudentName"] = "吴四", ["tbTYBH"] = "TH1304", ["rblSex"] = "2",
                ["tbBirthday"] = "2012-04-04", ["rblIsJieDu"] = "1", ["ddlGrade"] = "1301", ["ddlClass"] = "1303", ["cbEditUser"] = "on"
            };
            // H1302 is already used in the target grade, so the submit is refused with an alert.
            // The student stays out with IsOut 4 in class 1309.
            await b.PostBack("lbnSubmit", f);
            Assert.Contains("alert('学号与本年级已有学号重复！')", b.Html);
            Assert.Equal("4/1309", Scalar("SELECT CONCAT(IsOut, '/', Class_ID) FROM eduStudent WHERE Student_ID = 1304"));

            // With a free number the readmission succeeds and returns to the leavers' list. The
            // student lands in class 1303 under H1314, and its two accounts follow.
            f["tbStudentNo"] = "H1314";
            await b.PostBack("lbnSubmit", f);
            Assert.Contains(Leavers, b.Url);
            Assert.DoesNotContain("吴四", b.Html);
            Assert.Equal("0/1303/H1314", Scalar("SELECT CONCAT(IsOut, '/', Class_ID, '/', StudentNo) FROM eduStudent WHERE Student_ID = 1304"));
            Assert.Equal("1/1303,1/1303", Scalar("SELECT GROUP_CONCAT(CONCAT(IsRelease, '/', Organization_ID)) FROM sysUser WHERE User_ID IN (1312, 1313)"));
            await b.Get("EduPlate/StudentHistoryMove.aspx?MID=207&OID=1309&ID=1304");
            // The log keeps the old class row with its leave type and reason, then adds a 复学 row
            // for the new class and number.
            Assert.Matches(new Regex("离校届1班</td><td>H1304</td><td>新生入学</td><td>[^<]+</td><td>休学</td><td>[^<]+</td><td>病休</td>" +
                ".*离校届2班</td><td>H1314</td><td>复学</td>", RegexOptions.Singleline), b.Html);
        }
    }
}
