/*
 * Tests the teacher-group pages reached from OrgTeacher.aspx. Type 1 groups (listed as 教研组) take
 * several subjects and grades, and type 2 groups (备课组) take one subject and one grade. The tests
 * cover adding, editing and deleting groups, leader assignment, and parent organisations. AddGroup
 * walks from the list through the edit page and returns the new group's id. IdOf looks that id up
 * in sysOrganization by name, so each name used must be unique. Leaders returns a group's current
 * leaders as one comma-joined string, main leader first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class TeacherGroupTests
    {
        /// <summary>
        /// This is the list page that each add, edit and delete flow starts from and returns to.
        /// </summary>
        private const string List = "EduPlate/OrgTeacher.aspx?MID=103";

        /// <summary>Adds a group through the list and the group page (type "1" with the given
        /// check boxes, "2" with one subject and grade); ends on the group's page.</summary>
        private static async Task<int> AddGroup(Browser b, string name, string type, Dictionary<string, string> fields)
        {
            await b.Get(List);
            await b.PostBack("lbnAdd");
            Assert.Contains("OrgTeacherEdit.aspx", b.Url);
            // Type 2 is chosen first through the radio button's own postback, so that the single
            // subject and grade lists exist before their values are submitted.
            if (type == "2") await b.PostBack("rblType_1", new Dictionary<string, string> { ["rblType"] = "2" });
            // The type, name and rblIsVirtual are written into the caller's dictionary, so the
            // caller's map is changed in place.
            fields["rblType"] = type;
            fields["tbOrgName"] = name;
            fields["rblIsVirtual"] = "0";
            await b.PostBack("lbnSubmit", fields);
            // Only a successful save leaves the browser on the group's own page, with an ID in the
            // URL.
            Assert.Contains("&ID=", b.Url);
            return IdOf(name);
        }

        private static Task<int> AddLessonGroup(Browser b, string name) =>
            AddGroup(b, name, "2", new Dictionary<string, string> { ["ddlSubjectList"] = "1", ["ddlSGradeList"] = "21", ["ddlOrgTypeList"] = "13" });

        private static int IdOf(string name) =>
            System.Convert.ToInt32(Db.Scalar("SELECT Organization_ID FROM sysOrganization WHERE OrganizationName = @n", ("@n", name)));

        /// <summary>
        /// GROUP_CONCAT ordered by IsMain DESC puts the main leader first, giving for example
        /// "62,62" for two leaders. Rows with a LeaveDate are excluded, so a leader who has left
        /// drops out.
        /// </summary>
        private static object Leaders(int group, string what) =>
            Db.Scalar("SELECT GROUP_CONCAT(" + what + " ORDER BY IsMain DESC) FROM sysOrgLeader WHERE Organization_ID = @g AND LeaveDate IS NULL", ("@g", group));

        [Fact]
        public async Task AGroupOfEachTypeIsAddedEditedAndDeleted()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            // The check box names end in the item's position: $0 is 语文 with value 1 and $3 is 物理
            // with value 4. rblIsAllSGrade 2 means only the ticked grades, here 21 and 22.
            int all = await AddGroup(b, "T8综合组", "1", new Dictionary<string, string>
            {
                ["cblSubjectList$0"] = "1", ["cblSubjectList$3"] = "4", ["rblIsAllSGrade"] = "2",
                ["cblSGradeList$6"] = "21", ["cblSGradeList$7"] = "22", ["ddlOrgTypeList"] = "10"
            });
            // After saving, the group page shows 物理 and 初二 ticked.
            Assert.Contains("checked=\"checked\" value=\"4\" /><label for=\"cblSubjectList_3\">物理", b.Html);
            Assert.Contains("checked=\"checked\" value=\"22\" /><label for=\"cblSGradeList_7\">初二", b.Html);
            int lesson = await AddLessonGroup(b, "T8初一语文组");
            Assert.Contains("<option selected=\"selected\" value=\"21\">初一</option>", b.Html);

            await b.Get(List);
            // The list names the type and joins the group's subjects and grades with 、.
            Assert.Contains("T8综合组</span></td><td>教研组</td><td>语文、物理</td><td>初一、初二</td>", b.Html);
            Assert.Contains("T8初一语文组</span></td><td>备课组</td><td>语文</td><td>初一</td>", b.Html);

            await b.PostBack(b.RowTarget("T8综合组", "lbnEdit"));
            // This edit sends only 语文 and rblIsAllSGrade 1, so 物理 and the chosen grades are
            // dropped.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["tbOrgName"] = "T8文理组", ["cblSubjectList$0"] = "1", ["rblIsAllSGrade"] = "1", ["ddlOrgTypeList"] = "10"
            });
            // "All grades" is stored as SGradeIDs "0" and is listed as 全部年级.
            Assert.Equal("0", Db.Scalar("SELECT SGradeIDs FROM eduTrGroup WHERE TrGroup_ID = @g", ("@g", all)));
            await b.Get(List);
            Assert.Contains("T8文理组</span></td><td>教研组</td><td>语文</td><td>全部年级</td>", b.Html);

            await b.PostBack(b.RowTarget("T8文理组", "lbnDelete"));
            await b.PostBack(b.RowTarget("T8初一语文组", "lbnDelete"));
            Assert.DoesNotContain("T8文理组", b.Html);
            Assert.DoesNotContain("T8初一语文组", b.Html);
            // Both groups are gone from eduTrGroup, not only from the page.
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM eduTrGroup WHERE TrGroup_ID IN (@a, @b)", ("@a", all), ("@b", lesson)));
        }

        [Fact]
        public async Task AGroupWithoutASubjectIsNotSaved()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await b.Get(List);
            await b.PostBack("lbnAdd");
            // No cblSubjectList field is sent, so the group has no subject.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["rblType"] = "1", ["tbOrgName"] = "T8无科目组", ["rblIsAllSGrade"] = "1", ["ddlOrgTypeList"] = "10", ["rblIsVirtual"] = "0"
            });
            // The page stays on the add form, whose title carries -- 添加, and nothing is written to
            // sysOrganization.
            Assert.Contains("-- 添加", b.Html);
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM sysOrganization WHERE OrganizationName = 'T8无科目组'"));
        }

        [Fact]
        public async Task LeadersAreAssignedRemovedAndTakeTheRoleOfTheGroupType()
        {
            Db.Load("teachergroup.sql");
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            int group = await AddGroup(b, "T8英语组", "1", new Dictionary<string, string>
            {
                ["cblSubjectList$2"] = "3", ["rblIsAllSGrade"] = "1", ["ddlOrgTypeList"] = "10"
            });
            // 暂无 is shown while the group has no leader.
            Assert.Contains("<span id=\"lbLeaderName\">暂无</span>", b.Html);
            await b.PostBack("lbnSetLeader");
            // Choosing department 1 posts back to fill the user list, and user 810 is then added
            // as the main leader.
            await b.PostBack("ddlDeptList", new Dictionary<string, string> { ["ddlDeptList"] = "1" });
            await b.PostBack("lbnAdd", new Dictionary<string, string> { ["ddlDeptList"] = "1", ["ddlUserList"] = "810" });
            Assert.Contains("<span id=\"lbLeaderName\">钱教研</span>", b.Html);
            // A current leader is not offered again.
            await b.PostBack("lbnSetLeader2");
            await b.PostBack("ddlDeptList", new Dictionary<string, string> { ["ddlDeptList"] = "1" });
            Assert.DoesNotContain("<option value=\"810\">", b.Html);
            await b.PostBack("lbnAdd", new Dictionary<string, string> { ["ddlDeptList"] = "1", ["ddlUserList"] = "811" });
            Assert.Contains("<span id=\"lbLeaderName2\">吴教研</span>", b.Html);
            // Both leaders of a type 1 group carry role 62.
            Assert.Equal("62,62", Leaders(group, "Role_ID"));

            // The group becomes a lesson-preparation group: its leaders move to role 63.
            await b.PostBack("rblType_1", new Dictionary<string, string> { ["rblType"] = "2" });
            // The type was switched first by its own postback so that ddlSubjectList and
            // ddlSGradeList exist. Grade 31 later shows as 高一.
            await b.PostBack("lbnSubmit", new Dictionary<string, string>
            {
                ["rblType"] = "2", ["ddlSubjectList"] = "3", ["ddlSGradeList"] = "31", ["tbOrgName"] = "T8高一英语组", ["ddlOrgTypeList"] = "13"
            });
            Assert.Equal("63,63", Leaders(group, "Role_ID"));
            // Leader titles are rebuilt from the new group name followed by 备课组长.
            Assert.Equal("T8高一英语组备课组长,T8高一英语组备课组长", Leaders(group, "TitleName"));
            Assert.Contains("<span id=\"lbLeaderName\">钱教研</span>", b.Html);

            // lbnLeave2 ends the second leader, who then drops out of Leaders while the main
            // leader stays.
            await b.PostBack("lbnLeave2");
            Assert.Contains("<span id=\"lbLeaderName2\">暂无</span>", b.Html);
            Assert.Equal("钱教研", Leaders(group, "UserName"));
            await b.Get(List);
            // The list row shows the group's grade and then its main leader.
            Assert.Contains("<td>高一</td><td>钱教研</td>", b.Html);
            await b.PostBack(b.RowTarget("T8高一英语组", "lbnDelete"));
            // Deleting the group also removes its sysOrgLeader rows, including the one that was
            // ended.
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM sysOrgLeader WHERE Organization_ID = @g", ("@g", group)));
        }

        [Fact]
        public async Task GroupsHangUnderTheirParentMoveAndDetach()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await AddLessonGroup(b, "T8甲组");
            await b.Get(List);
            // Posting lbnSetPOrg from the list with ddlOrgNormalList 1 gives T8甲组 organisation 1
            // as its parent.
            await b.PostBack("lbnSetPOrg", new Dictionary<string, string> { ["ddlOrgNormalList"] = "1" });
            int first = IdOf("T8甲组");
            Assert.Equal(1, System.Convert.ToInt32(Db.Scalar("SELECT POrganization_ID FROM sysOrganization WHERE Organization_ID = @g", ("@g", first))));
            // T8乙组 is added after that choice and still gets parent 1 without another lbnSetPOrg,
            // so the chosen parent carries over to new groups.
            int second = await AddLessonGroup(b, "T8乙组");
            Assert.Equal(1, System.Convert.ToInt32(Db.Scalar("SELECT POrganization_ID FROM sysOrganization WHERE Organization_ID = @g", ("@g", second))));

            await b.Get(List);
            // The list keeps 教务处 (id 1) selected as the parent.
            Assert.Contains("<option selected=\"selected\" value=\"1\">教务处</option>", b.Html);
            Assert.True(b.Html.IndexOf("T8甲组") < b.Html.IndexOf("T8乙组"));
            // Moving T8乙组 up puts it before T8甲组, which was listed first until now.
            await b.PostBack(b.RowTarget("T8乙组", "lbnMoveUp"));
            Assert.True(b.Html.IndexOf("T8乙组") < b.Html.IndexOf("T8甲组"));

            // Detaching sets the parent to 0, but the group stays on the list.
            await b.PostBack(b.RowTarget("T8乙组", "lbnDetach"));
            Assert.Equal(0, System.Convert.ToInt32(Db.Scalar("SELECT POrganization_ID FROM sysOrganization WHERE Organization_ID = @g", ("@g", second))));
            Assert.Contains("T8乙组", b.Html);

            // Choosing parent 0 and posting again leaves neither group with a parent.
            await b.PostBack("lbnSetPOrg", new Dictionary<string, string> { ["ddlOrgNormalList"] = "0" });
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM sysOrganization WHERE Organization_ID IN (@a, @b) AND POrganization_ID <> 0", ("@a", first), ("@b", second)));
        }
    }
}
