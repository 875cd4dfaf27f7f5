using System.Collections.Generic;

namespace FOX3api
{
	/// <summary>
	/// An abstract class with common fields for all DB objects.
	/// </summary>
	public abstract class AbstractDbObject<I> : AbstractChangeableObject, IIdProvider where I : IInfoField
	{
		/// <summary>
		/// Common id, loaded field list and name for database objects; the type parameter must
		/// implement IInfoField.
		/// </summary>
		public string clientId { get; set; }
		public List<string> loadedFields { get; set; }
		public string name { get; set; }
	}
}
