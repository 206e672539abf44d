using UnityEngine;

/// <summary>
/// The game's gateway server. The scene's "_server" object holds it; baseUrl is the server's address, this machine
/// unless the scene sets another.
/// </summary>
public class GatewayServerProvider : ServerProviderBase
{
	public string baseUrl = "http://127.0.0.1:5080";

	protected override string GetBaseUrl()
	{
		return this.baseUrl;
	}

	protected override void Init()
	{
		ServerProviderBase.Init<GatewayServerProvider>();
	}
}
