/*
 * Gives process-wide access to a single, lazily created instance that loads the images assembly by
 * its full name and obtains an image provider from it. The first read of either static property
 * creates the instance. If the provider cannot be created, construction throws
 * CannotGetDxImageProviderException and no instance is stored, so a later read tries again.
 */
namespace DevExpress.Utils {
    using System;
    using System.Reflection;
    using DevExpress.Utils.Design;
    public class DxImageAssemblyUtil {
        private Assembly imageAsm;
        private IDXImagesProvider imageProvider;
        private static DxImageAssemblyUtil instance;
        protected DxImageAssemblyUtil() {
            imageAsm = LoadImageAssembly();
            imageProvider = LoadImageProvider(imageAsm);
        }
        protected virtual Assembly LoadImageAssembly() {
            return Assembly.Load("DevExpress.Images.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a");
        }
        protected virtual IDXImagesProvider LoadImageProvider(Assembly imageAsm) {
            IDXImagesProvider provider = AssemblyServiceClassAttribute.CreateDXImagesProvider(imageAsm);
            if(provider == null) throw new CannotGetDxImageProviderException();
            return provider;
        }
        static DxImageAssemblyUtil Instance {
            get {
                if(instance == null) instance = new DxImageAssemblyUtil();
                return instance;
            }
        }
        public static Assembly ImageAssembly { get { return Instance.imageAsm; } }
        /// <summary>
        /// Returns null when the provider does not implement IDXImagesProviderEx.
        /// </summary>
        public static IDXImagesProviderEx ImageProvider { get { return Instance.imageProvider as IDXImagesProviderEx; } }
    }
    public class CannotGetDxImageProviderException : Exception {
        public CannotGetDxImageProviderException() : base() { }
        public CannotGetDxImageProviderException(string message) : base(message) { }
    }
}
