using System;

namespace DevExpress.Utils.Drawing.Animation
{
    //
    // Summary:
    //     Represents the DrawText custom animation method.
    //
    // Parameters:
    //   cache:
    //     A GraphicsCache object that provides drawing capabilities.
    //
    //   info:
    //     An Object that specifies the animation properties.
    public delegate void DrawTextInvoker(GraphicsCache cache, object info);
}
