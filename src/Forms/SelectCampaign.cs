using System;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    public class SelectCampaign : BaseDialogForm
    {
        public event EventHandler<ItemSelectedEventArgs<EmailCampaignSelected>> TemplateSelect;
    }
}
