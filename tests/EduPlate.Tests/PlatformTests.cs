/*
 * Drives the site end to end through a Browser to check four things: signing in, refusing a wrong
 * or empty password, refusing a module the user has no grant for, and signing out. It also reads
 * the charset the server declares. Each test makes its own Browser. Only
 * AModuleWithoutAGrantIsRefused loads a fixture with Db.Load before signing in.
 */
using System.Threading.Tasks;
using Xunit;

namespace EduPlate.Tests
{
    public class PlatformTests
    {
        [Fact]
        public async Task AdministratorSignsInAndSeesTheUnitsModules()
        {
            var b = new Browser();
            var html = await b.SignIn("sch1_admin", "admin123");
            // A good sign-in lands on Default.aspx, and the menu carries the administrator's
            // modules as MID links. MID=16640 must be absent; StudentNoTests finds that link on
            // the menus of student and parent accounts.
            Assert.EndsWith("/Default.aspx", b.Url);
            Assert.Contains("第一中学", html);
            Assert.Contains("EduPlate/OrgNormal.aspx?MID=102", html);
            Assert.Contains("EduPlate/SubjectList.aspx?MID=211", html);
            Assert.DoesNotContain("MID=16640", html);
        }

        [Theory]
        [InlineData("admin12", "登录账号或密码不正确")]
        [InlineData("", "请输入登录账号和密码")]
        public async Task AWrongOrEmptyPasswordIsRefused(string password, string message)
        {
            var b = new Browser();
            var html = await b.SignIn("sch1_admin", password);
            Assert.EndsWith("/Login.aspx", b.Url);
            Assert.Contains(message, html);
            // Checks that the refusal left no session behind: asking for Default.aspx afterwards
            // ends on Login.aspx again.
            await b.Get("Default.aspx");
            Assert.EndsWith("/Login.aspx", b.Url);
        }

        [Fact]
        public async Task AModuleWithoutAGrantIsRefused()
        {
            // The test expects the teacher in teacher.sql to have no grant for MID 102. The menu
            // then has no link to it, and asking for the page URL directly shows the refusal
            // message.
            Db.Load("teacher.sql");
            var b = new Browser();
            var html = await b.SignIn("sch1_t1", "admin123");
            Assert.DoesNotContain("OrgNormal.aspx", html);
            Assert.Contains("没有权限访问此模块", await b.Get("EduPlate/OrgNormal.aspx?MID=102&ID=0"));
        }

        [Fact]
        public async Task PagesNameTheirCharset()
        {
            // Uses a plain HttpClient rather than Browser, because only a response header of the
            // sign-in page is checked and no session is needed.
            var res = await new System.Net.Http.HttpClient().GetAsync(Browser.Root + "Login.aspx");
            Assert.Equal("utf-8", res.Content.Headers.ContentType.CharSet);
        }

        [Fact]
        public async Task SigningOutEndsTheSession()
        {
            var b = new Browser();
            await b.SignIn("sch1_admin", "admin123");
            await b.Get("Login.aspx?Action=Logout");
            await b.Get("Default.aspx");
            Assert.EndsWith("/Login.aspx", b.Url);
        }
    }
}
