namespace FOX3api
{
	/// <summary>
	/// An abstract class with common fields for Fox users.
	/// </summary>
	public abstract class AbstractUser<I> : AbstractDbObject<I> where I : IInfoField
	{
		/// <summary>
		/// Users carry the bank balances from Bank.
		/// </summary>
		public Bank bank { get; set; }
	}
}
