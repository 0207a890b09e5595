namespace cysaLin {

    /// <summary>
    /// The part of the add-in that the Office tools generate: the host application, the ribbons
    /// and the Globals that give the rest of the code access to them.
    /// </summary>
    public sealed partial class ThisAddIn : global::Microsoft.Office.Tools.Outlook.OutlookAddInBase {

        internal global::Microsoft.Office.Interop.Outlook.Application Application;

        public ThisAddIn(global::Microsoft.Office.Tools.Outlook.Factory factory) : base(factory) {
            Globals.Factory = factory;
        }

        protected override void Initialize() {
            base.Initialize();
            this.Application = this.GetHostItem<global::Microsoft.Office.Interop.Outlook.Application>(typeof(global::Microsoft.Office.Interop.Outlook.Application), "Application");
            Globals.ThisAddIn = this;
            this.InternalStartup();
        }

        protected override global::Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects() {
            return new global::Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { new RibbonSolvoMex(), new RibbonMailComposer() };
        }
    }

    internal sealed partial class Globals {

        private Globals() {
        }

        private static ThisAddIn _ThisAddIn;
        private static global::Microsoft.Office.Tools.Outlook.Factory _factory;
        private static ThisRibbonCollection _ThisRibbonCollection;

        internal static ThisAddIn ThisAddIn {
            get { return _ThisAddIn; }
            set { _ThisAddIn = value; }
        }

        internal static global::Microsoft.Office.Tools.Outlook.Factory Factory {
            get { return _factory; }
            set { _factory = value; }
        }

        internal static ThisRibbonCollection Ribbons {
            get {
                if ((_ThisRibbonCollection == null)) {
                    _ThisRibbonCollection = new ThisRibbonCollection(_factory.GetRibbonFactory());
                }
                return _ThisRibbonCollection;
            }
        }
    }
}
