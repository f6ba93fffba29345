/*
 * Internal struct with image and mask bitmap handles, two unused ints and an image rectangle, in
 * declared field order.
 */
using DevExpress.Utils.Drawing.Helpers;
using System;

namespace DevExpress.Utils.Helpers
{
    internal struct IMAGEINFO
    {
        public IntPtr hbmImage;
        public IntPtr hbmMask;
        public int Unused1;
        public int Unused2;
        public NativeMethods.RECT rcImage;
    }
}
