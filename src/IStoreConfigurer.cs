/// <summary>The game's store configuration, handed to PurchaseManager.Initialize.</summary>
public interface IStoreConfigurer
{
}
