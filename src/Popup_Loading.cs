/*
 * Loading popup whose Back does nothing, so it closes only through DisableLoading.
 */
using SeganX;

public class Popup_Loading : SeganX.UIState
{
	public Popup_Loading Setup()
	{
		return this;
	}

	public void DisableLoading()
	{
		base.Back();
	}

	public override void Back()
	{
	}
}
