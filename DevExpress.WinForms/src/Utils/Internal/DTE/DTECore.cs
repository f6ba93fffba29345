/*
 * Finds the full name of the first class in the code file behind a designer host. It gets the
 * file's ProjectItem from the host, then walks its code model breadth-first, returning null if
 * there is no project item, no code model or no class.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using DevExpress.Utils.Extensions;
using EnvDTE;
namespace DevExpress.Utils.Internal.DTE {
    class DTECore {
        public static string GetClassName(IDesignerHost host) {
            var projectItem = (ProjectItem)host.GetService(typeof(ProjectItem));
            if (projectItem == null) return null;
            return GetClassName(projectItem);
        }
        /// <summary>
        /// Children are queued behind the current level, so a top-level class is found before any
        /// class nested in it.
        /// </summary>
        public static string GetClassName(ProjectItem item) {
            var model = item.FileCodeModel;
            if (model == null) return null;
            var queue = new Queue<CodeElement>();
            queue.Fill(model.CodeElements);
            while (queue.Count != 0) {
                var current = queue.Dequeue();
                if (current.Kind == vsCMElement.vsCMElementClass) {
                    var codeClass = (CodeClass)current;
                    return codeClass.FullName;
                }
                queue.Fill(current.Children);
            }
            return null;
        }
    }
}
