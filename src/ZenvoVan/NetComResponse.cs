namespace ZenvoVan
{
	/// <summary>
	/// Receives the outcome of a server call together with the caller's own callback.
	/// </summary>
	public delegate void NetComResponse(Response response, Zenlatec.APICallback apiCallback);
}
