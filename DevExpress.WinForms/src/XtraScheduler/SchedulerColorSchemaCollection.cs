/*
 * Collection of scheduler color schemas that can look up a schema by a Color as well as by an
 * integer color.
 */
namespace DevExpress.XtraScheduler
{
    using System.Drawing;
    using System.ComponentModel;
    using DevExpress.Utils;

    public class SchedulerColorSchemaCollection : SchedulerColorSchemaCollectionBase<SchedulerColorSchema>
    {
        /// <summary>
        /// Converts the color to its 32-bit ARGB integer and hands it to the base lookup with the
        /// same index.
        /// </summary>
        public SchedulerColorSchema GetSchema(Color color, int index)
        {
            return base.GetSchema(color.ToArgb(), index);
        }
        /// <summary>
        /// These three attributes hide Add from designers, property grids and code completion, yet
        /// the call still goes straight to the base.
        /// </summary>
        [DXBrowsable(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Add(object value)
        {
            return base.Add(value);
        }
    }
}
