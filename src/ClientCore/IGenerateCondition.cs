namespace ClientCore
{
	/// <summary>
	/// One rule for choosing the piece a port spawns. The generator sorts the rules by priority
	/// (highest first) and asks the first whose condition is met for the piece.
	/// </summary>
	public interface IGenerateCondition
	{
		int priority { get; set; }

		bool Setup();

		bool IsConditionMet();

		BasePiece GenerateElementPrototype(Grid grid);

		void OnDestroy();
	}
}
