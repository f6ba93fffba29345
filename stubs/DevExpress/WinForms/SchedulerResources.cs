// Stand-in for the DevExpress scheduler resource and date-navigator core (XtraScheduler: Resource ids, the resource
// collection and resource base, the update locker, the date control a date navigator derives from, the navigator's
// controller base) that 001's DateNavigatorBase.cs and Native/ResourceHeaderWrapper.cs build on. The calendar the date
// control shows is the WinForms MonthCalendar; the scheduler a navigator drives is not rebuilt. Built into DevExpress.WinForms.
using System;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler
{
    public partial interface Resource
    {
        object Id { get; }
    }
    /// <summary>The resources a scheduler plans for; tells each change of its items.</summary>
    public partial class ResourceBaseCollection
    {
        public event CollectionChangedEventHandler<Resource> CollectionChanged;
        protected override void InsertItem(int index, Resource item) { base.InsertItem(index, item); OnChanged(CollectionChangedAction.Add, item); }
        protected override void SetItem(int index, Resource item) { base.SetItem(index, item); OnChanged(CollectionChangedAction.Changed, item); }
        protected override void RemoveItem(int index) { Resource item = this[index]; base.RemoveItem(index); OnChanged(CollectionChangedAction.Remove, item); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(CollectionChangedAction.Clear, null); }
        void OnChanged(CollectionChangedAction action, Resource item)
        {
            if (CollectionChanged != null) CollectionChanged(this, new CollectionChangedEventArgs<Resource>(action, item));
        }
    }
    public class ResourceAddedToCategoryEventArgs : EventArgs
    {
        public ResourceAddedToCategoryEventArgs(Resource resource) { Resource = resource; }
        public Resource Resource { get; private set; }
    }
    /// <summary>Default colours of the scheduler's look.</summary>
    public static class SchedulerCompatibility
    {
        public static Color StatusOutOfOfficeColor = Color.FromArgb(128, 0, 128);
    }
}
namespace DevExpress.XtraScheduler.Internal
{
    /// <summary>A group of resources matched by id.</summary>
    public interface IResourceCategory
    {
        object Id { get; }
        bool Intersect(ResourceIdCollection ids);
        Resource GetResourceById(object id);
    }
    public interface IInternalResource
    {
        bool IsExpanded { get; }
    }
}
namespace DevExpress.XtraScheduler.Internal.Implementations
{
    /// <summary>A resource with an id, a caption, a colour and an image; expanded unless collapsed.</summary>
    public class ResourceBase : Resource, IInternalResource
    {
        public ResourceBase(object id, string caption) { Id = id; Caption = caption; IsExpanded = true; }
        public object Id { get; private set; }
        public string Caption { get; set; }
        public Color Color { get; set; }
        public Image Image { get; set; }
        public bool IsExpanded { get; set; }
    }
}
namespace DevExpress.XtraScheduler.Native
{
    /// <summary>Counts nested locks: locked until each Lock() is disposed.</summary>
    public class SchedulerLocker
    {
        int count;
        public bool IsLocked { get { return count > 0; } }
        public IDisposable Lock()
        {
            count++;
            return new Unlocker(this);
        }
        class Unlocker : IDisposable
        {
            SchedulerLocker owner;
            public Unlocker(SchedulerLocker owner) { this.owner = owner; }
            public void Dispose()
            {
                if (owner == null) return;
                owner.count--;
                owner = null;
            }
        }
    }
    /// <summary>Joins a date navigator to the scheduler it drives (the scheduler is not rebuilt).</summary>
    public abstract class DateNavigatorControllerBase { }
}
namespace DevExpress.XtraScheduler.Drawing
{
    public partial class SchedulerHeader
    {
        /// <summary>The resource this header names.</summary>
        public Resource Resource { get; set; }
    }
}
namespace DevExpress.XtraEditors.Calendar
{
    /// <summary>A month calendar that a derived control initializes in Init, which the constructor calls.</summary>
    public abstract class DateControl : System.Windows.Forms.MonthCalendar
    {
        protected DateControl() { Init(); }
        protected virtual void Init() { }
    }
}
