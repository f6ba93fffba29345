/*
 * Declares an empty class with no members, marked with the Obsolete attribute, so any reference to
 * it produces a compiler warning carrying the message "Obsolete class." It has no behaviour at run
 * time.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Base;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Data;
using System.Drawing.Imaging;
using System.ComponentModel.Design;
using DevExpress.Data.NetCompatibility.Extensions;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Win;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Win.Hook;
using DevExpress.Skins;
using DevExpress.XtraEditors.Internal;
using DevExpress.Data.Helpers;
using DevExpress.XtraEditors.Persistent;
namespace DevExpress.XtraEditors.Persistent {
	[System.Obsolete("Obsolete class.")]
	public class PersistentBaseEdit { }
}
