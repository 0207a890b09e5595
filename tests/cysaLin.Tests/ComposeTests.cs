using System.Linq;
using cysaLin.Objects;
using Microsoft.Office.Core;
using Xunit;

namespace cysaLin.Tests
{
    public class ComposeTests : AddInTest
    {
        [Fact]
        public void ASessionChosenInTheToolbarIsInsertedPlayedAndRemoved()
        {
            Host.SignIn("normal.user");
            var mail = Host.NewMail();
            var sessions = Host.Toolbar<CommandBarComboBox>(mail, "sessionsComboBox");
            var insert = Host.Toolbar<CommandBarButton>(mail, "Insert");
            Host.Choose(sessions, "Spring Catalogue Tour");
            insert.Execute();
            Host.Choose(sessions, "Ask the \"Expert\" Webinar");
            insert.Execute();
            Assert.Contains("Take a three-minute tour", mail.HTMLBody);
            Assert.Contains("Recording of our monthly", mail.HTMLBody);
            Assert.Contains("/mailHandler/detect.aspx?params=", mail.HTMLBody);
            var ribbon = Globals.Ribbons[mail.GetInspector].RibbonMailComposer;
            // The first item of ddlSession is not a session, so the check skips it.
            Assert.Equal(new[] { "Spring Catalogue Tour", "Ask the \"Expert\" Webinar" }, ribbon.ddlSession.Items.Skip(1).Select(i => i.Label));

            var remove = Host.Toolbar<CommandBarComboBox>(mail, "removeSessionComboBox");
            Host.Choose(remove, "Spring Catalogue Tour");
            Host.Toolbar<CommandBarButton>(mail, "Play").Execute();
            string page = Host.BrowserPages().Last();
            Assert.Contains("/mailHandler/detect.aspx?params=", page);
            // The part after the first '=' and before '&' is the encrypted params value; it names
            // the session chosen in the remove box.
            Assert.Contains("sessID=101&", Common.Decrypt(page.Split('=')[1].Split('&')[0]));

            Host.Toolbar<CommandBarButton>(mail, "Remove").Execute();
            Assert.DoesNotContain("Take a three-minute tour", mail.HTMLBody);
            Assert.Contains("Recording of our monthly", mail.HTMLBody);
            Assert.Equal(new[] { "Ask the \"Expert\" Webinar" }, ribbon.ddlSession.Items.Skip(1).Select(i => i.Label));
            // The remove box is expected to hold two entries after the removal.
            Assert.Equal(2, remove.ListCount);
            mail.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olDiscard);
        }

        [Fact]
        public void HtmlParserKeepsTheTemplatesItReadsAndReplacesOrRemovesEachWhole()
        {
            var parser = new HtmlParser("<html><body><p>Hi</p></body></html>");
            parser.AddSignatureMarker(true, false);
            int first = parser.InsertTemplate("<b>one</b>", false, false, false);
            // Reparsing the source must keep the numbering: the second template gets 2 only if the
            // first one's markers are read back.
            var reread = new HtmlParser(parser.GetSource());
            int second = reread.InsertTemplate("<b>two</b>", false, false, false);
            Assert.Equal(new[] { 1, 2 }, new[] { first, second });
            string body = reread.GetSource();
            // Templates go in order of insertion, ahead of the signature marker.
            Assert.True(body.IndexOf("one") < body.IndexOf("two") && body.IndexOf("two") < body.IndexOf("SolvoMexSignatureMarker"));

            var changed = new HtmlParser(body);
            // A replaced template keeps its number and its place.
            changed.ReplaceTemplate(first, "<b>[session_101]</b>");
            Assert.DoesNotContain("one", changed.GetSource());
            Assert.True(changed.GetSource().IndexOf("[session_101]") < changed.GetSource().IndexOf("two"));
            Assert.True(changed.RemoveTemplate(first));
            // A second removal of the same number finds nothing and gives false.
            Assert.False(changed.RemoveTemplate(first));
            Assert.DoesNotContain("session_101", changed.GetSource());
            Assert.Contains("<b>two</b><!--SolvoMexTemplate:2:end-->", changed.GetSource());
        }

        [Fact]
        public void HtmlParserKeepsOneSignaturePlaceThatRemoveEmpties()
        {
            var parser = new HtmlParser("<html><body></body></html>");
            // With no signature marker there is nothing to remove, so this gives false.
            Assert.False(parser.RemoveSignature(false));
            parser.AddSignatureMarker(true, false);
            // Adding the marker twice must still leave a single marker, which the last assertion
            // counts.
            parser.AddSignatureMarker(true, false);
            parser.InsertNewSignature("<i>banner A</i>");
            // A new signature replaces the one already in place.
            parser.InsertNewSignature("<i>banner B</i>");
            Assert.DoesNotContain("banner A", parser.GetSource());
            Assert.True(parser.RemoveSignature(false));
            Assert.DoesNotContain("banner B", parser.GetSource());
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(parser.GetSource(), "SolvoMexSignatureMarker\"").Cast<object>());
        }
    }
}
