using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using cysaLin.Forms;
using Microsoft.Office.Core;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin.Tests
{
    public class SelectSessionTests : AddInTest
    {
        [Fact]
        public void SessionsTickedInTheSelectWindowAreInsertedAndTickedAgainNextTime()
        {
            Host.SignIn("normal.user");
            var mail = Host.NewMail();
            var window = Open<SelectVendorSessionWindow>(mail);
            // Group categories above categories; the "Empty" placeholder (Autumn Catalogue) is left out.
            Assert.Equal(new[]
            {
                "Sales/Product Tours/Spring Catalogue Tour", "Sales/Product Tours/Spring Catalogue Tour (short)",
                "Sales/Product Tours/What's New in Release 5", "Sales/Customer Stories/Customer Story: Harbor Logistics",
                "Events/Webinars/Ask the \"Expert\" Webinar"
            }, Paths(Tree(window).Nodes, ""));
            Tick(window, "1=102", "2=104");
            Ok(window);
            // OK closes and disposes the window.
            Assert.True(window.IsDisposed);
            Assert.Contains("The highlights of Release 5", mail.HTMLBody);
            Assert.Contains("Recording of our monthly", mail.HTMLBody);
            Assert.Equal(new[] { "What's New in Release 5", "Ask the \"Expert\" Webinar" }, RibbonList(mail));

            window = Open<SelectVendorSessionWindow>(mail);
            // Reopened, the window ticks the sessions already inserted into this mail.
            Assert.Equal(new[] { "1=102", "2=104" }, Ticked(Tree(window).Nodes));
            Dialogs.Click(window, "btnCancel");
            // Cancel leaves no selection window open.
            Assert.Empty(Application.OpenForms.OfType<SelectVendorSessionWindow>());
            mail.Close(Outlook.OlInspectorClose.olDiscard);
        }

        [Fact]
        public void AResellerChoosesVendorSessionsByCategoryAndThoseWithoutOneByType()
        {
            Host.SignIn("reseller.user");
            // Loaded again, the sessions are listed once.
            cysaLin.Objects.SessionResellerManager.Instance.LoadSessionListFromWebservice();
            var mail = Host.NewMail();
            var window = Open<SelectSessionWindow>(mail);
            Assert.Equal(new[]
            {
                "Alpine Travel/Winter Travel/Alpine Winter Packages", "Alpine Travel/Winter Travel/Glacier Express Preview",
                "Alpine Travel/Videos/Alpine Travel Brochure", "Blue Harbor Foods/Seafood/Blue Harbor Seafood Tour",
                "Blue Harbor Foods/Catering/Catering Menu", "Blue Harbor Foods/Videos/Chef's Kitchen Demo"
            }, Paths(Tree(window).Nodes, ""));
            Assert.Equal("22", cysaLin.Objects.ContentCategoryManager.Instance.CategoryNameIDList["Seafood"]);
            // Reseller keys carry the vendor after "#".
            Tick(window, "2=203#510", "1=211#520");
            Ok(window);
            Assert.Contains("The full season brochure", mail.HTMLBody);
            Assert.Contains("From the boat to your kitchen", mail.HTMLBody);
            Assert.Equal(new[] { "Alpine Travel Brochure", "Blue Harbor Seafood Tour" }, RibbonList(mail));
            mail.Close(Outlook.OlInspectorClose.olDiscard);
        }

        [Fact]
        public void ASessionOfferedByTwoVendorsIsListedUnderBoth()
        {
            // The extra record is placed just before "1=211", so it is listed with that vendor's
            // seafood sessions.
            Host.WithServerData(d => d.Sessions.Insert(d.Sessions.FindIndex(s => s.Id == "1=211"),
                new ServerStandIn.SessionRecord { Id = "1=201", Company = 520, Title = "Alpine Winter Packages", Code = "BH-201", Category = 22, Order = 2 }), () =>
            {
                Host.SignIn("reseller.user");
                var mail = Host.NewMail();
                var window = Open<SelectSessionWindow>(mail);
                Assert.Equal(new[]
                {
                    "Alpine Travel/Winter Travel/Alpine Winter Packages", "Alpine Travel/Winter Travel/Glacier Express Preview",
                    "Alpine Travel/Videos/Alpine Travel Brochure", "Blue Harbor Foods/Seafood/Blue Harbor Seafood Tour",
                    "Blue Harbor Foods/Seafood/Alpine Winter Packages", "Blue Harbor Foods/Catering/Catering Menu",
                    "Blue Harbor Foods/Videos/Chef's Kitchen Demo"
                }, Paths(Tree(window).Nodes, ""));
                // The same session under two vendors has two distinct keys, and both are inserted.
                Tick(window, "1=201#510", "1=201#520");
                Ok(window);
                Assert.Equal(new[] { "Alpine Winter Packages", "Alpine Winter Packages" }, RibbonList(mail));
                mail.Close(Outlook.OlInspectorClose.olDiscard);
            });
        }

        [Fact]
        public void TheManualResellersVendorMenuInsertsASessionAndIsBuiltAnew()
        {
            Host.SignIn("manual.reseller");
            var mail = Host.NewMail();
            var vendors = Host.Toolbar<CommandBarPopup>(mail, "Vendors").Controls.Cast<CommandBarPopup>().ToList();
            Assert.Equal(new[] { "Blue Harbor Foods", "Cedar Health", "Fabrikam Partners" }, vendors.Select(v => v.Caption));
            // The own company's sessions have owner "", "-1" or "0"; their keys carry its id.
            var own = vendors[2].Controls.Cast<CommandBarButton>().ToList();
            // Own-company buttons are keyed with the company id, in this order.
            Assert.Equal(new[] { "3=303_half#300", "1=301#300", "2=302#300" }, own.Select(b => b.DescriptionText));
            own[2].Execute();
            Assert.Contains("Basic, Plus and Premium compared.", mail.HTMLBody);
            Assert.Equal(new[] { "Fabrikam Service Plans" }, RibbonList(mail));

            Host.Toolbar<CommandBarButton>(mail, "Select Session").Execute();
            // Opening Select Session rebuilds the Vendors menu, and Single checks that the old
            // copy was replaced rather than kept alongside.
            Assert.Single(mail.GetInspector.CommandBars["SolvoMex Toolbar"].Controls.Cast<CommandBarControl>(), c => c.Caption == "Vendors");
            mail.Close(Outlook.OlInspectorClose.olDiscard);
        }

        internal static T Open<T>(Outlook.MailItem mail) where T : Form
        {
            Host.Toolbar<CommandBarButton>(mail, "Select Session").Execute();
            // Exactly one window of that type must be open.
            return Application.OpenForms.OfType<T>().Single();
        }

        private static TreeView Tree(Form window)
        {
            return (TreeView)window.Controls.Find("treeSessions", true)[0];
        }

        internal static void Tick(Form window, params string[] keys)
        {
            // The search runs through every level. Single requires each key to occur once in the
            // tree.
            foreach (string key in keys) Tree(window).Nodes.Find(key, true).Single().Checked = true;
        }

        /// <summary>OK, with nothing but the wait window showing.</summary>
        internal static void Ok(Form window)
        {
            var shown = new List<string>();
            Dialogs.Run(() => Dialogs.Click(window, "btnOk"), form =>
            {
                // Any other form is recorded and closed so the test cannot hang on it.
                if (!(form is WaitWindow)) { shown.Add(form.Text); form.Close(); }
            });
            Assert.Empty(shown);
        }

        private static IEnumerable<string> Paths(TreeNodeCollection nodes, string prefix)
        {
            // A node without children yields its own path, so an empty category would show up as a
            // leaf.
            return nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Count == 0 ? new[] { prefix + n.Text } : Paths(n.Nodes, prefix + n.Text + "/"));
        }

        private static IEnumerable<string> Ticked(TreeNodeCollection nodes)
        {
            // Only nodes with a Tag, the sessions themselves, are reported, in tree order.
            return nodes.Cast<TreeNode>().SelectMany(n => (n.Checked && n.Tag != null ? new[] { n.Name } : new string[0]).Concat(Ticked(n.Nodes)));
        }

        private static IEnumerable<string> RibbonList(Outlook.MailItem mail)
        {
            // The first dropdown item is skipped; the rest follow the inserted sessions in order.
            return Globals.Ribbons[mail.GetInspector].RibbonMailComposer.ddlSession.Items.Skip(1).Select(i => i.Label);
        }
    }
}
