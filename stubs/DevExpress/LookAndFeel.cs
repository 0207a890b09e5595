// Stand-in for DevExpress, written for this project: replaces DevExpress.LookAndFeel
// (the look-and-feel settings the add-in's forms and buttons set on themselves).
// The settings are kept; the controls are drawn by Windows Forms as usual.
namespace DevExpress.LookAndFeel
{
    /// <summary>The paint styles the add-in picks.</summary>
    public enum LookAndFeelStyle
    {
        Skin,
        Office2003,
        UltraFlat
    }

    /// <summary>Look-and-feel settings of one form or button.</summary>
    public class UserLookAndFeel
    {
        public LookAndFeelStyle Style { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
        public string SkinName { get; set; } = string.Empty;
    }
}
