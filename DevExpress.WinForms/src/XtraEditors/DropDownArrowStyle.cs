/*
 * Four arrow styles, numbered 0 to 3 with Default first.
 */
namespace DevExpress.XtraEditors {
    public enum DropDownArrowStyle { 
        Default, 
        SplitButton,
        Hide,
        Show
    }
}
