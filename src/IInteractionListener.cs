/// <summary>
/// Actions run when an Interactable is triggered and later released.
/// </summary>
public interface IInteractionListener
{
	void TriggerAction();
	void UntriggerAction();
}
