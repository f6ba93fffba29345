/*
 * Lists code element kinds as returned by CodeElement.Kind. The TypeIdentifier attribute marks
 * this enum as equivalent to the named EnvDTE type, so values from the COM side convert directly.
 * Every member has an explicit value, running without gaps from 0 to 39, and these numbers must
 * not change, because they have to match what the COM object returns.
 */
namespace DevExpress.Utils.Internal.DTE {
    /// <summary>
    /// Defines the primary code model element or package that can be requested.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeIdentifierAttribute("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE.vsCMElement")]
    public enum vsCMElement : int {

        vsCMElementOther = 0,

        vsCMElementClass = 1,

        vsCMElementFunction = 2,

        vsCMElementVariable = 3,

        vsCMElementProperty = 4,

        vsCMElementNamespace = 5,

        vsCMElementParameter = 6,

        vsCMElementAttribute = 7,

        vsCMElementInterface = 8,

        vsCMElementDelegate = 9,

        vsCMElementEnum = 10,

        vsCMElementStruct = 11,

        vsCMElementUnion = 12,

        vsCMElementLocalDeclStmt = 13,

        vsCMElementFunctionInvokeStmt = 14,

        vsCMElementPropertySetStmt = 15,

        vsCMElementAssignmentStmt = 16,

        vsCMElementInheritsStmt = 17,

        vsCMElementImplementsStmt = 18,

        vsCMElementOptionStmt = 19,

        vsCMElementVBAttributeStmt = 20,

        vsCMElementVBAttributeGroup = 21,

        vsCMElementEventsDeclaration = 22,

        vsCMElementUDTDecl = 23,

        vsCMElementDeclareDecl = 24,

        vsCMElementDefineStmt = 25,

        vsCMElementTypeDef = 26,

        vsCMElementIncludeStmt = 27,

        vsCMElementUsingStmt = 28,

        vsCMElementMacro = 29,

        vsCMElementMap = 30,

        vsCMElementIDLImport = 31,

        vsCMElementIDLImportLib = 32,

        vsCMElementIDLCoClass = 33,

        vsCMElementIDLLibrary = 34,

        vsCMElementImportStmt = 35,

        vsCMElementMapEntry = 36,

        vsCMElementVCBase = 37,

        vsCMElementEvent = 38,

        /// <summary>
        /// Highest value, 39; the enum has forty members in all.
        /// </summary>
        vsCMElementModule = 39,
    }
}
