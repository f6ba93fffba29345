namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists colors that can be used in the appearance of Office 2003-styled controls.
    public enum Office2003Color
    {
        //
        // Summary:
        //     The border color.
        Border = 0,
        //
        // Summary:
        //     The color of buttons fill.
        Button1 = 1,
        //
        // Summary:
        //     The color of buttons fill.
        Button2 = 2,
        //
        // Summary:
        //     The fill color of a hot-tracked button.
        Button1Hot = 3,
        //
        // Summary:
        //     The fill color of a hot-tracked button.
        Button2Hot = 4,
        //
        // Summary:
        //     The fill color of a pressed button.
        Button1Pressed = 5,
        //
        // Summary:
        //     The fill color of a pressed button.
        Button2Pressed = 6,
        //
        // Summary:
        //     The fill color of a disabled button.
        ButtonDisabled = 7,
        //
        // Summary:
        //     The foreground color of items.
        Text = 8,
        //
        // Summary:
        //     The foreground color of a text of disabled items.
        TextDisabled = 9,
        //
        // Summary:
        //     The fill color of a header.
        Header = 10,
        //
        // Summary:
        //     The fill color of a selected header.
        Header2 = 11,
        //
        // Summary:
        //     The color of a group row.
        GroupRow = 12,
        //
        // Summary:
        //     The foreground color of tab page headers.
        TabPageForeColor = 13,
        //
        // Summary:
        //     The first color of the TabControl's background fill.
        TabBackColor1 = 14,
        //
        // Summary:
        //     The second color of the TabControl's background fill.
        TabBackColor2 = 15,
        //
        // Summary:
        //     The background color of the TabControl's client area.
        TabPageClient = 16,
        //
        // Summary:
        //     The first color of an XtraTabPage's backgrond fill.
        TabPageBackColor1 = 17,
        //
        // Summary:
        //     The second color of an XtraTabPage's backgrond fill.
        TabPageBackColor2 = 18,
        //
        // Summary:
        //     The border color of a selected XtraTabPage.
        TabPageBorderColor = 19,
        //
        // Summary:
        //     The first backgound fill color of NavBar panel.
        NavBarBackColor1 = 20,
        //
        // Summary:
        //     The second backgound fill color of NavBar panel.
        NavBarBackColor2 = 21,
        //
        // Summary:
        //     The color of ordinary links in the NavBar panes.
        NavBarLinkTextColor = 22,
        //
        // Summary:
        //     The color of hottracked links in the NavBar panes.
        NavBarLinkHighlightedTextColor = 23,
        //
        // Summary:
        //     The color of disabled links in the NavBar panes.
        NavBarLinkDisabledTextColor = 24,
        //
        // Summary:
        //     The color of the client areas of expanded NavBarGroups.
        NavBarGroupClientBackColor = 25,
        //
        // Summary:
        //     The first backgound fill color of the headers of expanded NavBarGroups.
        NavBarGroupCaptionBackColor1 = 26,
        //
        // Summary:
        //     The second backgound fill color of the headers of expanded NavBarGroups.
        NavBarGroupCaptionBackColor2 = 27,
        //
        // Summary:
        //     The color of the rounds around NavBarGroupControl expand buttons.
        NavBarExpandButtonRoundColor = 28,
        //
        // Summary:
        //     The color of the borders of NavPane.
        NavPaneBorderColor = 29,
        //
        // Summary:
        //     The color of NavPane headers.
        NavBarNavPaneHeaderBackColor = 30,
        //
        // Summary:
        //     The border color of linked pages of XtraTabPage and NavBarGroup.
        LinkBorder = 31,
        //
        // Summary:
        //     The color of a group row's bottom expanded border with the "Flat" style.
        GroupRowSeparatorEx = 32,
        //
        // Summary:
        //     The background color of a group row with the "Flat" style.
        GroupRowEx = 33
    }
}
