namespace cysaLin
{
    /// <summary>
    /// The SolvoMex tab of a compose window: the content inserted into the mail, and the
    /// signature banner.
    /// </summary>
    public partial class RibbonMailComposer
    {
    }
}
