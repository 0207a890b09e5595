using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using cysaLin.Exceptions;
using cysaLin.Forms;
using cysaLin.Objects;
using Xunit;

namespace cysaLin.Tests
{
    public class BaseTests : AddInTest
    {
        [Fact]
        public void EncryptWritesThreeDigitsOfTheCodePlus523AndThreeOthersPerCharacterAndDecryptReadsThemBack()
        {
            string encrypted = Common.Encrypt("Az~");
            // 'A' (65) plus 523 gives 588 and 'z' (122) gives 645; each character takes six
            // digits, so three characters give 18 and the second code starts at offset 6.
            Assert.Equal(18, encrypted.Length);
            Assert.Equal("588", encrypted.Substring(0, 3));
            Assert.Equal("645", encrypted.Substring(6, 3));
            // The round trip covers a space, '=' and '&', which a query string would otherwise
            // split.
            Assert.Equal("Az~ key=1&x", Common.Decrypt(Common.Encrypt("Az~ key=1&x")));
        }

        [Fact]
        public void ConfigReadsTheEncryptedConfigFileBesideTheAddIn()
        {
            Assert.Equal(LogLevel.Detailed, Config.ApplicationLogLevel);
            Assert.True(Config.ShowError);
            Assert.Equal(100, Config.Timeout);
            Assert.Equal(60, Config.UpdaterInterval);
            Assert.StartsWith("http://localhost:", Config.ManifestURI);
        }

        [Fact]
        public void DictionarySortTypeTakesStringsOfAtMost55Characters()
        {
            // The 55-character limit holds for keys and for values, whether set by Add or by the
            // indexer.
            var dictionary = new DictionarySortType();
            dictionary.Add("k", new string('v', 55));
            Assert.Equal(55, dictionary["k"].Length);
            // A missing key reads as null rather than throwing.
            Assert.Null(dictionary["missing"]);
            Assert.Throws<ArgumentException>(() => dictionary.Add(new string('k', 56), "v"));
            Assert.Throws<ArgumentException>(() => dictionary["k"] = new string('v', 56));
            // A duplicate key throws even though the value is short.
            Assert.Throws<ArgumentException>(() => dictionary.Add("k", "again"));
            dictionary.Remove("k");
            Assert.False(dictionary.Contains("k"));
        }

        [Fact]
        public void ExcelGetValueReadsACellAndAnEmptyOneAsEmpty()
        {
            var sheet = new Microsoft.Office.Interop.Excel.Worksheet();
            sheet.get_Range("B3", Type.Missing).Value = "Ada";
            Assert.Equal("Ada", FileReadHelper.excel_getValue("B3", sheet));
            Assert.Equal("", FileReadHelper.excel_getValue("C9", sheet));

            // A sheet whose second header cell is empty is an invalid template, told in a message.
            sheet.get_Range("A1", Type.Missing).Value = "First Name";
            sheet.get_Range("C1", Type.Missing).Value = "Company";
            object valid = null;
            // ValidateExcelSheet is private and reached by name, so renaming it breaks this test
            // at run time.
            var validate = typeof(FileReadHelper).GetMethod("ValidateExcelSheet", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Dialogs.Run(() => valid = validate.Invoke(new FileReadHelper(), new object[] { sheet }),
                form => ((IButtonControl)form.Controls.OfType<Button>().First()).PerformClick());
            Assert.Equal(false, valid);
        }

        public class SlowService
        {
            public string Answer(int seconds)
            {
                Thread.Sleep(seconds * 1000);
                return "answer";
            }

            public string Fail(int code)
            {
                throw new InvalidOperationException("service failed " + code);
            }
        }

        [Fact]
        public void WebRequestManagerAnswersTheMethodAndNullWithTheErrorShownOnFailure()
        {
            var request = new WebRequestManager("Testing...");
            Assert.Equal("answer", request.PerformRequest(new SlowService(), "Answer", 0));
            // This runs outside Dialogs.Run, so the call is expected to show no message.
            Assert.Null(request.PerformRequestWithoutMsg(new SlowService(), "Fail", new object[] { 1 }));

            var shown = new List<string>();
            object result = "not called";
            Dialogs.Run(() => result = request.PerformRequest(new SlowService(), "Fail", 2), form =>
            {
                shown.Add(Dialogs.TextOf(form, "lblMessage"));
                Dialogs.Click(form, "btnOk");
            });
            Assert.Null(result);
            Assert.Contains("service failed 2", Assert.Single(shown));
        }

        [Fact]
        public void WaitWindowUtilityShowsOneWaitWindowOnItsOwnThreadUntilClosed()
        {
            WaitWindowUtility<WaitWindow>.Show();
            Func<WaitWindow> shown = () => Application.OpenForms.OfType<WaitWindow>().FirstOrDefault(f => f.Visible);
            // The window lives on its own thread, so each step is polled for up to 100 × 50 ms,
            // five seconds, rather than checked at once.
            for (int i = 0; i < 100 && shown() == null; i++) Thread.Sleep(50);
            WaitWindowUtility<WaitWindow>.SetStatusText("Working...");
            for (int i = 0; i < 100 && shown().Message != "Working..."; i++) Thread.Sleep(50);
            WaitWindowUtility<WaitWindow>.Close();
            for (int i = 0; i < 100 && shown() != null; i++) Thread.Sleep(50);
            Assert.Null(shown());

            // Closed at once after Show, it closes all the same.
            WaitWindowUtility<WaitWindow>.Show();
            WaitWindowUtility<WaitWindow>.Close();
            for (int i = 0; i < 100 && shown() != null; i++) Thread.Sleep(50);
            Assert.Null(shown());
        }

        [Fact]
        public void UIHelperShowsTheFormOnItsOwnThreadAndTheCallerGoesOn()
        {
            Form form = null;
            var shown = new ManualResetEvent(false);
            var show = new Thread(() => UIHelper.Show(() =>
            {
                form = new Form { Text = "UIHelper" };
                form.Shown += delegate { shown.Set(); };
                return form;
            }));
            show.Start();
            // Join returning within five seconds shows that Show does not wait for the form to
            // close.
            bool returned = show.Join(5000);
            // Closed once it has shown: Mono can run an invoked call while a window is being shown.
            shown.WaitOne(5000);
            // The form belongs to the other thread, so it is closed through Invoke.
            form.Invoke(new Action(form.Close));
            Assert.True(returned);
        }

        [Fact]
        public void CancelInTheWaitWindowThrowsCanceledByUser()
        {
            var request = new WebRequestManager("Testing...");
            string title = null;
            // Answer sleeps five seconds, which leaves time for the wait window to appear and be
            // cancelled.
            Dialogs.Run(() => Assert.Throws<CanceledByUserException>(() => request.PerformRequest(new SlowService(), "Answer", 5)), form =>
            {
                title = Dialogs.TextOf(form, "lblMessage");
                Dialogs.Click(form, "btnCancel");
            });
            // The wait window's message is the text given to the WebRequestManager constructor.
            Assert.Equal("Testing...", title);
        }
    }
}
