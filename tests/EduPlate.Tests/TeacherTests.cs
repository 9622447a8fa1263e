/*
 * Exercises the teacher pages: adding a teacher with or without a login account, editing with
 * field checks, moving a teacher within the school or into retirement, the monthly history,
 * deletion, and CSV import. Most tests begin with SignIn and then use AddTeacher to fill the add
 * form of one organisation's teacher list. Results are checked in the returned HTML, often with
 * Singleline regexes that require fields in a set order. They are also checked in eduTeacher,
 * eduTeacherDetail and sysUser. Each import test posts a GB2312-encoded CSV file.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class TeacherTests
    {
        /// <summary>
        /// Loads userteacher.sql before signing in as sch1_admin, so each caller starts from the
        /// organisations and teachers that script sets up.
        /// </summary>
        private static async Task<Browser> SignIn()
        {
            Db.Load("userteacher.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            return b;
        }

        /// <summary>
        /// Adds a female teacher (rblSex 2) titled 教研组长 who teaches 语文 in 初一, starting from
        /// organisation org's list. A null loginID creates no account. Returns the HTML of the
        /// submit's response.
        /// </summary>
        private static async Task<string> AddTeacher(Browser b, int org, string no, string name, string loginID)
        {
            await b.Get("EduPlate/UserTeacher.aspx?MID=201&ID=" + org);
            await b.PostBack("lbnAdd");
            var fields = new Dictionary<string, string>
            {
                ["tbTeacherNo"] = no, ["tbTeacherName"] = name, ["rblSex"] = "2", ["tbTitle"] = "教研组长",
                ["ddlInTRGroupType"] = "2", ["ddlSGradeList"] = "21", ["tbSGradeName"] = "初一",
                ["ddlSubjectList"] = "1", ["tbSubjectName"] = "语文"
            };
            if (loginID != null)
            {
                fields["cbAddUser"] = "on";
                // cbAddUser is posted on its own first, together with the fields so far, so that
                // the page shows tbLoginID before the login is sent.
                await b.PostBack("cbAddUser", fields);
                fields["tbLoginID"] = loginID;
            }
            return await b.PostBack("lbnSubmit", fields);
        }

        private static object Scalar(string sql, string name) => Db.Scalar(sql, ("@n", name));

        [Fact]
        public async Task ATeacherWithAnAccountIsEditedMovedAndLeaves()
        {
            var b = await SignIn();
            await AddTeacher(b, 9001, "J9A", "林老师", "sch1_j9a");
            Assert.Contains("UserTeacher.aspx", b.Url);
            // The row lists the fields in this order, with sex 2 shown as 女 and organisation 9001
            // shown as 语文教研组.
            Assert.Matches(new Regex("J9A.*林老师.*女.*教研组长.*语文.*初一.*sch1_j9a.*语文教研组", RegexOptions.Singleline), b.Html);

            await b.PostBack(b.RowTarget("林老师", "lbnEdit"));
            var fields = new Dictionary<string, string>
            {
                ["tbTeacherNo"] = "J9B", ["tbTeacherName"] = "林文", ["rblSex"] = "2", ["tbTitle"] = "教师",
                ["tbSGradeName"] = "初二", ["tbSubjectName"] = "语文", ["ddlNation"] = "3", ["ddlZZMM"] = "1",
                ["ddlEduDegree"] = "2", ["ddlXueWei"] = "3", ["ddlTeacherRank"] = "3", ["tbIDNum"] = "33010219850312",
                ["tbMPhone"] = "13900000001", ["tbTel"] = "0571-1234567", ["tbAddress"] = "文一路1号",
                ["tbPostCode"] = "310000", ["cbEditUser"] = "on"
            };
            await b.PostBack("lbnSubmit", fields);
            // A 14-digit ID number is refused with the alert asking for 15 or 18 digits.
            Assert.Contains("alert('请填入15或18位身份证号，也可置空！')", b.Html);
            fields["tbIDNum"] = "330102198503120021";
            fields["tbPostCode"] = "3100";
            await b.PostBack("lbnSubmit", fields);
            // With a valid 18-digit ID, the 4-digit post code is refused next.
            Assert.Contains("alert('请填入6位邮政编码，也可置空！')", b.Html);
            // The stored name is unchanged, so neither refused submit saved anything.
            Assert.Equal("林老师", Scalar("SELECT TeacherName FROM eduTeacher WHERE TeacherNo = @n", "J9A"));
            fields["tbPostCode"] = "310000";
            await b.PostBack("lbnSubmit", fields);
            Assert.Matches(new Regex("J9B.*林文.*教师.*语文.*初二", RegexOptions.Singleline), b.Html);
            // Because cbEditUser is ticked, the new name, number and mobile are copied into the
            // account's sysUser row.
            Assert.Equal("林文/J9B/13900000001", Scalar("SELECT CONCAT(UserName, '/', UserNo, '/', MPhone) FROM sysUser WHERE LoginID = @n", "sch1_j9a"));
            // The birthday 1985-03-12 comes from the date digits inside ID number
            // 330102198503120021, and nation 3 and the post code are stored in eduTeacherDetail.
            Assert.Equal("1985-03-12/3/310000", Scalar("SELECT CONCAT(DATE(d.Birthday), '/', d.Nation_ID, '/', d.PostCode) FROM eduTeacherDetail d "
                + "JOIN eduTeacher t ON t.Teacher_ID = d.Teacher_ID WHERE t.TeacherNo = @n", "J9B"));
            await b.PostBack(b.RowTarget("林文", "lbnEdit"));
            Assert.Contains("value=\"330102198503120021\"", b.Html);
            // On reopening, nation 3 is shown selected as 回族.
            Assert.Contains("selected=\"selected\" value=\"3\">回族", b.Html);

            await b.Get("EduPlate/UserTeacher.aspx?MID=201&ID=9001");
            await b.PostBack(b.RowTarget("林文", "lbnMove"));
            // Move type 1 to organisation 1 (教务处) takes the teacher off 9001's list and onto
            // organisation 1's list. The account's Organization_ID follows the move.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["ddlOutTRGroupTypeList"] = "1", ["ddlOrganizationList"] = "1", ["tbRemark"] = "工作需要"
            });
            Assert.DoesNotContain("林文", b.Html);
            await b.Get("EduPlate/UserTeacher.aspx?MID=201&ID=1");
            Assert.Contains("林文", b.Html);
            Assert.Equal(1, Scalar("SELECT Organization_ID FROM sysUser WHERE LoginID = @n", "sch1_j9a"));

            await b.PostBack(b.RowTarget("林文", "lbnMove"));
            // Choosing move type 4 posts back and removes the organisation list from the form.
            await b.PostBack("ddlOutTRGroupTypeList", new Dictionary<string, string> { ["ddlOutTRGroupTypeList"] = "4" });
            Assert.DoesNotContain("ddlOrganizationList", b.Html);
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["ddlOutTRGroupTypeList"] = "4", ["tbRemark"] = "到龄退休" });
            Assert.DoesNotContain("林文", b.Html);
            // After retirement, the account's IsRelease is false.
            Assert.Equal(false, Scalar("SELECT IsRelease FROM sysUser WHERE LoginID = @n", "sch1_j9a"));

            // History pages are keyed by year and month as six digits. Taking them from the
            // database clock matches the month in which the moves were recorded.
            var month = (string)Db.Scalar("SELECT DATE_FORMAT(NOW(), '%Y%m')");
            await b.Get("EduPlate/UserTeacherHistory.aspx?MID=203&ID=" + month);
            Assert.Matches(new Regex("J9B.*林文.*教务处.*退休", RegexOptions.Singleline), b.Html);
            await b.PostBack(b.RowTarget("林文", "lbnMove"));
            // From the history page, lbnMove opens the teacher's record under organisation 1. It
            // lists the entry, the transfer with its remark, and the retirement, in that order.
            Assert.Contains("OID=1&", b.Url);
            Assert.Matches(new Regex("语文教研组.*新进.*校内调动.*工作需要.*教务处.*校内调动.*退休.*到龄退休", RegexOptions.Singleline), b.Html);
            await b.Get("EduPlate/UserTeacherHistory.aspx?MID=203&ID=" + month);
            await b.PostBack(b.RowTarget("林文", "lbnView"));
            Assert.Contains("value=\"林文\"", b.Html);
            // A month with no moves lists nothing for this teacher.
            await b.Get("EduPlate/UserTeacherHistory.aspx?MID=203&ID=199901");
            Assert.DoesNotContain("林文", b.Html);
        }

        [Fact]
        public async Task ATakenOrMalformedLoginIdIsRefused()
        {
            var b = await SignIn();
            await AddTeacher(b, 1, "J9C", "高老师", "sch1_admin");
            // The login sch1_admin already exists, so the page stays on UserTeacherAdd.aspx and
            // shows the taken-account message.
            Assert.Contains("UserTeacherAdd.aspx", b.Url);
            Assert.Contains("该登录账号已经存在，请换一个。", b.Html);
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["tbTeacherNo"] = "J9C", ["tbTeacherName"] = "高老师", ["rblSex"] = "1", ["ddlInTRGroupType"] = "2",
                ["cbAddUser"] = "on", ["tbLoginID"] = "sch1_高"
            });
            // A login containing a Chinese character fails the format check, and neither attempt
            // saves 高老师.
            Assert.Contains("格式不正确！", b.Html);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduTeacher WHERE TeacherName = @n", "高老师"));
        }

        [Fact]
        public async Task TeachersWithAndWithoutAnAccountAreListedWithSubGroupsAndDeleted()
        {
            var b = await SignIn();
            await AddTeacher(b, 9002, "J9D", "吴老师", null);
            await AddTeacher(b, 9002, "J9E", "郑老师", "sch1_j9e");
            // A teacher added without an account is stored with User_ID -1.
            Assert.Equal(-1, Scalar("SELECT User_ID FROM eduTeacher WHERE TeacherName = @n", "吴老师"));

            await b.Get("EduPlate/UserTeacher.aspx?MID=201&ID=9001");
            // Organisation 9001's list does not show 吴老师, who belongs to 9002.
            Assert.DoesNotContain("吴老师", b.Html);
            // Searching for J9 with cbListChild ticked also lists teachers of organisation 9002,
            // so both new teachers appear.
            await b.PostBack("lbnSearch", new Dictionary<string, string> { ["tbKeyWord"] = "J9", ["cbListChild"] = "on" });
            Assert.Contains("吴老师", b.Html);
            Assert.Contains("郑老师", b.Html);

            // cbListChild is sent again so that the list stays expanded after the delete.
            await b.PostBack(b.RowTarget("吴老师", "lbnDelete"), new Dictionary<string, string> { ["cbListChild"] = "on" });
            // The tempered pattern stops at the first </tr>, so only 郑老师's own row is cut out.
            string row = Regex.Match(b.Html, "<tr[^>]*>(?:(?!</tr>).)*郑老师(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
            // The delete-account box's full field name, including its grid row prefix, is read
            // from that row.
            string name = Regex.Match(row, "name=\"([^\"]*cbDelUser)\"").Groups[1].Value;
            // Ticking the delete-account box removes the teacher's sysUser account as well as the
            // teacher.
            await b.PostBack(b.RowTarget("郑老师", "lbnDelete"), new Dictionary<string, string> { ["cbListChild"] = "on", [name] = "on" });
            Assert.DoesNotContain("吴老师", b.Html);
            Assert.DoesNotContain("郑老师", b.Html);
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM eduTeacher WHERE TeacherNo IN ('J9D', 'J9E')"));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM sysUser WHERE LoginID = @n", "sch1_j9e"));
        }

        [Fact]
        public async Task AListOfThreeTeachersIsImportedWithTheBadLineShown()
        {
            Db.Load("userteacher.sql");
            // The page takes a file, which Browser does not post: sign in and upload with a client of its own.
            var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64) Chrome/120.0 Safari/537.36");
            // The login form's hidden fields, such as the view state, are posted back with the
            // credentials and the button's value.
            string html = await client.GetStringAsync(Browser.Root + "Login.aspx");
            var login = Browser.HiddenFields(html);
            login["tbLoginID"] = "sch1_admin"; login["tbPassWord"] = "admin123"; login["btnLogin"] = "登录";
            await client.PostAsync(Browser.Root + "Login.aspx", new FormUrlEncodedContent(login));

            string url = Browser.Root + "EduPlate/UserTeacherInput.aspx?MID=225";
            html = await client.GetStringAsync(url);
            // Code-page encodings must be registered before GB2312 can be obtained.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The file has a header and three lines: J9F goes into the existing 语文教研组, J9G goes
            // into 导入测试组, which does not exist yet, and J9H has a space in its login.
            byte[] csv = Encoding.GetEncoding("gb2312").GetBytes(
                "编号,姓名,性别,登录账号,教研组\r\nJ9F,赵一,男,j9f,语文教研组\r\nJ9G,钱二,女,j9g,导入测试组\r\nJ9H,孙三,男,j 9h,导入测试组\r\n");
            var form = new MultipartFormDataContent();
            // The page's hidden fields go into the multipart form together with the file and the
            // btInput button.
            foreach (var kv in Browser.HiddenFields(html)) form.Add(new StringContent(kv.Value), kv.Key);
            form.Add(new ByteArrayContent(csv), "fileInput", "teachers.csv");
            form.Add(new StringContent("读取"), "btInput");
            html = await (await client.PostAsync(url, form)).Content.ReadAsStringAsync();
            // The preview prefixes each login with sch1_ and marks the group it will create with
            // （新建）.
            Assert.Matches(new Regex("J9F.*赵一.*sch1_j9f.*导入测试组（新建）.*J9G.*钱二.*女.*sch1_j9g", RegexOptions.Singleline), html);
            // The refused line is shown exactly as it was read, after the 有误 heading.
            Assert.Matches(new Regex("有误.*J9H,孙三,男,j 9h,导入测试组", RegexOptions.Singleline), html);
            Assert.Contains("lbnSubmit", html);

            // Submitting works like a link-button postback: the preview's hidden fields are sent
            // with __EVENTTARGET set to lbnSubmit.
            var submit = Browser.HiddenFields(html);
            submit["__EVENTTARGET"] = "lbnSubmit";
            await client.PostAsync(url, new FormUrlEncodedContent(submit));
            Assert.Equal("语文教研组/sch1_j9f", Scalar("SELECT CONCAT(o.OrganizationName, '/', u.LoginID) FROM eduTeacher t JOIN sysOrganization o "
                + "ON o.Organization_ID = t.Organization_ID JOIN sysUser u ON u.User_ID = t.User_ID WHERE t.TeacherNo = @n", "J9F"));
            // The new group is created with OrgType_ID 10, and 女 is stored as Sex 2.
            Assert.Equal("导入测试组/10/2", Scalar("SELECT CONCAT(o.OrganizationName, '/', o.OrgType_ID, '/', t.Sex) FROM eduTeacher t JOIN sysOrganization o "
                + "ON o.Organization_ID = t.Organization_ID WHERE t.TeacherNo = @n", "J9G"));
            // The line with the malformed login is not imported.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduTeacher WHERE TeacherNo = @n", "J9H"));

            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            // The group id comes back as an object and is concatenated straight into the list URL.
            var group = Scalar("SELECT Organization_ID FROM eduTeacher WHERE TeacherNo = @n", "J9G");
            await b.Get("EduPlate/UserTeacher.aspx?MID=201&ID=" + group);
            Assert.Matches(new Regex("J9G.*钱二.*sch1_j9g.*导入测试组", RegexOptions.Singleline), b.Html);
        }

        [Fact]
        public async Task TwoAdministratorsImportingAtOnceEachSubmitTheirOwnList()
        {
            Db.Load("userteacher.sql");
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            const string Input = "EduPlate/UserTeacherInput.aspx?MID=225";
            var school = new Browser();
            await school.SignIn("sch1_admin", "admin123");
            var centre = new Browser();
            await centre.SignIn("center_admin", "admin123");
            // Each administrator reads a one-line file in their own session before either of them
            // submits.
            foreach (var (b, line) in new[] { (school, "K2A,冯甲,男,k2a,语文教研组"), (centre, "K2C,冯丙,女,k2c,中心导入组") })
            {
                await b.Get(Input);
                await b.PostBackFile(null, new Dictionary<string, string> { ["btInput"] = "读取" }, "fileInput", "teachers.csv",
                    Encoding.GetEncoding("gb2312").GetBytes("编号,姓名,性别,登录账号,教研组\r\n" + line + "\r\n"));
            }
            // The school's submit writes only its own line. The centre's list, read but not yet
            // submitted, leaves no K2C row.
            await school.PostBack("lbnSubmit");
            Assert.Equal("sch1_k2a", Scalar("SELECT u.LoginID FROM eduTeacher t JOIN sysUser u ON u.User_ID = t.User_ID WHERE t.TeacherNo = @n", "K2A"));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduTeacher WHERE TeacherNo = @n", "K2C"));
        }
    }
}
