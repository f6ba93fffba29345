/*
 * Holds a failed validation outcome, with Succeeded always false and an optional message and
 * exception. Each constructor leaves the field it does not set as null, so callers should check
 * both properties.
 */
namespace CaeRanges {
    internal class InvalidResult : ValidationResult {
        private readonly System.Exception error;
        private readonly string message;

        public InvalidResult(string message) : base(false) {
            this.message = message;
        }

        public InvalidResult(System.Exception error) : base(false) {
            this.error = error;
        }

        public InvalidResult(string message, System.Exception error) : base(false) {
            this.message = message;
            this.error = error;
        }

        public string Message {
            get {
                return message;
            }
        }

        public System.Exception Error {
            get {
                return error;
            }
        }
    }
}
