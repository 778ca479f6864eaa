namespace MsgPack.Compiler
{
	/// <summary>
	///		Type of variable in the cache based pack/unpack proc.
	/// </summary>
	public enum VariableType
	{
		/// <summary>
		///		Variable is local.
		/// </summary>
		Local,
		/// <summary>
		///		Variable is a method argument.
		/// </summary>
		Arg
	}
}
