namespace MessageBeeper
{
	/// <summary>
	/// NULL means no login lookup yet or an unrecognised type.
	/// </summary>
	public enum UserType {RDA_TRUD, SUPER_USER, HUMAN, NULL}
}
