namespace DevExpress.XtraScheduler {
	using System.Collections.Generic;
	#region ResourceCategoryEqualityComparerById
	/// <summary>
	/// Two categories are equal when their ids are equal; a category without an explicit id is its
	/// own id, so it equals only itself.
	/// </summary>
	class ResourceCategoryEqualityComparerById : IEqualityComparer<ResourceCategory> {
		public bool Equals(ResourceCategory x, ResourceCategory y) {
			if (ReferenceEquals(x, y))
				return true;
			if (x == null || y == null)
				return false;
			return Equals(x.Id, y.Id);
		}
		public int GetHashCode(ResourceCategory obj) {
			return obj == null || obj.Id == null ? 0 : obj.Id.GetHashCode();
		}
	}
	#endregion
}
