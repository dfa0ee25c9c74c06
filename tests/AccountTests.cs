// Start and connect, register, log in, guest login and binding; and logging out.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    public class AccountTests
    {
        /// <summary>
        /// These are the settings most tests here hand to Server.Start, which copies each pair into
        /// the server's environment beside the port it chose.
        /// </summary>
        static readonly Dictionary<string, string> Settings = new Dictionary<string, string> { { "GAME_SERVER_GUIDE", "over" } };

        [Fact]
        public void Start_connects_shows_the_notice_and_the_login_form()
        {
            // The notice is given as two parts joined by '|'. The test expects the second part in
            // the notice's ContentText line.
            using var server = Server.Start(new Dictionary<string, string> { { "GAME_SERVER_NOTICE", "开服公告|欢迎来到战场" } });
            using var p = Player.Start(server);
            p.WaitFor("NoticeWindow", "ContentText: text 欢迎来到战场");
            // Tr reads the key's text from the translation table, so this check holds whatever
            // wording the table gives. The login form must already be on screen while the notice
            // is up.
            Assert.Contains(p.Show(), l => l.Contains("UserLoginWindow") && l.Contains("LoginText: text " + Tr("UserLogin_3")));
            p.Do("click NoticeWindow/CloseBtn");
            // One second of game time passes between the click and the check that the window is
            // gone.
            p.Do("wait 1");
            Assert.DoesNotContain(p.Show(), l => l.Contains("NoticeWindow"));
        }

        [Fact]
        public void Without_a_server_the_retry_loop_shows_and_ends_in_the_continue_prompt()
        {
            using var p = Player.Start(null);
            p.WaitFor("DisconnectWindow", "AutoText");
            // Fifty seconds of game time pass. By then the test expects ManuaText in place of the
            // AutoText that the window first showed.
            p.Do("wait 50");
            Assert.Contains(p.Show(), l => l.Contains("DisconnectWindow") && l.Contains("ManuaText"));
        }

        [Fact]
        public void Register_then_log_in_opens_the_home_screen_with_the_new_account()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            Register(p, "ann@example.com", "abc12345");
            Login(p, "ann@example.com", "abc12345");
            p.WaitFor("HomeWindow", "UserName: text ann@example.com");
            var screen = p.Show();
            // Ending the match with the LoginWindow path singles out that CoinText among any other
            // CoinText lines. 500 is the count the test expects a new account to hold.
            Assert.Contains(screen, l => l.EndsWith("LoginWindow/m_uiRoot/CoinText: text 500"));
            Assert.Contains(screen, l => l.EndsWith("LevelNumText: text 1"));
            Assert.DoesNotContain(screen, l => l.Contains("UserLoginWindow"));
        }

        /// <summary>
        /// Each row breaks one rule the form checks and names the key of the message expected: the
        /// agreement left unticked, no user, two passwords that differ, a user that is not an
        /// address, and a password of digits only.
        /// </summary>
        [Theory]
        [InlineData(false, "a@b.com", "abc12345", "abc12345", "MessageBox_19")]
        [InlineData(true, "", "abc12345", "abc12345", "MessageBox_20")]
        [InlineData(true, "a@b.com", "abc12345", "abc12346", "MessageBox_21")]
        [InlineData(true, "not-an-address", "abc12345", "abc12345", "MessageBox_22")]
        [InlineData(true, "a@b.com", "12345678", "12345678", "MessageBox_23")]
        public void The_register_form_refuses_what_it_checks(bool agree, string user, string password, string passwordAgain, string message)
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            p.WaitFor("UserLoginWindow");
            p.Do("click RegisterBtn");
            // For the empty-user row nothing is typed, so the user field is left as it was.
            if (user.Length > 0) p.Do("type RegisterUser " + user);
            p.Do("type RegisterPassword " + password);
            p.Do("type RegisterPassword1 " + passwordAgain);
            if (agree) p.Do("click agreementToggle");
            p.Do("click confirmBtn");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr(message));
        }

        [Fact]
        public void Registering_an_account_twice_is_refused()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            // After Register has closed its success message, the same address goes through the
            // form a second time, this time without clicking agreementToggle.
            Register(p, "bob@example.com", "abc12345");
            p.Do("click RegisterBtn");
            p.Do("type RegisterUser bob@example.com");
            p.Do("type RegisterPassword abc12345");
            p.Do("type RegisterPassword1 abc12345");
            p.Do("click confirmBtn");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_3"));
        }

        [Fact]
        public void Login_errors_show_their_messages()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            Register(p, "cid@example.com", "abc12345");
            // Three wrong logins run in turn, each closed with SureBtn before the next: an empty
            // password, an unknown user and a wrong password, each with its own message.
            Login(p, "cid@example.com", "");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_24"));
            p.Do("click SureBtn");
            Login(p, "nobody@example.com", "abc12345");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_7"));
            p.Do("click SureBtn");
            Login(p, "cid@example.com", "abc99999");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_8"));
        }

        [Fact]
        public void A_second_login_elsewhere_signs_the_first_out_and_a_saved_account_logs_in_by_itself()
        {
            using var server = Server.Start(Settings);
            // Leaving this block disposes second and then first, the reverse of the order they
            // were declared.
            using (var first = Player.Start(server))
            {
                NewPlayer(first, "dee@example.com");
                // Sharing first's PrefsDir gives the second Player what the first saved. The test
                // expects the second Player on the home screen without anything typed.
                using var second = Player.Start(server, first.PrefsDir);
                second.WaitFor("HomeWindow", "UserName: text dee@example.com");
                first.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_32"));
                first.WaitFor("UserLoginWindow");
            }
        }

        [Fact]
        public void A_guest_plays_at_once_and_binds_an_account_from_the_settings()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            p.WaitFor("UserLoginWindow");
            p.Do("click VisitorsLoginBtn");
            // The guest is shown under the name 游客. The bind prompt that follows is accepted with
            // SureBtn, which opens the binding form.
            p.WaitFor("HomeWindow", "UserName: text 游客");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_30"));
            p.Do("click SureBtn");
            p.WaitFor("BindTouristAccountWindow", "Title: text " + Tr("BindTourist_0"));
            p.Do("type BindUser eve@example.com");
            p.Do("type BindPassword abc12345");
            p.Do("type BindPassword1 abc12345");
            // The window prefix picks the binding form's confirmBtn, since the register form's
            // button of the same name is clicked bare elsewhere in these tests.
            p.Do("click BindTouristAccountWindow/confirmBtn");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_29"));
        }

        [Fact]
        public void Logging_out_goes_back_to_the_login_form()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "fay@example.com");
            // The test expects the login form only after the second click, on LogOutLoginBtn.
            p.Do("click LogOutBtn");
            p.Do("click LogOutLoginBtn");
            p.WaitFor("UserLoginWindow", "LoginText");
            Assert.DoesNotContain(p.Show(), l => l.Contains("HomeWindow"));
        }
    }
}
