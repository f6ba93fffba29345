/*
 * Describes how one kind of time region is drawn: a color, a brush type and an offset. LoadDefault
 * fills a list with two ready-made schemes.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraScheduler
{
    public class TimeRegionScheme
    {
        public static void LoadDefault(IList<TimeRegionScheme> timeRegionSchemes)
        {
            // An alpha of 150 out of 255 makes each color about 59% opaque. Entries are appended
            // without clearing the list, so two calls leave four schemes.
            timeRegionSchemes.Add(new TimeRegionScheme { Color = Color.FromArgb(150, Color.DeepPink), BrushType = TimeRegionBrushType.Solid});
            timeRegionSchemes.Add(new TimeRegionScheme { Color = Color.FromArgb(150, Color.DarkOrange), BrushType = TimeRegionBrushType.Solid});
        }
        public Color Color
        {
            get;
            set;
        }
        public TimeRegionBrushType BrushType
        {
            get;
            set;
        }

        /// <summary>
        /// LoadDefault does not set this, so both default schemes keep 0.
        /// </summary>
        public int Offset
        {
            get;
            set;
        }
    }
}
