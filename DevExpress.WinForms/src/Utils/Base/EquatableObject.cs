/*
 * Equals is sealed and accepts only instances castable to T, so null or other types give false;
 * subclasses compare through EqualsTo.
 */
namespace DevExpress.Utils.Base {
    public abstract class EquatableObject<T> where T : class {
        public sealed override bool Equals(object obj) {
            var casted = obj as T;
            return casted != null && EqualsTo(casted);
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        protected abstract bool EqualsTo(T other);
    }
}
