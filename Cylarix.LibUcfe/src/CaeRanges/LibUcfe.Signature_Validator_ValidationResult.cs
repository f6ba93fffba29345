/*
 * Base for validation outcomes: each subclass fixes Succeeded once through this constructor, and
 * it never changes afterwards.
 */
namespace CaeRanges {
    internal abstract class ValidationResult {
        private readonly bool succeeded;

        protected ValidationResult(bool succeeded) {
            this.succeeded = succeeded;
        }

        public bool Succeeded {
            get {
                return succeeded;
            }
        }
    }
}
