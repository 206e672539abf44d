/// <summary>Saves the game's state; told each time the payment ledger changes.</summary>
public interface IStatePersister
{
	void onIAPCompleted(bool changed);
}
