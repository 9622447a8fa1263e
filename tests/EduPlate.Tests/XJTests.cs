/*
 * Drives the student record pages end to end through a Browser that signs in, fetches pages and
 * posts back, then checks both the rendered HTML and, through Db.Scalar, the rows those posts left
 * behind. Every test begins with SignIn, which reloads xj.sql first, so no test depends on
 * another's writes. Fields rebuilds the edit form's posted values from its HTML, so a postback
 * carries the page's current values plus the chosen changes. F builds the small change
 * dictionaries. The tests cover search, viewing, administrator edits, held head-teacher edits with
 * approval, family members, rewards and punishments, and the student and parent view.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class XJTests
    {
        /// <summary>
        /// The {0} placeholder takes the Student_ID through string.Format, while Class_ID stays
        /// fixed at 1702 for every student the tests edit.
        /// </summary>
        private const string Edit = "EduPlate/XJEditStuDetail.aspx?MID=206&Student_ID={0}&Class_ID=1702";

        /// <summary>
        /// Reloading the data before signing in resets the database on each call. The default login
        /// is the administrator account that most tests use.
        /// </summary>
        private static async Task<Browser> SignIn(string loginID = "sch1_admin")
        {
            Db.Load("xj.sql");
            var b = new Browser();
            await b.SignIn(loginID, "admin123");
            return b;
        }

        /// <summary>
        /// Results are compared with their database types: text columns as string and COUNT(*) as
        /// long, hence the 1L and 0L in the asserts.
        /// </summary>
        private static object Scalar(string sql) => Db.Scalar(sql);

        /// <summary>The fields of the edit page as a browser posts them, with changes.</summary>
        private static Dictionary<string, string> Fields(string html, Dictionary<string, string> changes = null)
        {
            var f = new Dictionary<string, string>();
            // The pattern needs type, then an optional value, then name in exactly that order. A
            // text box without a value attribute leaves group 1 unmatched, and its Value is "", so
            // the box is still posted, just empty. HtmlDecode is needed because attribute values
            // arrive HTML-encoded.
            foreach (Match m in Regex.Matches(html, "<input type=\"text\"(?: value=\"([^\"]*)\")? name=\"(tb[^\"]*)\""))
                f[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
            // Singleline lets the dot cross line breaks. The (?!</select>) guard keeps each match
            // inside one select, so one list's options never spill into the next.
            foreach (Match m in Regex.Matches(html, "<select name=\"(ddl[^\"]*)\"[^>]*>((?:(?!</select>).)*)</select>", RegexOptions.Singleline))
            {
                var sel = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                var first = Regex.Match(m.Groups[2].Value, "<option[^>]* value=\"([^\"]*)\"");
                // A selected option wins over the first option, as a browser would post it. A
                // select with no option at all is left out of the posted fields.
                if (sel.Success || first.Success) f[m.Groups[1].Value] = (sel.Success ? sel : first).Groups[1].Value;
            }
            // Only checked radio buttons match, so a list with nothing checked is not posted.
            foreach (Match m in Regex.Matches(html, "type=\"radio\" name=\"(rbl[^\"]*)\" value=\"([^\"]*)\" checked=\"checked\""))
                f[m.Groups[1].Value] = m.Groups[2].Value;
            // Changes go in last, so they override scraped values. For example, F("tbStudentNo",
            // "") blanks the scraped number to provoke the empty-number alert.
            if (changes != null)
                foreach (var kv in changes) f[kv.Key] = kv.Value;
            return f;
        }

        private static Dictionary<string, string> F(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            // Even indexes are keys and odd indexes are values. An odd count throws at kv[i + 1],
            // and a repeated key keeps its last value.
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        /// <summary>
        /// Uploaded as me.png. The test then expects the stored copy with a "_" prefix to have
        /// exactly this many bytes.
        /// </summary>
        private static readonly byte[] Png = System.Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAPAAAAFoCAIAAADmdeFfAAACs0lEQVR42u3SQQ0AAAjEsJOCFKQhHRH8SJMqWJbpgjciAYYGQ4OhwdAYGgwNhgZDg6ExNBgaDA2GBkNjaDA0GBoMDYbG0GBoMDQYGgyNocHQYGgwNBgaQ4OhwdBgaDA0hgZDg6HB0BgaDA2GBkODoTE0GBoMDYYGQ2NoMDQYGgwNhsbQYGgwNBgaDI2hwdBgaDA0GBpDg6HB0GBoMDSGBkODocHQYGgMDYYGQ4OhMTQYGgwNhgZDY2gwNBgaDA2GxtBgaDA0GBoMjaHB0GBoMDQYGkODocHQYGgwNIYGQ4OhwdBgaAwNhgZDg6ExtAoYGgwNhgZDY2gwNBgaDA2GxtBgaDA0GBoMjaHB0GBoMDQYGkODocHQYGgwNIYGQ4OhwdBgaAwNhgZDg6HB0BgaDA2GBkNjaDA0GBoMDYbG0GBoMDQYGgyNocHQYGgwNBgaQ4OhwdBgaDA0hgZDg6HB0GBoDA2GBkODocHQGBoMDYYGQ2NoFTA0GBoMDYbG0GBoMDQYGgyNocHQYGgwNBgaQ4OhwdBgaDA0hgZDg6HB0GBoDA2GBkODocHQGBoMDYYGQ4OhMTQYGgwNhsbQYGgwNBgaDI2hwdBgaDA0GBpDg6HB0GBoMDSGBkODocHQYGgMDYYGQ4OhwdAYGgwNhgZDg6ExNBgaDA2GxtASYGgwNBgaDI2hwdBgaDA0GBpDg6HB0GBoMDSGBkODocHQYGgMDYYGQ4OhwdAYGgwNhgZDg6ExNBgaDA2GBkNjaDA0GBoMjaHB0GBoMDQYGkODocHQYGgwNIYGQ4OhwdBgaAwNhgZDg6HB0BgaDA2GBkODoTE0GBoMDYYGQ2NoMDQYGgwNhsbQYGgwNBgaQ4OhwdBgaDA0hgZDg6HB0GBoDA2GBkODocHQGBoMDYYGQ4OhMTQYGgwNVwvbiGFKk4pegQAAAABJRU5ErkJggg==");

        /// <summary>Width and height of a JPEG, from its first frame header.</summary>
        private static (int, int) JpegSize(byte[] jpg)
        {
            // The scan starts at 2 to skip the start-of-image marker and looks for FF followed by
            // C0 to C2, a start-of-frame marker. Past the marker come two length bytes and one
            // precision byte, then height at i+5..i+6 and width at i+7..i+8. For example, bytes 00
            // B4 00 78 give (120, 180) as (width, height). The bound i + 8 keeps every read in
            // range, and (0, 0) means no frame header was found.
            for (int i = 2; i + 8 < jpg.Length; i++)
                if (jpg[i] == 0xFF && jpg[i + 1] >= 0xC0 && jpg[i + 1] <= 0xC2)
                    return ((jpg[i + 7] << 8) | jpg[i + 8], (jpg[i + 5] << 8) | jpg[i + 6]);
            return (0, 0);
        }

        [Fact]
        public async Task StudentsAreFoundByKeywordInAGradeOrAllAndAnEmptyKeywordFindsNothing()
        {
            var b = await SignIn();
            await b.Get("Default.aspx");
            Assert.Contains("XJQuery.aspx?MID=227", b.Html);
            await b.Get("EduPlate/XJQuery.aspx?MID=227");
            Assert.Contains("<option value=\"1701\">", b.Html);
            // An all-blank keyword shows neither the grid nor the not-found message, so it is not
            // searched at all.
            await b.PostBack(null, new Dictionary<string, string> { ["ddlGrade"] = "-1", ["tbKeyword"] = " ", ["btSearch"] = "查询" });
            Assert.DoesNotContain("dgStudent", b.Html);
            Assert.DoesNotContain("查不到", b.Html);

            await b.PostBack(null, new Dictionary<string, string> { ["ddlGrade"] = "-1", ["tbKeyword"] = "X170", ["btSearch"] = "查询" });
            // With every grade selected, the regex also requires X1701 to appear before X1704.
            Assert.Matches(new Regex("X1701.*吴一.*男.*学籍届1班.*X1704.*吴四.*女", RegexOptions.Singleline), b.Html);
            await b.PostBack(null, new Dictionary<string, string> { ["ddlGrade"] = "1703", ["tbKeyword"] = "X170", ["btSearch"] = "查询" });
            Assert.Contains("对不起！查不到符合要求的学生！", b.Html);
            await b.PostBack(null, new Dictionary<string, string> { ["ddlGrade"] = "1701", ["tbKeyword"] = "吴二", ["btSearch"] = "查询" });
            Assert.DoesNotContain("吴一", b.Html);
            // RowTarget finds the postback target of lbnView in the row holding the name. The
            // resulting URL carries the search state (grade and keyword), and it is unescaped
            // because the keyword arrives percent-encoded.
            await b.PostBack(b.RowTarget("吴二", "lbnView"));
            Assert.Contains("XJView.aspx?MID=227&Student_ID=1702&Class_ID=1702&Grade_ID=1701&Keyword=吴二", System.Uri.UnescapeDataString(b.Url));
        }

        [Fact]
        public async Task TheRecordShowsTheStudentsDataEntryAndClassHistory()
        {
            var b = await SignIn();
            await b.Get("EduPlate/XJView.aspx?MID=206&Student_ID=1701&Class_ID=1702");
            Assert.Contains("<option selected=\"selected\" value=\"1701\">吴一</option>", b.Html);
            // As the administrator, the student selector shows the chosen student but is disabled.
            Assert.Contains("id=\"ddlStudent\" class=\"aspNetDisabled\"", b.Html);
            Assert.Matches(new Regex("id=\"lbClass\">学籍届1班<.*id=\"lbStudentNo\">X1701<", RegexOptions.Singleline), b.Html);
            Assert.Matches(new Regex("L1701.*第一小学.*入学语文：</td>\\s*<td>96", RegexOptions.Singleline), b.Html);
            Assert.Matches(new Regex("<td>学籍届1班</td>\\s*<td>X1701</td>\\s*<td>编班</td>.*初一上学期：</td>\\s*<td>班主任 郑老师", RegexOptions.Singleline), b.Html);
            // Back leads to the class's student list, with ID taken from Class_ID=1702.
            await b.PostBack("lbnBack");
            Assert.Contains("StudentSchool.aspx?MID=206&ID=1702", b.Url);
        }
        [Fact]
        public async Task AnAdministratorsEditIsWrittenAtOnceWithItsPhotoShrunkAndTheMistakesRefused()
        {
            var b = await SignIn();
            await b.Get(string.Format(Edit, 1702));
            Assert.Contains(">确定</a>", b.Html);
            // Without a file name and bytes, PostBackFile posts the form with File1 left empty.
            await b.PostBackFile("lbnOK", Fields(b.Html, F("tbStudentNo", "")), "File1");
            Assert.Contains("alert('学号不能为空！')", b.Html);
            await b.PostBackFile("lbnOK", Fields(b.Html, F("tbStudentNo", "X1701")), "File1");
            Assert.Contains("alert('此学号与已有学号重复！')", b.Html);
            await b.PostBackFile("lbnOK", Fields(b.Html, F("tbStudentNo", "X1702", "tbJG", "北京")), "File1", "a.txt", new byte[] { 1, 2, 3 });
            Assert.Contains("alert('照片格式不正确！')", b.Html);
            // The refused upload wrote nothing, even though tbJG carried a valid change in the
            // same post.
            Assert.Equal("", Scalar("SELECT JG FROM eduXJStudent WHERE Student_ID = 1702"));

            await b.PostBackFile("lbnOK", Fields(b.Html, F("tbStudentNo", "X1702b", "tbJG", "北京", "ddlNation", "3",
                "tbIDNum", "110101201202030021", "rblJS", "1")), "File1", "me.png", Png);
            Assert.Contains("XJEditLog.aspx?MID=206&Student_ID=1702", b.Url);
            Assert.Matches(new Regex("修改</td><td>吴二</td><td>个人基本信息</td>.*已审核", RegexOptions.Singleline), b.Html);
            // Birthday is expected to equal the eight digits after the first six of tbIDNum,
            // written year-month-day, so it is derived from the ID number.
            Assert.Equal("北京/3/X1702b/2012-02-03", Scalar("SELECT CONCAT(x.JG, '/', x.Nation_ID, '/', s.StudentNo, '/', s.Birthday) " +
                "FROM eduXJStudent x JOIN eduStudent s ON s.Student_ID = x.Student_ID WHERE x.Student_ID = 1702"));
            string photo = (string)Scalar("SELECT Photo FROM eduXJStudent WHERE Student_ID = 1702");
            Assert.EndsWith(".png", photo);
            var http = new System.Net.Http.HttpClient();
            // The name stored in Photo ends in .png, yet the file served under it must be a JPEG
            // at 120 by 180. The "_" copy is the upload kept byte for byte.
            Assert.Equal((120, 180), JpegSize(await http.GetByteArrayAsync(Browser.Root + "UpLoad/StuPhoto/" + photo)));
            Assert.Equal(Png.Length, (await http.GetByteArrayAsync(Browser.Root + "UpLoad/StuPhoto/_" + photo)).Length);

            await b.Get("EduPlate/XJView.aspx?MID=206&Student_ID=1702&Class_ID=1702");
            Assert.Matches(new Regex("id=\"lbXJNo\">.*id=\"lbNation\">回族<.*id=\"lbJG\">北京<", RegexOptions.Singleline), b.Html);
            Assert.Contains("src=\"/UpLoad/StuPhoto/" + photo + "\"", b.Html);
            // rblJS=1 shows as boarding "是". The other two flags were not changed and show "否".
            Assert.Matches(new Regex("寄宿：</td><td[^>]*><span id=\"lbIsJS\">是<.*境外：</td><td[^>]*><span id=\"lbIsJW\">否<.*残疾：</td><td[^>]*><span id=\"lbIsCJ\">否<", RegexOptions.Singleline), b.Html);

            // Boarding alone: nobody of the grade is counted as overseas or disabled.
            await b.Get("EduPlate/XJSpecialStudentStat.aspx?MID=235");
            // \([^)]*\) accepts whatever the grade heading puts in parentheses. {5} skips the five
            // count cells before the two checked zeros.
            Assert.Matches(new Regex("学籍届\\([^)]*\\)</td>(\\s*<td>\\d+</td>){5}\\s*<td>0</td>\\s*<td>0</td>\\s*</tr>"), b.Html);
        }

        [Fact]
        public async Task AHeadTeachersChangeWaitsAndIsApprovedOrSentBackAndTheLogIsThinnedOut()
        {
            var t = await SignIn("sch1_t17a");
            await t.Get("Default.aspx");
            Assert.Contains("XJView.aspx?MID=16641", t.Html);
            await t.Get("EduPlate/XJView.aspx?MID=16641");
            Assert.Contains("<option selected=\"selected\" value=\"1701\">吴一</option>", t.Html);
            // Changing ddlStudent posts back and reloads the record for student 1703.
            await t.PostBack("ddlStudent", F("ddlStudent", "1703"));
            Assert.Contains("id=\"lbStudentNo\">X1703<", t.Html);
            await t.PostBack("lbnEdit", F("ddlStudent", "1703"));
            Assert.Contains("XJEditStuDetail.aspx?MID=16641&Student_ID=1703&Class_ID=1702", t.Url);
            // For this login, the OK button reads submit-for-audit instead of confirm.
            Assert.Contains(">提交审核</a>", t.Html);
            string form = t.Html;
            await t.PostBackFile("lbnOK", Fields(form, F("tbJG", "上海")), "File1");
            Assert.Matches(new Regex("吴三</td><td>个人基本信息</td>.*未审核", RegexOptions.Singleline), t.Html);
            await t.Get("EduPlate/XJEditStuDetail.aspx?MID=16641&Student_ID=1703&Class_ID=1702");
            await t.PostBackFile("lbnOK", Fields(t.Html, F("tbJG", "广州")), "File1");
            // Two changes are now pending, and JG is still empty, so neither was written.
            Assert.Equal("", Scalar("SELECT JG FROM eduXJStudent WHERE Student_ID = 1703"));

            // Signing in directly, not through SignIn, keeps the database and the teacher's
            // pending changes.
            var a = new Browser();
            await a.SignIn("sch1_admin", "admin123");
            await a.Get("EduPlate/XJAuditList.aspx?MID=229");
            // The guarded patterns keep the match inside the one row naming the student. The href
            // is single-quoted and HTML-encoded, hence the HtmlDecode.
            var link = Regex.Match(a.Html, "<tr[^>]*>(?:(?!</tr>).)*吴三(?:(?!</tr>).)*href='([^']*XJView[^']*)'", RegexOptions.Singleline).Groups[1].Value;
            await a.Get("EduPlate/" + System.Net.WebUtility.HtmlDecode(link));
            // The changed field is highlighted, while the unchanged student number has no bgcolor.
            Assert.Matches(new Regex("<td id=\"tdJG\" bgcolor=\"#ffffcc\"><span id=\"lbJG\">上海</span>"), a.Html);
            Assert.DoesNotContain("id=\"tdStudentNo\" bgcolor", a.Html);
            await a.Get("EduPlate/XJAuditList.aspx?MID=229");
            await a.PostBack(a.RowTarget("吴三", "lbnAudit"));
            // Approving writes the first pending value. Sending the other back then empties the
            // list and leaves JG unchanged.
            Assert.Equal("上海", Scalar("SELECT JG FROM eduXJStudent WHERE Student_ID = 1703"));
            await a.PostBack(a.RowTarget("吴三", "lbnBack"));
            Assert.DoesNotContain("吴三", a.Html);
            Assert.Equal("上海", Scalar("SELECT JG FROM eduXJStudent WHERE Student_ID = 1703"));

            await a.Get("EduPlate/XJEditLog.aspx?MID=228");
            Assert.Matches(new Regex("吴三</td><td>个人基本信息</td><td>郑老师</td>.*已退回.*吴三</td><td>个人基本信息</td><td>郑老师</td>.*已审核.*学校管理员", RegexOptions.Singleline), a.Html);
            // The administrator's log lists both outcomes but offers no checkboxes.
            Assert.DoesNotContain("cbCheck", a.Html);

            await t.Get("EduPlate/XJEditLog.aspx?MID=16641");
            // The name of the checkbox is taken from the row marked sent back. Posting it as "on"
            // is how a ticked box is submitted, so lbnSomeDel deletes just that row.
            string back = Regex.Match(t.Html, "<tr[^>]*>(?:(?!</tr>).)*name=\"([^\"]*cbCheck)\"(?:(?!</tr>).)*已退回", RegexOptions.Singleline).Groups[1].Value;
            await t.PostBack("lbnSomeDel", F(back, "on"));
            Assert.DoesNotContain("已退回", t.Html);
            Assert.Contains("已审核", t.Html);
            // One detail row remains, the approved one that the log still shows.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM eduXJStuDetail WHERE Student_ID = 1703"));
        }

        [Fact]
        public async Task FamilyMembersAreAddedChangedAndDeletedWithABadPostCodeRefused()
        {
            var b = await SignIn();
            await b.Get(string.Format(Edit, 1704));
            await b.PostBack("lbnAddFM");
            Assert.Contains("XJEditFM.aspx?MID=206&Audit=0&Class_ID=1702&Student_ID=1704", b.Url);
            var fm = F("tbRelation", "父亲", "tbFMName", "吴父", "tbAge", "40", "ddlFMZZMM", "4", "tbUnitName", "第一工厂",
                "tbUnitPostCode", "1234", "tbFMTel1", "010-1234");
            await b.PostBack("lbnOK", fm);
            // A four-digit post code is refused because the code must have six digits.
            Assert.Contains("alert('请填入六位邮政编码！')", b.Html);
            fm["tbUnitPostCode"] = "100000";
            await b.PostBack("lbnOK", fm);
            Assert.Contains("XJEditLog.aspx?MID=206&Student_ID=1704", b.Url);
            int year = System.DateTime.Now.Year;
            // CSNF is derived as the current year minus the age, e.g. age 40 gives year - 40. Only
            // IsCurrent rows count.
            Assert.Equal((year - 40) + "/100000", Scalar("SELECT CONCAT(CSNF, '/', UnitPostCode) FROM eduXJFamilyMember WHERE Student_ID = 1704 AND IsCurrent"));

            await b.Get(string.Format(Edit, 1704));
            await b.PostBack(b.RowTarget("吴父", "lbnEdit"));
            Assert.Contains("value=\"吴父\"", b.Html);
            fm["tbPost"] = "工程师";
            // fm is reused, adding tbPost to the fields already posted.
            await b.PostBack("lbnOK", fm);
            // GROUP_CONCAT returns a single value, so the edit replaced the current row instead of
            // adding one.
            Assert.Equal("工程师", Scalar("SELECT GROUP_CONCAT(Post) FROM eduXJFamilyMember WHERE Student_ID = 1704 AND IsCurrent"));
            // The first XJEditFM link on the log opens a read-only copy. There the changed field
            // is tinted, the unchanged one is plain, and no OK button is shown.
            var link = Regex.Match(b.Html, "href='(XJEditFM.aspx[^']*)'").Groups[1].Value;
            await b.Get("EduPlate/" + System.Net.WebUtility.HtmlDecode(link));
            Assert.Contains("value=\"工程师\" readonly=\"ReadOnly\" name=\"tbPost\" id=\"tbPost\" style=\"background-color:LightYellow;\"", b.Html);
            Assert.Contains("value=\"吴父\" readonly=\"ReadOnly\" name=\"tbFMName\" id=\"tbFMName\" />", b.Html);
            Assert.DoesNotContain("lbnOK", b.Html);

            await b.Get(string.Format(Edit, 1704));
            await b.PostBack(b.RowTarget("吴父", "lbnDel"));
            // The log lists the newest entry first: delete, then change, then add.
            Assert.Matches(new Regex("删除</td><td>吴四</td><td>家庭成员信息</td>.*修改</td><td>吴四</td><td>家庭成员信息</td>.*添加</td><td>吴四</td><td>家庭成员信息</td>", RegexOptions.Singleline), b.Html);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduXJFamilyMember WHERE Student_ID = 1704 AND IsCurrent"));
        }

        [Fact]
        public async Task RewardsAndPunishmentsAreAddedAndDeletedWithAMissingDateRefused()
        {
            var b = await SignIn();
            await b.Get(string.Format(Edit, 1703));
            await b.PostBack("lbnAddR");
            Assert.Contains("所获奖励信息 -- 吴三", b.Html);
            await b.PostBack("lbnOK", F("tbRPDate", "", "tbRPPlace", "学校", "tbDescript", "三好学生"));
            Assert.Contains("alert('请填入时间！')", b.Html);
            // A successful OK leaves the edit page, so the page is fetched again before the
            // punishment is added.
            await b.PostBack("lbnOK", F("tbRPDate", "2025-12-01", "tbRPPlace", "学校", "tbDescript", "三好学生"));
            await b.Get(string.Format(Edit, 1703));
            await b.PostBack("lbnAddP");
            Assert.Contains("所受处分信息 -- 吴三", b.Html);
            await b.PostBack("lbnOK", F("tbRPDate", "2025-12-02", "tbRPPlace", "操场", "tbDescript", "迟到警告"));

            await b.Get("EduPlate/XJView.aspx?MID=206&Student_ID=1703&Class_ID=1702");
            // Entries render as date, place, colon and description, with rewards before
            // punishments.
            Assert.Matches(new Regex("所获奖励.*2025-12-01 学校：三好学生.*所受处分.*2025-12-02 操场：迟到警告", RegexOptions.Singleline), b.Html);
            await b.Get(string.Format(Edit, 1703));
            await b.PostBack(b.RowTarget("迟到警告", "lbnDel"));
            Assert.Contains("XJEditLog.aspx", b.Url);
            // After the punishment is deleted, the only current entry is the reward, whose RPType
            // is 1. ToString compares it as text whatever the column type.
            Assert.Equal("1", Scalar("SELECT GROUP_CONCAT(RPType) FROM eduXJRPLog WHERE Student_ID = 1703 AND IsCurrent").ToString());
        }

        [Fact]
        public async Task AStudentAndItsParentSeeTheStudentsOwnRecord()
        {
            // The student and parent logins both land on student 1701 with the selector disabled
            // and no back button.
            foreach (var login in new[] { "sch1_s17a", "sch1_p17a" })
            {
                var b = await SignIn(login);
                await b.Get("Default.aspx");
                Assert.Contains("XJView.aspx?MID=16640", b.Html);
                await b.Get("EduPlate/XJView.aspx?MID=16640");
                Assert.Contains("<select name=\"ddlStudent\"", b.Html);
                Assert.Contains("<option selected=\"selected\" value=\"1701\">吴一</option>", b.Html);
                Assert.Contains("class=\"aspNetDisabled\"", b.Html);
                Assert.Contains("id=\"lbStudentNo\">X1701<", b.Html);
                Assert.DoesNotContain("lbnBack", b.Html);
            }
        }
    }
}
