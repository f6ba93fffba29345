/*
 * Contract for an object that accepts a new path and reports its current one.
 */
namespace DevExpress.Utils.Helpers {
    public interface IFileSystemNavigationSupports { 
        void UpdatePath(string path);
        string CurrentPath { get; }
    }
}
