namespace MsgPack.Compiler
{
	/// <summary>
	///		Described variable type.
	/// </summary>
	public enum VariableType
	{
		/// <summary>
		///		Normal local variable.
		/// </summary>
		Local,
		/// <summary>
		///		Method argument.
		/// </summary>
		Arg
	}
}
