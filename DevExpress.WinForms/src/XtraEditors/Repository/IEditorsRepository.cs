/*
 * Declares a repository contract whose only member returns its RepositoryItemCollection; the
 * property is getter-only, so callers cannot replace the collection through this interface.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.Skins.XtraEditors;
using DevExpress.LookAndFeel;
namespace DevExpress.XtraEditors.Repository {
    public interface IEditorsRepository {
        RepositoryItemCollection Items { get; }
    }
}
