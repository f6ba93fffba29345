/*
 * Snapshots a UserLookAndFeel's style, XP theme flag, default look-and-feel flag and skin name in
 * the constructor, and SetTo writes those four values back to any instance with a single SetStyle
 * call.
 */
namespace DevExpress.LookAndFeel {
    public class LookAndFeelProperties {
        public bool UseWindowsXPTheme;
        public bool UseDefaultLookAndFeel;
        public bool TouchUI;
        public LookAndFeelStyle Style = LookAndFeelStyle.Skin;
        public string SkinName = string.Empty;

        public LookAndFeelProperties(UserLookAndFeel lf) {
            Style = lf.Style;
            UseWindowsXPTheme = lf.UseWindowsXPTheme;
            UseDefaultLookAndFeel = lf.UseDefaultLookAndFeel;
            SkinName = lf.SkinName;
        }
        public void SetTo(UserLookAndFeel lf) {
            lf.SetStyle(Style, UseWindowsXPTheme, UseDefaultLookAndFeel, SkinName);
        }
    }
}
