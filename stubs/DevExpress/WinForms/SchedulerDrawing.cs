// Stand-in for the DevExpress scheduler drawing core (XtraScheduler: notification collections, colour schemas, cell
// layers, appointment status and image view infos, the border painter base, view-info items) that 001's
// XtraScheduler/Drawing and Native files build on. The scheduler engine that lays out views is not rebuilt: each class
// carries only what 001 calls, and does that work. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.Utils;
using DevExpress.XtraScheduler;

namespace DevExpress.Utils
{
    /// <summary>A list with a public indexer.</summary>
    public class DXCollection<T> : DXCollectionBase<T>
    {
        public T this[int index] { get { return GetItem(index); } }
    }
    /// <summary>Something that tells before a collection changes (the change may be cancelled) and after.</summary>
    public interface ICollectionChangedListener : IDisposable
    {
        event CancelEventHandler Changing;
        event EventHandler Changed;
    }
    /// <summary>A list that asks its CollectionChanging handlers before each insert and remove and tells CollectionChanged after.</summary>
    public class NotificationCollection<T> : DXCollection<T>
    {
        public event CancelEventHandler CollectionChanging;
        public event EventHandler CollectionChanged;
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items) Add(item);
        }
        public override void Insert(int index, T item)
        {
            if (!RaiseChanging()) return;
            base.Insert(index, item);
            RaiseChanged();
        }
        public override void RemoveAt(int index)
        {
            if (!RaiseChanging()) return;
            base.RemoveAt(index);
            RaiseChanged();
        }
        bool RaiseChanging()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (CollectionChanging != null) CollectionChanging(this, e);
            return !e.Cancel;
        }
        void RaiseChanged()
        {
            if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty);
        }
    }
    /// <summary>Hands a notification collection's changing and changed notices on, until disposed.</summary>
    public class NotificationCollectionChangedListener<T> : IDisposable
    {
        NotificationCollection<T> collection;
        public NotificationCollectionChangedListener(NotificationCollection<T> collection)
        {
            Guard.ArgumentNotNull(collection, "collection");
            this.collection = collection;
            collection.CollectionChanging += OnCollectionChanging;
            collection.CollectionChanged += OnCollectionChanged;
        }
        public event CancelEventHandler Changing;
        public event EventHandler Changed;
        void OnCollectionChanging(object sender, CancelEventArgs e) { if (Changing != null) Changing(this, e); }
        void OnCollectionChanged(object sender, EventArgs e) { if (Changed != null) Changed(this, e); }
        public void Dispose()
        {
            if (collection == null) return;
            collection.CollectionChanging -= OnCollectionChanging;
            collection.CollectionChanged -= OnCollectionChanged;
            collection = null;
        }
    }
}
namespace DevExpress.XtraScheduler
{
    /// <summary>The colours a resource's cells are painted with, made from one base colour.</summary>
    public class SchedulerColorSchema
    {
        public Color Cell { get; set; }
    }
    /// <summary>
    /// The colour schemas resources are painted with: a resource without a colour (ARGB 0) takes the schema at its
    /// index, round the list; a resource with a colour takes the schema made from that colour, one per colour.
    /// </summary>
    public class SchedulerColorSchemaCollectionBase<T> : NotificationCollection<T> where T : SchedulerColorSchema, new()
    {
        readonly Dictionary<int, T> colorSchemas = new Dictionary<int, T>();
        public virtual int Add(object value) { return base.Add((T)value); }
        protected T GetSchema(int argb, int index)
        {
            if (argb == 0)
                return Count == 0 ? null : this[Math.Abs(index % Count)];
            T schema;
            if (!colorSchemas.TryGetValue(argb, out schema))
                colorSchemas[argb] = schema = new T { Cell = Color.FromArgb(argb) };
            return schema;
        }
    }
    public enum AppointmentStatusType { Free, Tentative, Busy, OutOfOffice, WorkingElsewhere, Custom }
    public enum AppointmentImageType { Recurrence, NoRecurrence, Reminder, Custom }
    /// <summary>An object the user picks by its caption (statuses, labels).</summary>
    public interface IUserInterfaceObject
    {
        object Id { get; }
        string DisplayName { get; set; }
        string MenuCaption { get; set; }
    }
    /// <summary>An appointment's availability status and its colour.</summary>
    public interface IAppointmentStatus : IUserInterfaceObject, IDisposable
    {
        AppointmentStatusType Type { get; set; }
        Color Color { get; set; }
    }
}
namespace DevExpress.XtraScheduler.Internal
{
    public interface IBrushProvider
    {
        Brush GetBrush();
    }
    public interface IVisuallyContinuousCellsInfoCore { }
}
namespace DevExpress.XtraScheduler.Services
{
    /// <summary>The format strings appointment texts are shown with.</summary>
    public interface IAppointmentFormatStringService { }
}
namespace DevExpress.XtraScheduler.Drawing
{
    public interface ISupportAppointmentsBase { }
    /// <summary>The button shown on a cell whose appointments do not all fit.</summary>
    public class MoreButton { }
    public class SchedulerViewCellBaseCollection : DXCollection<SchedulerViewCellBase> { }
    /// <summary>A resource over one time interval.</summary>
    public class IntervalResource
    {
        public IntervalResource(TimeInterval interval, Resource resource) { Interval = interval; Resource = resource; }
        public TimeInterval Interval { get; private set; }
        public Resource Resource { get; private set; }
    }
    /// <summary>The first and last cell an appointment covers.</summary>
    public class AppointmentCellIndexes
    {
        public AppointmentCellIndexes(int firstCellIndex, int lastCellIndex) { FirstCellIndex = firstCellIndex; LastCellIndex = lastCellIndex; }
        public int FirstCellIndex { get; private set; }
        public int LastCellIndex { get; private set; }
    }
    /// <summary>Where a layout of cell containers is anchored.</summary>
    public class AnchorInfo { }
    public class AppointmentIntermediateViewInfo { }
    /// <summary>The appointment view infos of one resource over one interval.</summary>
    public class AppointmentIntermediateViewInfoCollection : List<AppointmentIntermediateViewInfo>
    {
        public Resource Resource { get; private set; }
        public TimeInterval Interval { get; private set; }
        public void SetResourceAndInterval(Resource resource, TimeInterval interval) { Resource = resource; Interval = interval; }
    }
    /// <summary>A run of cells of one resource that is painted as one piece.</summary>
    public class VisuallyContinuousCellsInfo
    {
        public VisuallyContinuousCellsInfo(Resource resource, TimeInterval interval) { Resource = resource; Interval = interval; VisibleCells = new SchedulerViewCellBaseCollection(); }
        public Resource Resource { get; private set; }
        public TimeInterval Interval { get; private set; }
        public SchedulerViewCellBaseCollection VisibleCells { get; private set; }
    }
    /// <summary>One layer of cells and its appointments; its height is at least MinHeight until a calculator sets it.</summary>
    public abstract class CellsLayerInfoBase
    {
        protected CellsLayerInfoBase(int minHeight, int bottomPadding)
        {
            MinHeight = minHeight;
            BottomPadding = bottomPadding;
            ContentHeight = minHeight;
            ActualHeight = minHeight;
            IsExpanded = true;
            AppointmentViewInfos = new AppointmentIntermediateViewInfoCollection();
        }
        public int MinHeight { get; private set; }
        public int BottomPadding { get; private set; }
        public int ContentHeight { get; set; }
        public int ActualHeight { get; set; }
        public bool IsExpanded { get; set; }
        public AppointmentIntermediateViewInfoCollection AppointmentViewInfos { get; private set; }
        protected internal abstract SchedulerViewCellBase GetFirstCell();
    }
    public abstract class CellLayersHeightCalculator
    {
        public abstract void CalculateLayersHeight(CellsLayerInfos containers, bool canShrink, bool canGrow, int height);
    }

    public enum ViewInfoItemAlignment { Left, Top, Right, Bottom }
    /// <summary>A piece of an appointment's view: text, image or line.</summary>
    public abstract class ViewInfoItem
    {
        public Rectangle Bounds { get; set; }
    }
    public class ViewInfoTextItem : ViewInfoItem
    {
        public string Text { get; set; }
    }
    public class ViewInfoVerticalTextItem : ViewInfoTextItem { }
    public class ViewInfoHorizontalLineItem : ViewInfoItem { }
    public class ViewInfoImageItem : ViewInfoItem
    {
        public ViewInfoImageItem(Image image, SvgImage svgImage) { Image = image; SvgImage = svgImage; }
        public Image Image { get; private set; }
        public SvgImage SvgImage { get; private set; }
    }
    public class ViewInfoItemCollection : List<ViewInfoItem> { }

    /// <summary>Gives an appointment's standard images by type, by index in its image list.</summary>
    public class AppointmentImageProvider
    {
        public AppointmentImageProvider(object defaultAppointmentImages) { DefaultAppointmentImages = defaultAppointmentImages; }
        public object DefaultAppointmentImages { get; private set; }
        public Image GetAppointmentImage(AppointmentImageType type)
        {
            if (DefaultAppointmentImages is SvgImageCollection) return null;
            return ImageCollection.GetImageListImage(DefaultAppointmentImages, (int)type);
        }
        public SvgImage GetAppointmentSvgImage(AppointmentImageType type)
        {
            SvgImageCollection svgImages = DefaultAppointmentImages as SvgImageCollection;
            if (svgImages == null || (int)type >= svgImages.Count) return null;
            return svgImages[(int)type];
        }
    }
    /// <summary>An image shown on an appointment: by index in the image list, shown when Visible.</summary>
    public class AppointmentImageInfoCore
    {
        public AppointmentImageInfoCore() { ImageIndex = -1; Visible = true; }
        public int ImageIndex { get; set; }
        public bool Visible { get; set; }
    }
    public abstract class AppointmentImageInfoCoreCollection<T> : DXCollection<T> where T : AppointmentImageInfoCore
    {
        protected AppointmentImageInfoCoreCollection(AppointmentImageProvider imageProvider) { ImageProvider = imageProvider; }
        public AppointmentImageProvider ImageProvider { get; private set; }
        protected internal abstract void SetImage(AppointmentImageType type, T info);
    }

    /// <summary>Something with four borders inside its Bounds, measured by a border painter.</summary>
    public class BorderObjectViewInfo
    {
        public Rectangle Bounds { get; set; }
        public Rectangle LeftBorderBounds { get; private set; }
        public Rectangle TopBorderBounds { get; private set; }
        public Rectangle RightBorderBounds { get; private set; }
        public Rectangle BottomBorderBounds { get; private set; }
        public void CalcBorderBounds(BorderObjectPainter painter)
        {
            Rectangle r = Bounds;
            LeftBorderBounds = new Rectangle(r.Left, r.Top, painter.GetLeftBorderWidth(this), r.Height);
            TopBorderBounds = new Rectangle(r.Left, r.Top, r.Width, painter.GetTopBorderWidth(this));
            int right = painter.GetRightBorderWidth(this);
            RightBorderBounds = new Rectangle(r.Right - right, r.Top, right, r.Height);
            int bottom = painter.GetBottomBorderWidth(this);
            BottomBorderBounds = new Rectangle(r.Left, r.Bottom - bottom, r.Width, bottom);
        }
    }
    /// <summary>Paints the four borders of a border object; a derived painter sets their widths and how each is drawn.</summary>
    public abstract class BorderObjectPainter
    {
        protected BorderObjectPainter(bool isRightToLeft) { IsRightToLeft = isRightToLeft; }
        public bool IsRightToLeft { get; private set; }
        public abstract int GetLeftBorderWidth(BorderObjectViewInfo viewInfo);
        public abstract int GetRightBorderWidth(BorderObjectViewInfo viewInfo);
        public abstract int GetTopBorderWidth(BorderObjectViewInfo viewInfo);
        public abstract int GetBottomBorderWidth(BorderObjectViewInfo viewInfo);
        protected abstract void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo);
        protected abstract void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo);
        protected abstract void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo);
        protected abstract void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo);
        public virtual void DrawBorders(GraphicsCache cache, BorderObjectViewInfo viewInfo)
        {
            DrawLeftBorder(cache, viewInfo);
            DrawTopBorder(cache, viewInfo);
            DrawRightBorder(cache, viewInfo);
            DrawBottomBorder(cache, viewInfo);
        }
    }
    /// <summary>An appointment's status strip over part of its interval: filled with ActualColor, or with Brush when that is empty.</summary>
    public class AppointmentStatusViewInfo : BorderObjectViewInfo
    {
        public AppointmentStatusViewInfo(TimeInterval interval, Brush brush) { Interval = interval; Brush = brush; }
        public TimeInterval Interval { get; private set; }
        public Brush Brush { get; private set; }
        public Color ActualColor { get; set; }
        public Color BorderColor { get; set; }
        public bool Selected { get; set; }
        public bool IsVerticalStatus { get; set; }
        public Brush GetBrush() { return Brush; }
    }
    /// <summary>An appointment's status item: the strip's background and the status part over it.</summary>
    public class AppointmentViewInfoStatusItem
    {
        public AppointmentViewInfoStatusItem(AppointmentStatusViewInfo background, AppointmentStatusViewInfo foreground, ViewInfoItemAlignment alignment)
        {
            BackgroundViewInfo = background;
            ForegroundViewInfo = foreground;
            Alignment = alignment;
        }
        public AppointmentStatusViewInfo BackgroundViewInfo { get; private set; }
        public AppointmentStatusViewInfo ForegroundViewInfo { get; private set; }
        public ViewInfoItemAlignment Alignment { get; private set; }
    }
}
