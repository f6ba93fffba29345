/*
 * Enumerates calculator buttons; a digit member's integer is not its digit, so Seven is 4 and Zero
 * is 7, and None comes last at 27.
 */
namespace DevExpress.XtraEditors.ViewInfo {
    public enum CalcButtonType {
        MC,
        MR,
        MS,
        MAdd,
        Seven,
        Four,
        One,
        Zero,
        Eight,
        Five,
        Two,
        Sign,
        Nine,
        Six,
        Three,
        Decimal,
        Div,
        Mul,
        Sub,
        Add,
        Sqrt,
        Percent,
        Fract,
        Equal,
        Back,
        Cancel,
        Clear,
        None
    }
}
