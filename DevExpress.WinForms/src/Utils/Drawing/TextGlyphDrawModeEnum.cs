namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists the available members of the DevExpress.Utils.Drawing.TextGlyphDrawModeEnum enumeration.
    public enum TextGlyphDrawModeEnum
    {
        //
        // Summary:
        //     A specified text is drawn.
        Text = 0,
        //
        // Summary:
        //     A specified text and glyphs are drawn.
        TextGlyph = 1,
        //
        // Summary:
        //     A specified glyphs are drawn.
        Glyph = 2
    }
}
