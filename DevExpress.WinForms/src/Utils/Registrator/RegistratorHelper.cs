/*
 * Finds types derived from a base type across the loaded non-system assemblies and passes each one
 * to a caller-supplied handler. The constructor scans synchronously unless PreloadUserItemTypes
 * has created the shared LoadingInfo. In that case it starts or reuses a background scan and
 * blocks until that scan signals completion. AwaitUserItemTypes registers continuations that are
 * posted to the synchronization context captured when the first awaiter was added. Two DX
 * assemblies are loaded on demand if they are absent, and a static Register method is invoked for
 * each matching type in them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Threading;
using DevExpress.Data.Helpers;

namespace DevExpress.Utils.Registrator {
    public class RegistratorHelper {
        /// <summary>
        /// Assembly names starting with any of these, compared case-insensitively, are skipped.
        /// Each computed entry lower-cases a DX assembly name and cuts off the length of the
        /// version postfix, leaving a prefix that matches whatever postfix follows.
        /// </summary>
        static readonly string[] systemNamePrefixes = new[] {
            "mscorlib", "system", "microsoft", "presentationframework", "presentationcore", "uiatomationtypes", "extensibility", "envdte", "office",
            "vslangproj", AssemblyInfo.SRAssemblyDataSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyDataSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            AssemblyInfo.SRAssemblyUtilsSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyUtilsSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            AssemblyInfo.SRAssemblyEditorsSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyEditorsSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            AssemblyInfo.SRAssemblyGridSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyGridSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            AssemblyInfo.SRAssemblyTreeListSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyTreeListSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            AssemblyInfo.SRAssemblyLayoutSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyLayoutSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            AssemblyInfo.SRAssemblyNavBarSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyNavBarSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            AssemblyInfo.SRAssemblyBarsSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyBarsSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            AssemblyInfo.SRAssemblyDesignSr.ToLower().Substring(0, AssemblyInfo.SRAssemblyDesignSr.Length - AssemblyInfo.SRVersionPostfixSr.Length),
            "devexpress.vsmenuintegration", "devexpress.projects", "devexpress.win.projects", "jetbrains.", "testdriven."
        };
        /// <summary>
        /// Loaded explicitly when no scanned assembly has this partial name.
        /// </summary>
        static string[] requiredDXAssemblies = new string[] {
            AssemblyInfo.SRAssemblyGridSr, AssemblyInfo.SRAssemblyTreeListSr
        };
        /// <summary>
        /// Skipped only on an exact case-insensitive match, not as prefixes.
        /// </summary>
        static readonly string[] systemNamesExact = new[] {
            "windowsbase", "windowsformsintegration", "uiautomationprovider", "uiautomationclient", "accessibility", "testdriven",
        };

        public RegistratorHelper(CheckTypeHandler handler, Type baseType, IDesignerHost designerHost) {
            if(handler != null) RegisterUserItems(handler, baseType, designerHost);
        }
        /// <summary>
        /// Any exception from the scan or from the handler is swallowed, so a failure leaves the
        /// handler called only for the types reached so far. The result of EnsureRootComponentType
        /// is discarded.
        /// </summary>
        protected virtual void RegisterUserItems(CheckTypeHandler handler, Type baseType, IDesignerHost designerHost) {
            try {
                EnsureRootComponentType(designerHost);

                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                // False means no background load was ever prepared, so the scan runs on this
                // thread. True means the shared load has finished, and its Result is used.
                if(!LoadingInfo.TryWaitForBackgroundLoadingComplete(baseType, assemblies)) {
                    var types = LoadUserItemTypes(baseType, assemblies);
                    RegisterUserItemTypes(handler, types);
                    return;
                }
                RegisterUserItemTypes(handler, backgroundLoadingInfo.Result);
            } catch {
            }
        }
        /// <summary>
        /// Null entries are skipped; every other type goes to the handler in array order.
        /// </summary>
        static void RegisterUserItemTypes(CheckTypeHandler handler, Type[] types) {
            for(int i = 0; i < types.Length; i++) {
                if(types[i] != null) handler(types[i]);
            }
        }
        static Type[] LoadUserItemTypes(Type baseType, Assembly[] assemblies) {
            if(assemblies == null || assemblies.Length == 0) return Type.EmptyTypes;
            var filteredAssemblies = assemblies.Where(asm => !asm.IsDynamic && !IsSystemAssembly(asm)).ToArray();
            var types = new List<Type>();
            var assemblyNames = new HashSet<string>();
            // Dynamic assemblies were filtered out above; a failure reading one assembly is
            // ignored, and the remaining assemblies are still scanned.
            foreach (var asm in filteredAssemblies) {
                try {
                    assemblyNames.Add(AssemblyHelper.GetPartialName(asm));
                    LoadUserItemTypes(baseType, types, asm);
                } catch { }
            }
            // For each required assembly whose partial name was not scanned, the assembly is
            // loaded. Each matching type then gets its public static method named with
            // RepositoryItem replaced by Register invoked, so RepositoryItemFoo maps to
            // RegisterFoo.
            for(int i = 0; i < requiredDXAssemblies.Length; i++) {
                if(!assemblyNames.Contains(requiredDXAssemblies[i])) {
                    try {
                        var asm = AssemblyHelper.LoadDXAssembly(requiredDXAssemblies[i]);
                        if(asm != null)
                            LoadUserItemTypes(baseType, types, asm, t => {
                                var m = t.GetMethod(t.Name.Replace("RepositoryItem", "Register"), BindingFlags.Static | BindingFlags.Public);
                                if(m != null) m.Invoke(null, null);
                            });
                    } catch { }
                }
            }
            return types.ToArray();
        }
        /// <summary>
        /// A null baseType accepts every type; otherwise only strict subclasses are accepted, not
        /// baseType itself. The optional callback runs right after each type is added.
        /// </summary>
        static void LoadUserItemTypes(Type baseType, List<Type> userItemTypes, Assembly asm, Action<Type> onAdded = null) {
            foreach (var type in asm.GetTypes()) {
                if(baseType == null || type.IsSubclassOf(baseType)) {
                    userItemTypes.Add(type);
                    if(onAdded != null) onAdded(type);
                }
            }
        }
        /// <summary>
        /// Tests the simple assembly name against both the prefix list and the exact list.
        /// </summary>
        static bool IsSystemAssembly(Assembly asm) {
            var asmName = asm.GetName().Name;
            return systemNamePrefixes.Any(prefix => asmName.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                || systemNamesExact.Any(name => string.Equals(asmName, name, StringComparison.InvariantCultureIgnoreCase));
        }
        /// <summary>
        /// Returns null when there is no host or when the lookup throws.
        /// </summary>
        static Type EnsureRootComponentType(IDesignerHost designerHost) {
            try {
                return designerHost != null ? designerHost.GetType(designerHost.RootComponentClassName) : null;
            } catch { return null; }
        }
        /// <summary>
        /// Held weakly so that this static field does not keep the service provider alive.
        /// </summary>
        static WeakReference serviceProviderRef;
        /// <summary>
        /// Does nothing if no provider was set or if it has been collected.
        /// </summary>
        static void EnsureRootComponentTypeName() {
            var sp = serviceProviderRef != null ? serviceProviderRef.Target as IServiceProvider : null;
            if(sp != null) EnsureRootComponentType(sp.GetService(typeof(IDesignerHost)) as IDesignerHost);
        }
        public static void SetServiceProvider(IServiceProvider serviceProvider) {
            if(serviceProvider != null) serviceProviderRef = new WeakReference(serviceProvider);
        }
#region Background loading
        static LoadingInfo backgroundLoadingInfo;
        /// <summary>
        /// The first call creates the shared LoadingInfo; every call starts a new scan only when
        /// CanLoad accepts the arguments.
        /// </summary>
        public static void PreloadUserItemTypes(Type baseType) {
            EnsureRootComponentTypeName();
            if (backgroundLoadingInfo == null)
                backgroundLoadingInfo = new LoadingInfo();
            LoadingInfo.StartBackgroudLoading(baseType, AppDomain.CurrentDomain.GetAssemblies());
        }
        /// <summary>
        /// Returns null when preloading never ran, and no continuation is registered then.
        /// </summary>
        public static IDisposable AwaitUserItemTypes(Action continuation) {
            return LoadingInfo.Await(backgroundLoadingInfo, continuation);
        }
        /// <summary>
        /// Shared state of the background scan: the last accepted arguments, the result, a
        /// manual-reset event that is set when a scan ends, and the pending awaiters.
        /// </summary>
        sealed class LoadingInfo {
            readonly List<Awaiter> awaiters = new List<Awaiter>();
            public readonly ManualResetEvent Completed;
            SynchronizationContext context;
            internal Type BaseType;
            internal Assembly[] Assemblies;
            internal Type[] Result;
            public LoadingInfo() {
                Assemblies = new Assembly[0];
                Completed = new ManualResetEvent(false);
                Result = Type.EmptyTypes;
            }
            /// <summary>
            /// Accepts a load when the base type differs from the last one, or when more assemblies
            /// are loaded than last time, and records the new arguments as it does. A null or empty
            /// assembly list is refused. Example: with the same base type, 40 assemblies after 35
            /// gives true, and 35 again gives false.
            /// </summary>
            public bool CanLoad(Type baseType, Assembly[] assemblies) {
                if(assemblies == null || assemblies.Length == 0) return false;
                if(BaseType != baseType) {
                    Assemblies = assemblies;
                    BaseType = baseType;
                    return true;
                }
                if(assemblies.Length > Assemblies.Length) {
                    BaseType = baseType;
                    Assemblies = assemblies;
                    return true;
                }
                return false;
            }
            /// <summary>
            /// The context is captured only for the first awaiter of a batch and cleared on
            /// completion, so all continuations in that batch are posted to that caller's context.
            /// </summary>
            IDisposable AddAwaiter(Action continuation) {
                if(awaiters.Count == 0)
                    context = SyncHelper.TryCaptureSynchronizationContext();
                var a = new Awaiter(this, continuation);
                awaiters.Add(a);
                return a;
            }
            /// <summary>
            /// The event is set before continuations are posted. Without a captured context,
            /// awaiters are not notified and stay in the list. A snapshot array is posted because
            /// OnComplete removes each awaiter from the list.
            /// </summary>
            void SetCompleted() {
                var context = this.context;
                this.context = null;
                Completed.Set();
                if(context != null && awaiters.Count > 0)
                    context.Post(state => {
                        var ars = state as Awaiter[];
                        foreach(var a in ars)
                            a.OnComplete();
                    }, awaiters.ToArray());
            }
            /// <summary>
            /// Resetting before queuing makes waiters block until the new scan finishes, even if an
            /// earlier scan had completed.
            /// </summary>
            internal static void StartBackgroudLoading(Type baseType, Assembly[] assemblies) {
                if(backgroundLoadingInfo.CanLoad(baseType, assemblies)) {
                    backgroundLoadingInfo.Completed.Reset();
                    ThreadPool.QueueUserWorkItem(LoadUserItemTypesCallback, backgroundLoadingInfo);
                }
            }
            /// <summary>
            /// Blocks the calling thread with no timeout.
            /// </summary>
            internal static bool TryWaitForBackgroundLoadingComplete(Type baseType, Assembly[] assemblies) {
                if(backgroundLoadingInfo == null) return false;
                StartBackgroudLoading(baseType, assemblies);
                backgroundLoadingInfo.Completed.WaitOne();
                return true;
            }
            /// <summary>
            /// SetCompleted runs in finally, so waiters are released even if the scan throws;
            /// Result then keeps its previous value.
            /// </summary>
            internal static void LoadUserItemTypesCallback(object state) {
                var info = (LoadingInfo)state;
                try {
                    info.Completed.Reset();
                    info.Result = RegistratorHelper.LoadUserItemTypes(info.BaseType, info.Assemblies);
                } finally {
                    info.SetCompleted();
                }
            }
            internal static IDisposable Await(LoadingInfo info, Action continuation) {
                return info != null ? info.AddAwaiter(continuation) : null;
            }
            /// <summary>
            /// The continuation is held weakly, so a delegate referenced nowhere else may be
            /// collected and is then skipped on completion.
            /// </summary>
            sealed class Awaiter : IDisposable {
                LoadingInfo info;
                readonly WeakReference continuationRef;
                public Awaiter(LoadingInfo info, Action continuation) {
                    this.info = info;
                    this.continuationRef = new WeakReference(continuation);
                }
                void IDisposable.Dispose() { OnDispose(); }
                public void OnComplete() {
                    var continuation = continuationRef.Target as Action;
                    if(continuation != null) continuation();
                    OnDispose();
                }
                /// <summary>
                /// After the first call info is null, so disposing again after completion does not
                /// touch the list.
                /// </summary>
                void OnDispose() {
                    if(info != null) info.awaiters.Remove(this);
                    info = null;
                    continuationRef.Target = null;
                    GC.SuppressFinalize(this);
                }
            }
        }
#endregion
    }
}
