// Stand-in for DevExpress licensing (DevExpress.Internal, DevExpress.Utils.About): no licence data is installed, so every check refuses.
using System;
using System.ComponentModel;
using DevExpress.Utils.About;

namespace DevExpress.Utils.About
{
    public enum ProductKind
    {
        DashboardWeb
    }
}

namespace DevExpress.Internal
{
    public enum DXLicenseType
    {
        Valid,
        Invalid
    }

    public class DXLicense : License
    {
        public DXLicense(DXLicenseType licenseType) : this(licenseType, false, default(ProductKind)) { }
        public DXLicense(DXLicenseType licenseType, bool isExpired, ProductKind kind)
        {
            LicenseType = licenseType;
            IsExpired = isExpired;
            Kind = kind;
        }
        public DXLicenseType LicenseType { get; private set; }
        public bool IsExpired { get; private set; }
        public ProductKind Kind { get; private set; }
        public override string LicenseKey { get { return string.Empty; } }
        public override void Dispose() { }
    }

    public abstract class DXLicenseProvider : LicenseProvider
    {
        protected abstract ProductKind Kind { get; }
    }

    /// <summary>The registered user's licence data.</summary>
    public class UserData
    {
        public bool IsTrial { get; internal set; }
        public bool IsExpired { get; internal set; }
        public bool IsLicensed(ProductKind kind) { return false; }
    }

    public static class Utility
    {
        /// <summary>This stand-in holds no registration: the user data it gives licenses no product.</summary>
        public static UserData GetInfo()
        {
            return new UserData();
        }
    }
}
