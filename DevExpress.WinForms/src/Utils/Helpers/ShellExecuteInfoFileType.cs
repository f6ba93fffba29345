/*
 * Six actions numbered from zero in declared order: Edit is 0, Properties is 5.
 */
namespace DevExpress.Utils.Helpers {
    public enum ShellExecuteInfoFileType { Edit, Explore, Find, Open, Print, Properties };
}
