/*
 * Tests the school roster pages for a grade's classes. They cover adding students with input
 * checks, CSV export, editing and linking a student to its account and parents, moving students
 * between classes and out of school, opening pages with no referrer, deleting with accounts, and
 * the centre's roster across schools. Each test loads student.sql and signs in, as the unit
 * administrator unless another login is given. Most steps go through the roster of class 1202
 * (Class1). The helpers fill the add form, find a row's controls by text in that row, and read
 * single values back from the database to check what a page wrote.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class StudentTests
    {
        private const string Class1 = "EduPlate/StudentSchool.aspx?MID=206&ID=1202";

        /// <summary>
        /// The add and edit form fields. The unified number is T plus the student number, so F1201
        /// gets TF1201, and sex is 2. ddlInClassType 4 reappears later as InClassType_ID 4 in the
        /// class record.
        /// </summary>
        private static Dictionary<string, string> Fields(string no, string name, string birthday) => new Dictionary<string, string>
        {
            ["tbStudentNo"] = no, ["tbStudentName"] = name, ["tbTYBH"] = "T" + no, ["rblSex"] = "2",
            ["tbBirthday"] = birthday, ["rblIsJieDu"] = "0", ["ddlInClassType"] = "4"
        };

        /// <summary>Adds a student to class 1 through the roster's add page; ends where the page goes.</summary>
        private static async Task AddStudent(Browser b, string no, string name, string birthday = "2012-03-04")
        {
            // Starts from the class roster each time, so the add page is reached from it and,
            // after a good submit, returns to it.
            await b.Get(Class1);
            await b.PostBack("lbnAdd");
            Assert.Contains("StudentAdd.aspx", b.Url);
            await b.PostBack("lbnSubmit", Fields(no, name, birthday));
        }

        private static object Scalar(string sql, string name) => Db.Scalar(sql, ("@n", name));

        /// <summary>The name of the control in the roster row (or the move page's list item) for that student.</summary>
        private static string Tick(string html, string rowText, string id)
        {
            // Takes the first tr holding rowText without crossing a </tr>, then the first name
            // attribute in it that contains id. An empty string comes back if either match fails,
            // because an unmatched Match and group both have an empty Value.
            string row = Regex.Match(html, "<tr[^>]*>(?:(?!</tr>).)*" + rowText + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
            return Regex.Match(row, "name=\"([^\"]*" + id + "[^\"]*)\"").Groups[1].Value;
        }

        private static async Task<Browser> SignIn(string loginID = "sch1_admin")
        {
            Db.Load("student.sql");
            var b = new Browser();
            await b.SignIn(loginID, "admin123");
            return b;
        }

        [Fact]
        public async Task StudentsAreAddedToAClassWithTheMistakesRefusedAndExported()
        {
            var b = await SignIn();
            await AddStudent(b, "A1201", "赵一");
            Assert.Contains("StudentSchool.aspx?MID=206&ID=1202", b.Url);
            await AddStudent(b, "A1202", "赵二");

            // The repeated number is refused and the form stays open. The following posts reuse it
            // to try an empty name and a bad date before a good submit.
            await AddStudent(b, "A1201", "赵三");
            Assert.Contains("与已有学号重复！", b.Html);
            await b.PostBack("lbnSubmit", Fields("A1203", "", "2012-03-04"));
            Assert.Contains("姓名不能为空！", b.Html);
            await b.PostBack("lbnSubmit", Fields("A1203", "赵三", "2012-13-40"));
            Assert.Contains("日期格式不正确！", b.Html);
            // The count confirms that neither refused post wrote a student.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduStudent WHERE StudentName = @n", "赵三"));
            await b.PostBack("lbnSubmit", Fields("A1203", "赵三", "2012-03-05"));
            Assert.Matches(new Regex("A1201.*赵一.*女.*A1202.*赵二.*A1203.*赵三", RegexOptions.Singleline), b.Html);
            Assert.Equal("4/2012-03-05", Scalar("SELECT CONCAT(c.InClassType_ID, '/', s.Birthday) FROM eduStudent s " +
                "JOIN eduStudentClass c ON c.Student_ID = s.Student_ID WHERE s.StudentName = @n", "赵三"));

            await b.PostBack("lbnSearch", new Dictionary<string, string> { ["tbKeyWord"] = "A120" });
            // lbnOut returns the CSV itself rather than a page. The keyword is posted with the
            // search and sent again with the export.
            string csv = await b.PostBack("lbnOut", new Dictionary<string, string> { ["tbKeyWord"] = "A120" });
            Assert.Contains("\"StudentNo\",\"ChildLoginID\",\"StudentName\",\"ParentLoginID\",\"ParentName\",\"ClassName\"", csv);
            // A student with no accounts exports empty login and parent fields.
            Assert.Contains("\"A1202\",\"\",\"赵二\",\"\",\"\",\"学生届1班\"", csv);

            // A locked grade takes no students; a grade's id is no class: the page sends the browser back.
            Db.Scalar("UPDATE eduGrade SET IsLocked = 1 WHERE Grade_ID = 1201");
            // The lock is set just around this one request and cleared before the assertion.
            await b.Get("EduPlate/StudentAdd.aspx?MID=206&OID=1202&Grade_ID=1201");
            Db.Scalar("UPDATE eduGrade SET IsLocked = 0 WHERE Grade_ID = 1201");
            Assert.Contains("<a id=\"lbnSubmit\" class=\"aspNetDisabled\">", b.Html);
            await b.Get("EduPlate/StudentSchool.aspx?MID=206&ID=1201");
            Assert.StartsWith("<script>history.back();</script>", b.Html);
        }

        [Fact]
        public async Task AStudentIsEditedAndLinkedToItsAccountAndItsParents()
        {
            var b = await SignIn();
            await AddStudent(b, "B1201", "钱一");
            await AddStudent(b, "B1202", "钱二");
            await b.PostBack(b.RowTarget("钱一", "lbnEdit"));
            Assert.Contains("StudentEdit.aspx", b.Url);
            // Changing the number to one another student of the grade holds is refused. The edit
            // post leaves out ddlInClassType, which only the add posts send.
            var f = Fields("B1202", "钱一", "2012-03-04");
            f.Remove("ddlInClassType");
            await b.PostBack("lbnSubmit", f);
            Assert.Contains("该学号在本年级已被其他同学使用了!", b.Html);

            f["tbStudentNo"] = "B1203";
            f["ddlUserList"] = "1210";
            // Choosing the student account 1210 reposts the form and fills the parent list, and
            // parent 1211 is then picked from it.
            await b.PostBack("ddlUserList", f);
            Assert.Contains("<option value=\"1211\">家长甲(帐号:sch1_p12a)</option>", b.Html);
            f["ddlParent"] = "1211";
            await b.PostBack("lbnSubmit", f);
            Assert.Contains("学生账号甲(帐号:sch1_s12a)", b.Html);
            Assert.Contains("家长甲(帐号:sch1_p12a)", b.Html);
            f.Remove("ddlUserList");
            f.Remove("ddlParent");
            f["tbStudentName"] = "钱一一";
            // With cbEditUser ticked, the new name and the number change are copied to the linked
            // account sch1_s12a.
            f["cbEditUser"] = "on";
            await b.PostBack("lbnSubmit", f);
            Assert.Equal("钱一一/B1203", Scalar("SELECT CONCAT(UserName, '/', UserNo) FROM sysUser WHERE LoginID = @n", "sch1_s12a"));
            await b.PostBack("lbnBack");
            Assert.Matches(new Regex("B1203.*钱一一.*sch1_s12a.*家长甲.*sch1_p12a", RegexOptions.Singleline), b.Html);

            await b.PostBack(b.RowTarget("钱一一", "lbnEdit"));
            // lbnDeleteRelate removes the parent link. lbnReSet then unlinks the student account,
            // leaving User_ID null, while the page shows 1210 selected in its list.
            await b.PostBack("lbnDeleteRelate");
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM eduParentChild WHERE Child_ID = 1210"));
            await b.PostBack("lbnReSet");
            Assert.Contains("<option selected=\"selected\" value=\"1210\">", b.Html);
            Assert.Equal(System.DBNull.Value, Scalar("SELECT User_ID FROM eduStudent WHERE StudentName = @n", "钱一一"));
        }

        [Fact]
        public async Task StudentsMoveToAnotherClassAndOutOfSchoolWithTheirClassHistory()
        {
            var b = await SignIn();
            await AddStudent(b, "C1201", "孙一");
            await AddStudent(b, "C1202", "孙二");
            int one = System.Convert.ToInt32(Scalar("SELECT Student_ID FROM eduStudent WHERE StudentName = @n", "孙一"));
            int two = System.Convert.ToInt32(Scalar("SELECT Student_ID FROM eduStudent WHERE StudentName = @n", "孙二"));
            // Finds a student's checkbox name on the move page by its value, since the list names
            // items by position.
            string Item(int id) => Regex.Match(b.Html, "name=\"(cblStudentList\\$\\d+)\" value=\"" + id + "\"").Groups[1].Value;

            await b.PostBack("lbnMove");
            // The target list offers the other class 1203 but not the students' own class 1202.
            Assert.Contains("<option value=\"1203\">2班</option>", b.Html);
            Assert.DoesNotContain("<option value=\"1202\">", b.Html);
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["ddlTypeList"] = "1", ["ddlGrade"] = "1201", ["ddlClassList"] = "1203", [Item(one)] = one.ToString(), ["tbRemark"] = "分层教学"
            });
            Assert.Contains("StudentSchool.aspx?MID=206&ID=1202", b.Url);
            Assert.DoesNotContain("孙一", b.Html);
            await b.Get("EduPlate/StudentSchool.aspx?MID=206&ID=1203");
            // The moved student's log shows the leave from class 1 with its type and remark, then
            // an entry into class 2 under the same number.
            await b.PostBack(b.RowTarget("孙一", "lbnMove"));
            Assert.Contains("StudentMoveLog.aspx", b.Url);
            Assert.Matches(new Regex("学生届1班</td><td>C1201</td><td>新生入学</td><td>[^<]+</td><td>调班</td><td>[^<]+</td><td>分层教学</td>" +
                ".*学生届2班</td><td>C1201</td><td>编班</td>", RegexOptions.Singleline), b.Html);

            await b.Get(Class1);
            await b.PostBack("lbnMove");
            // Type 3 hides the class list. The student then ends on a class numbered 999 with
            // IsOut 3, and its log records the leave with its remark.
            await b.PostBack("ddlTypeList", new Dictionary<string, string> { ["ddlTypeList"] = "3" });
            Assert.DoesNotContain("ddlClassList", b.Html);
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["ddlTypeList"] = "3", [Item(two)] = two.ToString(), ["tbRemark"] = "出国" });
            Assert.DoesNotContain("孙二", b.Html);
            Assert.Equal("3/999", Scalar("SELECT CONCAT(s.IsOut, '/', c.ClassNo) FROM eduStudent s JOIN eduClass c ON c.Class_ID = s.Class_ID " +
                "WHERE s.StudentName = @n", "孙二"));
            await b.Get("EduPlate/StudentMoveLog.aspx?MID=206&OID=1202&ID=" + two);
            Assert.Matches(new Regex("学生届1班</td><td>C1202</td><td>新生入学</td><td>[^<]+</td><td>退学</td><td>[^<]+</td><td>出国</td>"), b.Html);
        }

        [Fact]
        public async Task TheAddAndEditPagesOpenFromABookmarkWithNoReferrer()
        {
            var b = await SignIn();
            await AddStudent(b, "F1201", "冯一");
            int one = System.Convert.ToInt32(Scalar("SELECT Student_ID FROM eduStudent WHERE StudentNo = @n", "F1201"));
            b.Url = ""; // a typed-in address: no referrer
            await b.Get("EduPlate/StudentAdd.aspx?MID=206&OID=1202&Grade_ID=1201");
            Assert.Contains("<a id=\"lbnSubmit\" href=", b.Html);
            // lbnBack must still reach the class roster after both pages were opened with no
            // referrer.
            await b.PostBack("lbnBack");
            Assert.Contains("StudentSchool.aspx?MID=206&ID=1202", b.Url);
            b.Url = ""; // a typed-in address: no referrer
            await b.Get("EduPlate/StudentEdit.aspx?MID=206&OID=1202&ID=" + one);
            Assert.Contains("value=\"F1201\"", b.Html);
            await b.PostBack("lbnBack");
            Assert.Contains("StudentSchool.aspx?MID=206&ID=1202", b.Url);
        }

        [Fact]
        public async Task ATransferWithNoOtherClassInTheGradeMovesNoOneAndALockedGradeStaysLocked()
        {
            var b = await SignIn();
            // Class 1221 is taken as the only class of grade 1220. The transfer then leaves the
            // page on StudentMove, and the student's open class row stays on 1221.
            await b.Get("EduPlate/StudentAdd.aspx?MID=206&OID=1221&Grade_ID=1220");
            await b.PostBack("lbnSubmit", Fields("G1201", "郭一", "2012-03-04"));
            int one = System.Convert.ToInt32(Scalar("SELECT Student_ID FROM eduStudent WHERE StudentName = @n", "郭一"));
            await b.Get("EduPlate/StudentMove.aspx?MID=206&OID=1221");
            string item = Regex.Match(b.Html, "name=\"(cblStudentList\\$\\d+)\" value=\"" + one + "\"").Groups[1].Value;
            await b.PostBack("lbnSubmit", new Dictionary<string, string> { ["ddlTypeList"] = "1", ["ddlGrade"] = "1220", [item] = one.ToString() });
            Assert.Contains("StudentMove.aspx", b.Url);
            Assert.Equal(1221L, System.Convert.ToInt64(Scalar("SELECT c.Class_ID FROM eduStudentClass c JOIN eduStudent s ON s.Student_ID = c.Student_ID " +
                "WHERE c.EndDate IS NULL AND s.StudentName = @n", "郭一")));

            // The grade is locked for this load and the type change only. The submit link is still
            // disabled after the type postback.
            Db.Scalar("UPDATE eduGrade SET IsLocked = 1 WHERE Grade_ID = 1220");
            await b.Get("EduPlate/StudentMove.aspx?MID=206&OID=1221");
            await b.PostBack("ddlTypeList", new Dictionary<string, string> { ["ddlTypeList"] = "3" });
            Db.Scalar("UPDATE eduGrade SET IsLocked = 0 WHERE Grade_ID = 1220");
            Assert.Contains("<a id=\"lbnSubmit\" class=\"aspNetDisabled\">", b.Html);
        }

        [Fact]
        public async Task DeletingTickedStudentsWithAccountsRemovesTheirAndTheirParentsAccounts()
        {
            var b = await SignIn();
            await AddStudent(b, "D1201", "李一");
            await AddStudent(b, "D1202", "李二");
            await b.PostBack(b.RowTarget("李一", "lbnEdit"));
            var f = Fields("D1201", "李一", "2012-03-04");
            f["ddlUserList"] = "1212";
            await b.PostBack("ddlUserList", f);
            f["ddlParent"] = "1213";
            await b.PostBack("lbnSubmit", f);
            await b.PostBack("lbnBack");
            // The roster's delete link asks for confirmation through deletePerson().
            Assert.Contains("onclick=\"return deletePerson();\"", b.Html);

            // Ticks the first student's checkbox, found by Tick, along with cbDeleteUser. The
            // student account 1212, parent 1213, the link between them and the student's class
            // rows are all removed, while the other student stays.
            await b.PostBack("lbnDelete", new Dictionary<string, string> { [Tick(b.Html, "李一", "cbDel")] = "on", ["cbDeleteUser"] = "on" });
            Assert.DoesNotContain("李一", b.Html);
            Assert.Contains("李二", b.Html);
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM sysUser WHERE User_ID IN (1212, 1213)"));
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM eduParentChild WHERE Child_ID = 1212"));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM eduStudentClass WHERE StudentNo = @n", "D1201"));
        }

        [Fact]
        public async Task TheCentreListsAGradesStudentsOfTheSchoolsAndAddsEditsExportsAndDeletes()
        {
            var b = await SignIn("center_admin");
            await b.Get("Default.aspx");
            // The centre's menu links to the roster of grade 1220, whose unit list opens on unit
            // 2.
            Assert.Contains("CenterStudentSchool.aspx?MID=226&amp;ID=1220", b.Html);
            await b.Get("EduPlate/CenterStudentSchool.aspx?MID=226&ID=1220");
            Assert.Contains("<option selected=\"selected\" value=\"2\">第一中学</option>", b.Html);
            foreach (var (no, name) in new[] { ("E1201", "周一"), ("E1202", "周二") })
            {
                // Each add starts from the centre roster with unit 2, picks class 1221 on the add
                // form, and comes back with UID=2 in the address.
                await b.PostBack("lbnAdd", new Dictionary<string, string> { ["ddlUnitList"] = "2" });
                Assert.Contains("<option value=\"1221\">1班</option>", b.Html);
                var f = Fields(no, name, "2012-03-04");
                f["ddlClass"] = "1221";
                await b.PostBack("lbnSubmit", f);
                Assert.Contains("CenterStudentSchool.aspx?MID=226&ID=1220&UID=2", b.Url);
            }
            Assert.Equal(2, Scalar("SELECT Unit_ID FROM eduStudent WHERE StudentName = @n", "周二"));

            await b.PostBack("lbnSearch", new Dictionary<string, string> { ["ddlUnitList"] = "2", ["tbKeyWord"] = "E120" });
            Assert.Matches(new Regex("E1201.*周一.*1班.*E1202.*周二.*1班", RegexOptions.Singleline), b.Html);
            // Editing from the centre keeps MID 226 and the student's class as OID. lbnBack
            // returns to the centre roster for unit 2.
            await b.PostBack(b.RowTarget("周二", "lbnEdit"));
            Assert.Contains("StudentEdit.aspx?MID=226&OID=1221&", b.Url);
            await b.PostBack("lbnBack");
            Assert.Contains("CenterStudentSchool.aspx?MID=226&ID=1220&UID=2", b.Url);
            // The delete posts the unit with it. The export afterwards has only number, name and
            // class columns and leaves out the deleted student.
            await b.PostBack(b.RowTarget("周二", "lbnDelete"), new Dictionary<string, string> { ["ddlUnitList"] = "2" });
            Assert.DoesNotContain("周二", b.Html);
            string csv = await b.PostBack("lbnOut", new Dictionary<string, string> { ["ddlUnitList"] = "2", ["tbKeyWord"] = "E120" });
            Assert.Contains("\"StudentNo\",\"StudentName\",\"ClassName\"", csv);
            Assert.Contains("\"E1201\",\"周一\",\"1班\"", csv);
            Assert.DoesNotContain("周二", csv);
        }
    }
}
