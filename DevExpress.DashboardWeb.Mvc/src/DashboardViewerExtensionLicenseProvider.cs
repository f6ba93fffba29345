/*
 * Decides license validity from the data Utility.GetInfo returns. No data, or a licensed,
 * non-trial, unexpired DashboardWeb product, gives a valid license. Anything else gives an invalid
 * license carrying the expiry flag and the product kind.
 */
using System;
using System.ComponentModel;
using DevExpress.Internal;
using DevExpress.Utils.About;

namespace DevExpress.DashboardWeb.Mvc {
    public class DashboardViewerExtensionLicenseProvider : DXLicenseProvider {
        protected override ProductKind Kind {
            get { return ProductKind.DashboardWeb; }
        }
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
            UserData userData = Utility.GetInfo();
            if(userData == null)
                return new DXLicense(DXLicenseType.Valid);
            if(!userData.IsTrial && !userData.IsExpired && userData.IsLicensed(Kind))
                return new DXLicense(DXLicenseType.Valid);
            return new DXLicense(DXLicenseType.Invalid, userData.IsExpired, Kind);
        }
    }
}
