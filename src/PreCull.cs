// PreCull.cs

using UnityEngine;


/// <summary>
/// Forwards the camera's OnPreCull to three optional callbacks, in the order before, main, after.
/// </summary>
public class PreCull : MonoBehaviour
{
	public System.Action PreCullEvt;
	public System.Action BeforePreCullEvt;
	public System.Action AfterPreCullEvt;

	private void OnPreCull()
	{
		if ( BeforePreCullEvt != null )
			BeforePreCullEvt();

		if ( PreCullEvt != null )
			PreCullEvt();

		if ( AfterPreCullEvt != null )
			AfterPreCullEvt();
	}
}
