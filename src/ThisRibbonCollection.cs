/*
 * Exposes an Outlook add-in's ribbons as typed properties, and uses two indexers to narrow the
 * collection to the ribbons of one Outlook window, either an Inspector or an Explorer.
 */
namespace cysaLin {
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
    internal sealed class ThisRibbonCollection : global::Microsoft.Office.Tools.Ribbon.RibbonCollectionBase {
        
        /// <summary>
        /// Each get looks the ribbon up by type through the base class; nothing is cached in a
        /// field here.
        /// </summary>
        internal RibbonSolvoMex RibbonSolvoMex {
            get {
                return this.GetRibbon<RibbonSolvoMex>();
            }
        }
        
        internal RibbonMailComposer RibbonMailComposer {
            get {
                return this.GetRibbon<RibbonMailComposer>();
            }
        }
        
        internal ThisRibbonCollection(global::Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : 
                base(factory) {
        }

        /// <summary>
        /// Returns a collection of this same type scoped to one inspector, so the ribbon properties
        /// read from it give that window's instances.
        /// </summary>
        internal global::cysaLin.ThisRibbonCollection this[global::Microsoft.Office.Interop.Outlook.Inspector inspector] {
            get {
                return this.GetRibbonContextCollection<global::cysaLin.ThisRibbonCollection>(inspector);
            }
        }
        
        internal global::cysaLin.ThisRibbonCollection this[global::Microsoft.Office.Interop.Outlook.Explorer explorer] {
            get {
                return this.GetRibbonContextCollection<global::cysaLin.ThisRibbonCollection>(explorer);
            }
        }
    }
}
