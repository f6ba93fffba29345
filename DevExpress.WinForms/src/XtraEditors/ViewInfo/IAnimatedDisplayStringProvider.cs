/*
 * Declares two provider contracts: one turns editor display text into another string, and the
 * other supplies an integer duration.
 */
namespace DevExpress.XtraEditors.ViewInfo {
    public interface IAnimatedDisplayStringProvider {
        string GetDisplayString(string editorDisplayText);
    }
    public interface IValueChangeAnimationDurationProvider {
        int ValueChangeAnimationDuration { get; }
    }
}
